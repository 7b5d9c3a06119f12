/*
 * Wraps one ODBC connection, opened in the constructor, through which the commands built here run:
 * ExecuteQuery for statements and GetRecordsAsDataTable for reads. The other read helpers (lists,
 * typed objects, single cells, server time, schema checks) all go through GetRecordsAsDataTable.
 * They therefore share CreateCommand's logging, its DROP check and its transaction enlistment, as
 * well as LogError's logging on failure. The transaction field is the shared state: BeginTrans
 * sets it, CommitTrans and RollBackTrans clear it, and Dispose rolls it back if it is still set.
 * SQL arrives as finished text; the schema checks splice names into it only after passing them
 * through Utils.ReplaceChars.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.Dynamic;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    /// <summary>
    /// The data access layer: one ODBC connection to the database server that DAL_Settings names. Every command joins
    /// the transaction opened by BeginTrans until CommitTrans or RollBackTrans. Errors are logged to LogDirPath and thrown.
    /// </summary>
    public class DAL : IDisposable
    {
        /// <summary>
        /// Opened once in the constructor and used by every command until Dispose.
        /// </summary>
        private readonly OdbcConnection _connection;
        /// <summary>
        /// Null outside a transaction; while set, CreateCommand hands it to each new command so the
        /// command joins it.
        /// </summary>
        private OdbcTransaction _transaction;
        /// <summary>
        /// When true, CreateCommand writes each statement, with its caller details, to the log
        /// before running it.
        /// </summary>
        private readonly bool _logQueries;

        /// <summary>
        /// Passed as the directory argument to every QuickLogger call in this class, for query
        /// logs, errors and connection failures alike.
        /// </summary>
        public string LogDirPath { get; private set; }
        public string DBErrorLogFile { get { return LogDirPath; } }

        /// <summary>
        /// The sanity check refuses DROP statements; schema jobs set this to run them.
        /// </summary>
        public bool DisableSanityCheck { get; set; }

        /// <param name="autoApplyDBChanges">changes apply as each statement runs (ODBC autocommit) outside BeginTrans</param>
        /// <param name="logQueries">write every statement to the log before it runs</param>
        public DAL(DAL_Settings settings, bool autoApplyDBChanges = false, bool logQueries = false)
        {
            LogDirPath = settings.LogDirPath;
            _logQueries = logQueries;
            // The server values are concatenated into the ODBC connection string without quoting,
            // so each setting must be free of ';' and braces to stay one key.
            _connection = new OdbcConnection("DRIVER={" + settings.DriverName + "};SERVER=" + settings.ServerIP + ";PORT=" + settings.ServerPort
                + ";UID=" + settings.ServerUserName + ";PWD=" + settings.ServerPassword + ";");
            try
            {
                // Opening here means a constructed DAL is always connected; a failure leaves no
                // object behind.
                _connection.Open();
            }
            catch (Exception ex)
            {
                QuickLogger.LogToDefaultLogfFile(LogDirPath, "DAL: failed to connect to " + settings.ServerIP + ":" + settings.ServerPort + ". Error " + ex.Message);
                // A bare throw passes the original exception and stack trace on after the failure
                // is logged.
                throw;
            }
        }

        /// <summary>
        /// Every command of this class is built here, so logging, the DROP check and transaction
        /// enlistment apply to all of them.
        /// </summary>
        private OdbcCommand CreateCommand(string sql, string callerName, string sourceFile, int lineNo)
        {
            if (_logQueries) QuickLogger.LogToDefaultLogfFile(LogDirPath, callerName + " " + sourceFile + ":" + lineNo + " " + sql);
            // The pattern is anchored at the start and needs whitespace after DROP: "  drop table
            // t" is refused, while "SELECT 1; DROP TABLE t" and "DROPX" pass.
            if (!DisableSanityCheck && Regex.IsMatch(sql, @"^\s*DROP\s", RegexOptions.IgnoreCase))
            {
                throw new LantaBexException("Sanity check: DROP statements are not allowed here");
            }
            // Passing _transaction (null outside BeginTrans) enlists the command in the open
            // transaction; a CommandTimeout of 0 lets the command run without a time limit.
            return new OdbcCommand(sql, _connection, _transaction) { CommandTimeout = 0 };
        }

        /// <summary>
        /// Returns the same exception it was given, so callers can write throw LogError(...) and
        /// keep logging and throwing on one line.
        /// </summary>
        private Exception LogError(Exception ex, string sql, string callerName, string sourceFile, int lineNo)
        {
            QuickLogger.LogToDefaultLogfFile(LogDirPath, "DB Error in " + callerName + " " + sourceFile + ":" + lineNo + " " + ex.Message + " SQL: " + sql);
            return ex;
        }

        /// <summary>
        /// Returns ExecuteNonQuery's count of affected rows; a refused DROP or a driver error is
        /// logged with the SQL and caller details, then thrown.
        /// </summary>
        public int ExecuteQuery(string sql, string callerName = "", string sourceFile = "", int lineNo = 0)
        {
            try
            {
                using (OdbcCommand command = CreateCommand(sql, callerName, sourceFile, lineNo))
                {
                    return command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw LogError(ex, sql, callerName, sourceFile, lineNo);
            }
        }

        /// <summary>
        /// The single read path for this class: every other query helper calls it and so inherits
        /// its logging, its checks and its transaction.
        /// </summary>
        public DataTable GetRecordsAsDataTable(string sql, string callerName = "", string sourceFile = "", int lineNo = 0)
        {
            try
            {
                using (OdbcCommand command = CreateCommand(sql, callerName, sourceFile, lineNo))
                using (OdbcDataAdapter adapter = new OdbcDataAdapter(command))
                {
                    DataTable table = new DataTable();
                    // Fill opens a reader on the command, loads all rows with the result's column
                    // names, and leaves the connection open because it was already open.
                    adapter.Fill(table);
                    return table;
                }
            }
            catch (Exception ex)
            {
                throw LogError(ex, sql, callerName, sourceFile, lineNo);
            }
        }

        /// <summary>
        /// Runs the query synchronously on the calling thread and returns an already completed
        /// task, with empty caller details in the log.
        /// </summary>
        public Task<DataTable> GetRecordsAsDataTableAsync(string sql)
        {
            return Task.FromResult(GetRecordsAsDataTable(sql));
        }

        /// <summary>
        /// The rows as objects whose members are the columns, as text as the callers read them (NULL as null).
        /// </summary>
        public List<dynamic> GetRecordsAsList(string sql, string callerName = "")
        {
            // The result is fully built before return, and the DataTable is disposed after
            // copying, so no row is tied to the database.
            List<dynamic> rows = new List<dynamic>();
            using (DataTable table = GetRecordsAsDataTable(sql, callerName))
            {
                foreach (DataRow row in table.Rows)
                {
                    // An ExpandoObject used through IDictionary lets members be added by column
                    // name at runtime and then read as row.ColumnName through dynamic.
                    IDictionary<string, object> item = new ExpandoObject();
                    foreach (DataColumn column in table.Columns)
                    {
                        // Every value becomes invariant-culture text, for example decimal 1234.5
                        // gives "1234.5" whatever the thread culture, while DBNull becomes null
                        // rather than "".
                        item[column.ColumnName] = row[column] == DBNull.Value ? null : Convert.ToString(row[column], CultureInfo.InvariantCulture);
                    }
                    rows.Add(item);
                }
            }
            return rows;
        }

        /// <summary>
        /// The rows as T, each column set on the property of its name.
        /// </summary>
        public List<T> GetRecordsAsListOfObject<T>(string sql) where T : new()
        {
            // The DataTable is named after T for the error log, since this overload takes no
            // caller name.
            List<T> items = new List<T>();
            using (DataTable table = GetRecordsAsDataTable(sql, typeof(T).Name))
            {
                foreach (DataRow row in table.Rows)
                {
                    T item = new T();
                    foreach (DataColumn column in table.Columns)
                    {
                        // The lookup is case-sensitive and public-only, so a column whose name
                        // differs in case from the property is skipped.
                        var property = typeof(T).GetProperty(column.ColumnName);
                        // Columns without a writable property, and NULL values, are skipped, so
                        // such properties keep whatever value new T() gave them.
                        if (property == null || !property.CanWrite || row[column] == DBNull.Value) continue;
                        // For a Nullable<T> property the value is converted to the underlying
                        // type, for example int for int?, because Convert.ChangeType cannot target
                        // Nullable directly.
                        Type type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                        // Conversion uses the invariant culture; a value that cannot convert to
                        // the property type throws here, outside the try in GetRecordsAsDataTable,
                        // so it is not written to the error log.
                        property.SetValue(item, Convert.ChangeType(row[column], type, CultureInfo.InvariantCulture));
                    }
                    items.Add(item);
                }
            }
            return items;
        }

        /// <summary>
        /// The first column of the first row; null when there is no row.
        /// </summary>
        public string GetTableCellValue(string sql, string callerName = "", string sourceFile = "", int lineNo = 0)
        {
            using (DataTable table = GetRecordsAsDataTable(sql, callerName, sourceFile, lineNo))
            {
                // No rows gives null; a NULL first cell gives "" because
                // Convert.ToString(DBNull.Value) is empty, so callers comparing with null see a
                // row either way.
                return table.Rows.Count == 0 ? null : Convert.ToString(table.Rows[0][0], CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Unlike the string overload, a NULL cell maps to default(T), for example 0 for int, and
        /// the caller details in the log are left empty.
        /// </summary>
        public T GetTableCellValue<T>(string sql)
        {
            using (DataTable table = GetRecordsAsDataTable(sql))
            {
                if (table.Rows.Count == 0 || table.Rows[0][0] == DBNull.Value) return default(T);
                // The cell is converted with the invariant culture; a decimal 12.0 asked for as
                // int gives 12, and text that cannot parse throws FormatException.
                return (T)Convert.ChangeType(table.Rows[0][0], typeof(T), CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Shortcut for the base ServerDateTime type; the generic version lets callers receive a
        /// derived type filled the same way.
        /// </summary>
        public ServerDateTime GetServerDateTime()
        {
            return GetServerDateTime<ServerDateTime>();
        }

        /// <summary>
        /// The database server's date and time, in each format the application uses.
        /// </summary>
        public T GetServerDateTime<T>() where T : ServerDateTime, new()
        {
            // NOW() is read once in the derived table X, so all seven strings describe the same
            // instant even if the query runs across a second boundary.
            using (DataTable table = GetRecordsAsDataTable("SELECT CAST(DATE_FORMAT(N,'%Y-%m-%d') AS CHAR) AS DateInMySQLFormat,"
                + "CAST(DATE_FORMAT(N,'%Y-%m-%d %H:%i:%s') AS CHAR) AS DateTimeStampInMySQLFormat,CAST(DATE_FORMAT(N,'%d/%m/%Y') AS CHAR) AS DateInUserFormat,"
                + "CAST(DATE_FORMAT(N,'%H:%i:%s') AS CHAR) AS TimeInMySQLFormat,CAST(DATE_FORMAT(N,'%Y') AS CHAR) AS Year,"
                + "CAST(DATE_FORMAT(N,'%m') AS CHAR) AS MonthID,CAST(DATE_FORMAT(N,'%d') AS CHAR) AS Day FROM (SELECT NOW() AS N) X"))
            {
                // A SELECT over a one-row derived table always returns one row, so Rows[0] is
                // present whenever the query succeeds.
                DataRow row = table.Rows[0];
                return new T
                {
                    DateInMySQLFormat = Convert.ToString(row["DateInMySQLFormat"]),
                    DateTimeStampInMySQLFormat = Convert.ToString(row["DateTimeStampInMySQLFormat"]),
                    DateInUserFormat = Convert.ToString(row["DateInUserFormat"]),
                    TimeInMySQLFormat = Convert.ToString(row["TimeInMySQLFormat"]),
                    Year = Convert.ToString(row["Year"]),
                    MonthID = Convert.ToString(row["MonthID"]),
                    Day = Convert.ToString(row["Day"])
                };
            }
        }

        /// <summary>
        /// Returns true when information_schema lists a schema of that name; a caller can only read
        /// this and cannot create a schema here.
        /// </summary>
        public bool DatabaseExists(string dbName, bool caseSensitive = false)
        {
            // With caseSensitive, =BINARY compares bytes, so "Sacco" and "sacco" differ; otherwise
            // the comparison follows the column's collation.
            return GetTableCellValue("SELECT SCHEMA_NAME FROM information_schema.SCHEMATA WHERE SCHEMA_NAME" + (caseSensitive ? "=BINARY " : "=")
                + "'" + Utils.ReplaceChars(dbName) + "'") != null;
        }

        public bool ColumnExists(string dbName, string tableName, string columnName, bool caseSensitive = false)
        {
            // The same operator is applied to all three names, so caseSensitive governs schema,
            // table and column matching together.
            string eq = caseSensitive ? "=BINARY " : "=";
            return GetTableCellValue("SELECT COLUMN_NAME FROM information_schema.COLUMNS WHERE TABLE_SCHEMA" + eq + "'" + Utils.ReplaceChars(dbName)
                + "' AND TABLE_NAME" + eq + "'" + Utils.ReplaceChars(tableName) + "' AND COLUMN_NAME" + eq + "'" + Utils.ReplaceChars(columnName) + "'") != null;
        }

        /// <summary>
        /// From here until CommitTrans or RollBackTrans, every command built by CreateCommand joins
        /// this transaction; a second call replaces the field without ending the first.
        /// </summary>
        public void BeginTrans()
        {
            _transaction = _connection.BeginTransaction();
        }

        public void CommitTrans()
        {
            // Requires an earlier BeginTrans; with _transaction null this call throws
            // NullReferenceException.
            _transaction.Commit();
            // Clearing the field sends later commands back to running outside any transaction.
            _transaction = null;
        }

        public void RollBackTrans()
        {
            // Requires an earlier BeginTrans, as CommitTrans does, and likewise clears the field
            // afterwards.
            _transaction.Rollback();
            _transaction = null;
        }

        /// <summary>
        /// Null when no transaction is open; lets outside code enlist its own commands in the same
        /// transaction.
        /// </summary>
        public OdbcTransaction GetTransaction()
        {
            return _transaction;
        }

        /// <summary>
        /// Exposes the shared connection; closing or disposing it elsewhere breaks every later call
        /// on this DAL.
        /// </summary>
        public OdbcConnection GetConnection()
        {
            return _connection;
        }

        public void Dispose()
        {
            // Uncommitted work is discarded when the DAL is disposed while a transaction is still
            // open.
            if (_transaction != null) RollBackTrans();
            _connection.Dispose();
        }
    }
}
