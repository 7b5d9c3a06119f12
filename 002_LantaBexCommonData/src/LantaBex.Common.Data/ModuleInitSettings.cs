/*
 * Holds a module's financial-year settings and account formats as plain properties with no logic;
 * the ints default to zero and the strings to null until the caller sets them.
 */
using System.Security;
using System.Data.Sql;
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;
using System.Resources;

namespace LantaBex.Common.Data
{
    public class ModuleInitSettings
    {

       public int MonthsPerFinancialYear {get;set;}

       public int CurrentFinancialMonth {get;set;}

       public int FirstFinancialMonth {get;set;}

       public int FinancialYear {get;set;}

       public string AccountFormats {get;set;}

       public string ModuleName {get;set;}


public ModuleInitSettings()
{
}
    }
}
