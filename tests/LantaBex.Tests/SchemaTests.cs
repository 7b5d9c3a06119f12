/*
 * Checks that the schema job leaves an already built database unchanged. It first confirms that
 * the tables the program uses exist, then snapshots every column, index column and the MainAccount
 * row count. It runs CreateSchema again and requires the snapshot to be identical.
 */
using System.Data;
using System.Text;
using LantaBex.Common.Data;
using Xunit;

namespace LantaBex.Tests
{
    public class SchemaTests
    {
        /// <summary>
        /// Rows come from the column metadata, then the index metadata, then the row count, each
        /// joined with "|" on its own line. The ORDER BY clauses keep the text stable, so two
        /// snapshots taken with no change in between compare equal.
        /// </summary>
        private static string Snapshot(DAL dal)
        {
            StringBuilder sb = new StringBuilder();
            string[] queries =
            {
                "SELECT TABLE_SCHEMA,TABLE_NAME,COLUMN_NAME,COLUMN_TYPE,IS_NULLABLE,COLUMN_DEFAULT FROM information_schema.COLUMNS WHERE TABLE_SCHEMA IN ('main','mbanking','mpesa','sms','assetsdocuments','" + TestDatabase.YearDB + "') ORDER BY 1,2,3",
                "SELECT TABLE_SCHEMA,TABLE_NAME,INDEX_NAME,COLUMN_NAME FROM information_schema.STATISTICS WHERE TABLE_SCHEMA IN ('main','mbanking','mpesa','sms','assetsdocuments','" + TestDatabase.YearDB + "') ORDER BY 1,2,3,4",
                "SELECT COUNT(*) FROM Main.MainAccount"
            };
            foreach (string sql in queries)
            {
                foreach (DataRow row in dal.GetRecordsAsDataTable(sql).Rows)
                {
                    sb.AppendLine(string.Join("|", row.ItemArray));
                }
            }
            return sb.ToString();
        }

        [Fact]
        public void SchemaJob_CreatesTheTablesTheCodeUses_AndASecondRunChangesNothing()
        {
            using (DAL dal = TestDatabase.Open())
            {
                string before = Snapshot(dal);
                // Each entry is the start of a column row, "schema|table|", matched against the
                // lowercased snapshot. A match therefore means the table exists with at least one
                // column. The year database's name is lowercased so that it can match.
                foreach (string table in new[] { "main|membersmasterfile|", "main|otherparams|", "main|externalusers|", "main|loginstracker|",
                    "main|companyassets|", TestDatabase.YearDB.ToLower() + "|transactions01|", TestDatabase.YearDB.ToLower() + "|memberloanapplication|",
                    TestDatabase.YearDB.ToLower() + "|chartaccounts|", "mbanking|mbankingsettings|", "sms|smsoutnew|" })
                {
                    Assert.Contains(table, before.ToLower());
                }

                LantaBex.Setup.Program.CreateSchema(dal);

                // An equal snapshot means the second run added or altered no column, index or
                // MainAccount row.
                Assert.Equal(before, Snapshot(dal));
            }
        }
    }
}
