/*
 * Supplies gender choices as a fixed in-memory list of MALE, FEMALE and OTHER, with no database
 * access. GetAllGenders builds a new list on each call, so callers may change it freely.
 */
using System.Collections.Generic;
namespace LantaBex.Common.Data
{
    public class Gender
    {
        public Gender() { }
        public Gender(string GenderName)
        {
            this._GenderType = GenderName;
        }
        public List<Gender> GetAllGenders()
        {
            return new List<Gender>
            {
                new Gender{_GenderType="MALE"},
                new Gender{_GenderType="FEMALE"},
                new Gender{_GenderType="OTHER"}
            };
        }
        private string _GenderType;

        public string GenderType { get { return _GenderType; } set { _GenderType = value; } }
    }
}
