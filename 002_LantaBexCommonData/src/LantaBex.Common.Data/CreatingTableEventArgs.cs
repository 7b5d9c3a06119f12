/*
 * Event argument types for table creation: one carries the name of the table to be created, the
 * other an error text, each fixed by its constructor and not changeable afterwards.
 */
using System;

namespace LantaBex.Common.Data
{
    public class CreatingTableEventArg : EventArgs
    {
        public string TableName { get; private set; } // readonly
        public string DBName { get; private set; } // readonly

        public CreatingTableEventArg(string TableToBeCreated): base()
        {
            TableName = TableToBeCreated;
        }
    }

    public class CreatingTableErrorEventArg : EventArgs
    {
        public string ErrDescription { get; private set; } // readonly

        public CreatingTableErrorEventArg(string errDescription) : base()
        {
            ErrDescription = errDescription;
        }
    }

}
