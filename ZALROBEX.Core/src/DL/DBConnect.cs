/*
 * Gives the rest of the program one SQLite connection per instance, over one of two database files
 * chosen by a type number, and runs parameterised SQL against it. Constructing an instance builds
 * the connection through GetConnection, which creates the file and its whole schema when the file
 * does not exist yet. The Execute methods open the connection on demand through Open, copy rows
 * into DataSet or DataTable objects, and apply a text replacement to columns named Name. One
 * transaction lives in a static field shared by every instance: StartTransaction needs an already
 * open connection, and Close commits whatever is pending before it closes. Dispose releases the
 * connection, and from then on Open reports false.
 */
using ZALROBEX.Core.DAL;
using System;
using System.Linq;
using System.Text;
using System.IO;
using Mono.Data.Sqlite;
using System.Data;
using ZALROBEX.Core.DM;

namespace ZALROBEX.Core.DL
{
    /// <summary>
    /// Each instance owns one SqliteConnection. Close leaves that object in place, so the next
    /// Execute call reopens it through Open; only Dispose gives it up for good.
    /// </summary>
    public class DBConnect : IDisposable
    {
        /// <summary>
        /// Written into the DBState row, with single quotes doubled, when CreateDBSchema builds a
        /// new user database. Because it is a public static field, it must hold the wanted value
        /// before the first GetConnection call that creates a new user file. Files that already
        /// exist never see a later value.
        /// </summary>
        public static string Version = "*";
        /// <summary>
        /// Static, so there is one slot for the whole process, shared by all instances and by both
        /// database files. StartTransaction overwrites it, and Commit, Rollback and Close act on
        /// whatever it holds, no matter which instance put it there.
        /// </summary>
        static SqliteTransaction Transaction = null;
        /// <summary>
        /// Used for debug logging in Open and Close and passed on by LogException. Dispose sets it
        /// to null, and Open and Close then log nothing.
        /// </summary>
        IContext context = null;
        /// <summary>
        /// Set in both constructors and null only after Dispose. It is public, so callers can also
        /// run their own commands on it, and ExecuteReader relies on it already being open.
        /// </summary>
        public SqliteConnection Conn;

        /// <summary>
        /// Uses type 1, which GetConnection treats like any nonzero type and maps to the user
        /// database file.
        /// </summary>
        public DBConnect(IContext context)
        {
            this.context = context;
            // GetConnection may create the database file and run the whole schema script here, so
            // constructing an instance can touch the disk and throw if a schema statement fails.
            this.Conn = this.GetConnection(1);
        }

        /// <summary>
        /// Type 0 selects the system database file; every other value, such as 1 or 2, selects the
        /// user database file.
        /// </summary>
        public DBConnect(IContext context, int type)
        {
            this.context = context;
            this.Conn = this.GetConnection(type);
        }
        /// <summary>
        /// Every Execute method except ExecuteReader calls this first and silently does nothing
        /// when it returns false. Exceptions are caught, logged when a context is set, and turned
        /// into false. After Dispose, reading Conn.State throws because Conn is null, so Open
        /// returns false and nothing is logged.
        /// </summary>
        public bool Open()
        {
            try
            {
                // Any state other than Closed counts as success without calling Open again.
                // Repeated Execute calls therefore reuse the connection that the first call
                // opened.
                if (this.Conn.State != System.Data.ConnectionState.Closed)
                {
                    return true;
                }

                this.Conn.Open();
                // The state is checked again after Open instead of assuming success, so Open must
                // leave the connection in the Open state for true to be returned.
                if (this.Conn.State == System.Data.ConnectionState.Open)
                {
                    return true;
                }
                return false;
            }

            catch (Exception ex)
            {
                // A null context is only possible after Dispose or when the caller passed null; in
                // that case the exception is swallowed without a trace.
                if (this.context != null)
                {
                    this.context.LogDebug(ex.ToString());
                }
                return false;
            }
        }

        /// <summary>
        /// Neither a failed commit nor a failed close reaches the caller, because both are only
        /// logged. A caller that must know the commit succeeded has to call CommitTransaction
        /// itself, whose exceptions propagate, and then call Close.
        /// </summary>
        public void Close()
        {
            try
            {
                // When the connection is already closed, the pending transaction is neither
                // committed nor cleared.
                if (this.Conn.State != ConnectionState.Closed)
                {
                    // Close commits whatever transaction is pending before closing, so closing
                    // makes that work permanent when the commit succeeds. To discard changes, call
                    // RollbackTransation before Close. Because the field is static, this also
                    // commits a transaction that another instance started.
                    try
                    {
                        this.CommitTransaction();
                    }
                    finally
                    {
                        // A transaction whose commit failed is dropped, and the connection is
                        // closed either way.
                        Transaction = null;
                        this.Conn.Close();
                    }
                }
            }

            catch (Exception ex)
            {
                if (this.context != null)
                {
                    this.context.LogDebug(ex.ToString());
                }
            }
        }

        /// <summary>
        /// Dispose does not call CommitTransaction and leaves the static Transaction field as it
        /// is, so call Close first when pending work must be committed. The null check lets a
        /// second Dispose call pass without error.
        /// </summary>
        public void Dispose()
        {
            if (this.Conn != null)
            {
                this.Conn.Dispose();
                this.Conn = null;
            }
            this.context = null;
        }

        /// <summary>
        /// Reads every result set that the command produces into its own DataTable, added in the
        /// order the statements return them, so Tables[0] holds the first SELECT. When Open fails,
        /// the result is an empty DataSet with no tables. Exceptions thrown while executing or
        /// reading are not caught and reach the caller.
        /// </summary>
        public DataSet ExecuteDataSet(string cmd, params SqliteParameter[] parameters)
        {
            DataSet ds = new DataSet();

            if (Open())
            {
                using (SqliteCommand sqlCommand = new SqliteCommand(cmd, this.Conn))
                {
                    // Null entries in the array are skipped. An input or input-output parameter
                    // whose Value is null has DBNull.Value written into the caller's own parameter
                    // object, so SQL receives NULL; for example, a parameter @n with value null is
                    // sent as NULL. Output and return-value parameters are added unchanged.
                    foreach (SqliteParameter p in parameters)
                    {
                        if (p != null)
                        {
                            if (p.Direction == ParameterDirection.InputOutput || p.Direction == ParameterDirection.Input)
                            {
                                if (p.Value == null)
                                {
                                    p.Value = DBNull.Value;
                                }
                            }

                            // A call with no parameters passes an empty params array, so the loop
                            // simply does not run.
                            sqlCommand.Parameters.Add(p);
                        }
                    }

                    using (SqliteDataReader reader = sqlCommand.ExecuteReader())
                    {

                        // The do/while reads the first result set before it asks NextResult, so a
                        // single SELECT still yields exactly one table. Each later result set gets
                        // a new, empty DataTable.
                        do
                        {
                            var table = new DataTable();
                            for (int i = 0; i < reader.FieldCount; i++)
                            {
                                // Column types are taken from the reader for each result set. A
                                // DataTable rejects two columns with the same name, so a SELECT
                                // returning two columns both called ID makes Columns.Add throw,
                                // and the whole call fails.
                                table.Columns.Add(reader.GetName(i), reader.GetFieldType(i));
                            }

                            while (reader.Read())
                            {
                                var row = table.NewRow();

                                for (int i = 0; i < reader.FieldCount; i++)
                                {
                                    if (reader.GetDataTypeName(i).ToLower() == "bolb")
                                    {
                                        byte[] value = this.GetBytes(reader, i);
                                        if (value != null)
                                            row[i] = value;
                                    }
                                    else if (table.Columns[i].ColumnName == "Name" && !string.IsNullOrEmpty(reader.GetValue(i).ToString()))
                                    {
                                        // Stored names keep the pipe character as the HTML entity
                                        // &#124;, and it is turned back into | on read. For
                                        // example, A&#124;B becomes A|B. The check matches the
                                        // column name exactly, so a column named NAME is returned
                                        // untouched. Empty text and DBNull take the plain branch,
                                        // so DBNull is kept.
                                        row[i] = reader.GetValue(i).ToString().Replace("&#124;", "|");
                                    }
                                    else
                                    {
                                        // Values are assigned as the reader returns them, and
                                        // DBNull stays DBNull in the row.
                                        row[i] = reader.GetValue(i);
                                    }
                                }
                                // Rows are added only after every column has been filled, so a
                                // value that cannot be assigned stops the call before that row
                                // appears in the table.
                                table.Rows.Add(row);
                            }

                            // The table is added even when it has no rows, so a query that matches
                            // nothing still produces a table with its columns.
                            ds.Tables.Add(table);

                        }
                        while (reader.NextResult());

                    }
                }
            }

            return ds;
        }

        /// <summary>
        /// Unlike the other helpers, this one never calls Open, so the connection must already be
        /// open, for example through an earlier Open or Execute call on this instance. Values come
        /// straight from the reader without the Name replacement or the blob copy. The caller
        /// receives the reader and is responsible for disposing it.
        /// </summary>
        public SqliteDataReader ExecuteReader(string cmd, params SqliteParameter[] parameters)
        {
            using (SqliteCommand sqlCommand = new SqliteCommand(cmd, this.Conn))
            {
                // Parameters are handled the same way as in ExecuteDataSet: nulls are skipped, and
                // null input values become DBNull.Value on the caller's objects.
                foreach (SqliteParameter p in parameters)
                {
                    if (p != null)
                    {
                        if (p.Direction == ParameterDirection.InputOutput || p.Direction == ParameterDirection.Input)
                        {
                            if (p.Value == null)
                            {
                                p.Value = DBNull.Value;
                            }
                        }

                        sqlCommand.Parameters.Add(p);
                    }
                }

                return sqlCommand.ExecuteReader();
            }

        }

        /// <summary>
        /// Builds a single DataTable from the first result set only; any further result sets from
        /// the command are ignored. The per-column handling matches ExecuteDataSet, so Name columns
        /// get the same replacement. When Open fails, the caller gets an empty table with no
        /// columns, which looks the same as a table that was never filled.
        /// </summary>
        public DataTable ExecuteDataTable(string cmd, params SqliteParameter[] parameters)
        {
            DataTable dataTable = new DataTable();

            if (this.Open())
            {
                using (SqliteCommand sqlCommand = new SqliteCommand(cmd, this.Conn))
                {
                    foreach (SqliteParameter p in parameters)
                    {
                        // Same parameter rule as the other helpers: null entries are dropped, and
                        // null input values are replaced by DBNull.Value on the caller's objects.
                        if (p != null)
                        {
                            if (p.Direction == ParameterDirection.InputOutput || p.Direction == ParameterDirection.Input)
                            {
                                if (p.Value == null)
                                {
                                    p.Value = DBNull.Value;
                                }
                            }

                            sqlCommand.Parameters.Add(p);
                        }
                    }

                    using (SqliteDataReader reader = sqlCommand.ExecuteReader())
                    {

                        // All columns are added before any row is read, because NewRow builds each
                        // row from the table's column set at that moment.
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            dataTable.Columns.Add(reader.GetName(i), reader.GetFieldType(i));
                        }

                        while (reader.Read())
                        {
                            var row = dataTable.NewRow();

                            for (int i = 0; i < reader.FieldCount; i++)
                            {
                                if (reader.GetDataTypeName(i).ToLower() == "bolb")
                                {
                                    byte[] value = this.GetBytes(reader, i);
                                    if (value != null)
                                        row[i] = value;
                                }
                                else if (dataTable.Columns[i].ColumnName == "Name" && !string.IsNullOrEmpty(reader.GetValue(i).ToString()))
                                {
                                    // Same rule as in ExecuteDataSet: with an exact,
                                    // case-sensitive match on Name, a stored A&#124;B is returned
                                    // as A|B, while empty text and DBNull fall through to the
                                    // plain branch.
                                    row[i] = reader.GetValue(i).ToString().Replace("&#124;", "|");
                                }
                                else
                                {
                                    row[i] = reader.GetValue(i);
                                }
                            }
                            // Each row is added after all of its columns have been set, in the
                            // order the reader returns them.
                            dataTable.Rows.Add(row);
                        }
                    }
                }
            }
            return dataTable;
        }

        /// <summary>
        /// Returns the first column of the first row. When Open fails the result is null, and by
        /// the usual ADO.NET rule a query with no rows also gives null, while a SQL NULL gives
        /// DBNull.Value, so callers should check for both. No Name replacement is applied here.
        /// </summary>
        public object ExecuteScalar(string cmd, params SqliteParameter[] parameters)
        {
            object obj = null;

            if (Open())
            {
                using (SqliteCommand sqlCommand = new SqliteCommand(cmd, this.Conn))
                {
                    foreach (SqliteParameter p in parameters)
                    {
                        if (p != null)
                        {
                            if (p.Direction == ParameterDirection.InputOutput || p.Direction == ParameterDirection.Input)
                            {
                                if (p.Value == null)
                                {
                                    p.Value = DBNull.Value;
                                }
                            }

                            sqlCommand.Parameters.Add(p);
                        }
                    }

                    // Exceptions from the command propagate. SQLite integer results usually come
                    // back as a 64-bit value, so a COUNT(*) of 3 is best read with Convert.ToInt32
                    // rather than a direct int cast.
                    obj = sqlCommand.ExecuteScalar();
                }
            }
            return obj;
        }

        /// <summary>
        /// Returns the number of rows the statement changed; an UPDATE that matches 3 rows gives 3.
        /// When Open fails the result is also 0, the same as a statement that matched nothing, so
        /// the two cases cannot be told apart by the return value.
        /// </summary>
        public int ExecuteNonQuery(string cmd, params SqliteParameter[] parameters)
        {
            int result;

            if (Open())
            {
                using (SqliteCommand sqlCommand = new SqliteCommand(cmd, this.Conn))
                {
                    foreach (SqliteParameter p in parameters)
                    {
                        if (p != null)
                        {
                            if (p.Direction == ParameterDirection.InputOutput || p.Direction == ParameterDirection.Input)
                            {
                                if (p.Value == null)
                                {
                                    p.Value = DBNull.Value;
                                }
                            }

                            sqlCommand.Parameters.Add(p);
                        }
                    }

                    // Exceptions from the statement itself are not caught and reach the caller.
                    result = sqlCommand.ExecuteNonQuery();
                }
            }
            else
            {
                // Returning early here means result is always assigned before it is returned on
                // the success path.
                return 0;
            }
            return result;
        }

        /// <summary>
        /// A transaction is begun only when this instance's connection is already open; otherwise
        /// nothing changes and the method returns whatever the static field holds, which may be
        /// null or a transaction started by another instance. Call Open or an Execute method first.
        /// A second call replaces the stored transaction without committing the earlier one.
        /// </summary>
        public SqliteTransaction StartTransaction()
        {
            if (Conn.State == ConnectionState.Open)
            {
                Transaction = Conn.BeginTransaction();
            }
            return Transaction;
        }

        /// <summary>
        /// Commits the shared transaction no matter which instance started it, and returns false
        /// when none is pending. If Commit throws, the exception propagates and the field keeps the
        /// transaction, since it is cleared only after a successful commit.
        /// </summary>
        public bool CommitTransaction()
        {
            if (Transaction != null)
            {
                Transaction.Commit();
                Transaction = null;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Mirrors CommitTransaction: it rolls back the shared transaction, clears the field on
        /// success and returns false when nothing is pending. If Rollback throws, the field keeps
        /// its value. Close later commits only what this method has not already discarded.
        /// </summary>
        public bool RollbackTransation()
        {
            if (Transaction != null)
            {
                Transaction.Rollback();
                Transaction = null;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Maps type 0 to Global.SystemDatabaseFile and any other value to Global.UserDatabaseFile,
        /// then builds the connection string by prefixing the path with Data Source=. The schema
        /// script runs only when the file did not exist before this call, so a statement added to
        /// CreateDBSchema reaches only newly created files, never existing ones.
        /// </summary>
        protected SqliteConnection GetConnection(int type)
        {
            string file = "";
            if (type == 0)
            {
                file = Global.SystemDatabaseFile;
            }
            else
            {
                file = Global.UserDatabaseFile;
            }
            // The existence check is stored before CreateFile runs; checking again afterwards
            // would always find the file and skip the schema.
            bool fileExists = File.Exists(file);
            if (!fileExists)
            {
                SqliteConnection.CreateFile(file);
            }
            SqliteConnection connection = new SqliteConnection("Data Source=" + file);
            if (!fileExists)
            {
                // If a schema statement throws, the exception leaves the constructor, but the file
                // already exists, so the next GetConnection for that type skips CreateDBSchema and
                // keeps the partial schema.
                CreateDBSchema(connection, type);
            }
            // For a new file, CreateDBSchema has already opened this connection and left it open,
            // so the caller receives an open connection and the first Open call returns true
            // straight away.
            return connection;
        }

        /// <summary>
        /// Runs the creation statements for the chosen database type one by one, outside any
        /// transaction, so statements that ran before a failure stay applied. Every statement uses
        /// IF NOT EXISTS or INSERT OR REPLACE, so running the script again on the same file adds
        /// nothing twice.
        /// </summary>
        protected void CreateDBSchema(SqliteConnection connection, int type)
        {
            string[] sql;
            if (type == 0)
            {
                // The system database keeps the Dy_ tables plus prefixed copies with the same
                // columns (DDy_, ADy_, TDy_, IDy_) and the Asset_ lookup tables. Each CREATE INDEX
                // comes after its table, because an index on a table that does not yet exist would
                // fail.
                sql = new string[]
                    {
                        @"CREATE TABLE IF NOT EXISTS Dy_Access ( IR_Typ_ID INTEGER, Sctn_ID INTEGER, Item_ID INTEGER, Option_ID INTEGER, Access_Type INTEGER )",
                        @"CREATE TABLE IF NOT EXISTS Dy_Element ( Click BIT, Element_ID INTEGER, Type TEXT)",
                        @"CREATE INDEX IF NOT EXISTS Dy_Element_Element_ID ON Dy_Element ( Element_ID ASC )",
                        @"CREATE TABLE IF NOT EXISTS Dy_Item ( Attribute NUMERIC, For_Sctn INTEGER, Sort_Order INTEGER, Initial_Load BIT, Item_ID INTEGER, For_Element INTEGER, Name TEXT )",
                        @"CREATE TABLE IF NOT EXISTS Dy_Layers ( LayerId INTEGER PRIMARY KEY, LayerName TEXT )",
                        @"CREATE TABLE IF NOT EXISTS Dy_Option ( For_Element INTEGER, Name TEXT, Option_ID INTEGER, Sort_Order INTEGER )",
                        @"CREATE INDEX IF NOT EXISTS Dy_Option_For_Element ON Dy_Option ( For_Element ASC )",
                        @"CREATE UNIQUE INDEX IF NOT EXISTS Dy_Option_Option_ID ON Dy_Option ( Option_ID ASC )",
                        @"CREATE TABLE IF NOT EXISTS Dy_Sctn ( Type TEXT, Sctn_ID INTEGER, Name TEXT )",
                        @"CREATE UNIQUE INDEX IF NOT EXISTS Dy_Sctn_Sctn_ID ON Dy_Sctn ( Sctn_ID ASC )",
                        @"CREATE TABLE IF NOT EXISTS Dy_Selected_Element ( For_Item INTEGER, For_Option INTEGER, Show_Item INTEGER )",
                        @"CREATE INDEX IF NOT EXISTS Dy_Selected_Element_For_Item ON Dy_Selected_Element ( For_Item ASC )",
                        @"CREATE INDEX IF NOT EXISTS Dy_Selected_Element_For_Option ON Dy_Selected_Element ( For_Option ASC )",
                        @"CREATE TABLE IF NOT EXISTS Dy_Type ( Cat INTEGER, Name TEXT, Sort_Order INTEGER, Type_ID INTEGER, [DESC] TEXT, CoordRequired BIT )",
                        @"CREATE UNIQUE INDEX IF NOT EXISTS Dy_Type_Type_ID ON Dy_Type ( Type_ID ASC )",
                        @"CREATE TABLE IF NOT EXISTS Dy_Type_Sctn ( Access INTEGER, Sort_Order INTEGER, For_Sctn INTEGER, For_Type INTEGER )",
                        @"CREATE INDEX IF NOT EXISTS Dy_Type_Sctn_For_Sctn ON Dy_Type_Sctn ( For_Sctn ASC )",
                        @"CREATE INDEX IF NOT EXISTS Dy_Type_Sctn_For_Type ON Dy_Type_Sctn ( For_Type ASC )",
                        @"CREATE TABLE IF NOT EXISTS Dy_Version ( For_Type INTEGER, Version INTEGER )",

                        @"CREATE TABLE IF NOT EXISTS DDy_Access ( IR_Typ_ID INTEGER, Sctn_ID INTEGER, Item_ID INTEGER, Option_ID INTEGER, Access_Type INTEGER )",
                        @"CREATE TABLE IF NOT EXISTS DDy_Element ( Click BIT, Element_ID INTEGER, Type TEXT)",
                        @"CREATE INDEX IF NOT EXISTS DDy_Element_Element_ID ON DDy_Element ( Element_ID ASC )",
                        @"CREATE TABLE IF NOT EXISTS DDy_Item ( Attribute NUMERIC, For_Sctn INTEGER, Sort_Order INTEGER, Initial_Load BIT, Item_ID INTEGER, For_Element INTEGER, Name TEXT )",
                        @"CREATE TABLE IF NOT EXISTS DDy_Option ( For_Element INTEGER, Name TEXT, Option_ID INTEGER, Sort_Order INTEGER )",
                        @"CREATE INDEX IF NOT EXISTS DDy_Option_For_Element ON DDy_Option ( For_Element ASC )",
                        @"CREATE UNIQUE INDEX IF NOT EXISTS DDy_Option_Option_ID ON DDy_Option ( Option_ID ASC )",
                        @"CREATE TABLE IF NOT EXISTS DDy_Sctn ( Type TEXT, Sctn_ID INTEGER, Name TEXT )",
                        @"CREATE UNIQUE INDEX IF NOT EXISTS DDy_Sctn_Sctn_ID ON DDy_Sctn ( Sctn_ID ASC )",
                        @"CREATE TABLE IF NOT EXISTS DDy_Selected_Element ( For_Item INTEGER, For_Option INTEGER, Show_Item INTEGER )",
                        @"CREATE INDEX IF NOT EXISTS DDy_Selected_Element_For_Item ON DDy_Selected_Element ( For_Item ASC )",
                        @"CREATE INDEX IF NOT EXISTS DDy_Selected_Element_For_Option ON DDy_Selected_Element ( For_Option ASC )",
                        @"CREATE TABLE IF NOT EXISTS DDy_Type ( Cat INTEGER, Name TEXT, Sort_Order INTEGER, Type_ID INTEGER, [DESC] TEXT, CoordRequired BIT )",
                        @"CREATE UNIQUE INDEX IF NOT EXISTS DDy_Type_Type_ID ON DDy_Type ( Type_ID ASC )",
                        @"CREATE TABLE IF NOT EXISTS DDy_Type_Sctn ( Access INTEGER, Sort_Order INTEGER, For_Sctn INTEGER, For_Type INTEGER )",
                        @"CREATE INDEX IF NOT EXISTS DDy_Type_Sctn_For_Sctn ON DDy_Type_Sctn ( For_Sctn ASC )",
                        @"CREATE INDEX IF NOT EXISTS DDy_Type_Sctn_For_Type ON DDy_Type_Sctn ( For_Type ASC )",

                        @"CREATE TABLE IF NOT EXISTS ADy_Element ( Click BIT, Element_ID INTEGER, Type TEXT)",
                        @"CREATE INDEX IF NOT EXISTS ADy_Element_Element_ID ON ADy_Element ( Element_ID ASC )",
                        @"CREATE TABLE IF NOT EXISTS ADy_Item ( Attribute NUMERIC, For_Sctn INTEGER, Sort_Order INTEGER, Initial_Load BIT, Item_ID INTEGER, For_Element INTEGER, Name TEXT )",
                        @"CREATE TABLE IF NOT EXISTS ADy_Option ( For_Element INTEGER, Name TEXT, Option_ID INTEGER, Sort_Order INTEGER )",
                        @"CREATE INDEX IF NOT EXISTS ADy_Option_For_Element ON ADy_Option ( For_Element ASC )",
                        @"CREATE UNIQUE INDEX IF NOT EXISTS ADy_Option_Option_ID ON ADy_Option ( Option_ID ASC )",
                        @"CREATE TABLE IF NOT EXISTS ADy_Sctn ( Type TEXT, Sctn_ID INTEGER, Name TEXT )",
                        @"CREATE UNIQUE INDEX IF NOT EXISTS ADy_Sctn_Sctn_ID ON ADy_Sctn ( Sctn_ID ASC )",
                        @"CREATE TABLE IF NOT EXISTS ADy_Selected_Element ( For_Item INTEGER, For_Option INTEGER, Show_Item INTEGER )",
                        @"CREATE INDEX IF NOT EXISTS ADy_Selected_Element_For_Item ON ADy_Selected_Element ( For_Item ASC )",
                        @"CREATE INDEX IF NOT EXISTS ADy_Selected_Element_For_Option ON ADy_Selected_Element ( For_Option ASC )",

                        @"CREATE TABLE IF NOT EXISTS TDy_Access ( IR_Typ_ID INTEGER, Sctn_ID INTEGER, Item_ID INTEGER, Option_ID INTEGER, Access_Type INTEGER )",
                        @"CREATE TABLE IF NOT EXISTS TDy_Element ( Click BIT, Element_ID INTEGER, Type TEXT)",
                        @"CREATE INDEX IF NOT EXISTS TDy_Element_Element_ID ON TDy_Element ( Element_ID ASC )",
                        @"CREATE TABLE IF NOT EXISTS TDy_Item ( Attribute NUMERIC, For_Sctn INTEGER, Sort_Order INTEGER, Initial_Load BIT, Item_ID INTEGER, For_Element INTEGER, Name TEXT )",
                        @"CREATE TABLE IF NOT EXISTS TDy_Option ( For_Element INTEGER, Name TEXT, Option_ID INTEGER, Sort_Order INTEGER )",
                        @"CREATE INDEX IF NOT EXISTS TDy_Option_For_Element ON TDy_Option ( For_Element ASC )",
                        @"CREATE UNIQUE INDEX IF NOT EXISTS TDy_Option_Option_ID ON TDy_Option ( Option_ID ASC )",
                        @"CREATE TABLE IF NOT EXISTS TDy_Sctn ( Type TEXT, Sctn_ID INTEGER, Name TEXT )",
                        @"CREATE UNIQUE INDEX IF NOT EXISTS TDy_Sctn_Sctn_ID ON TDy_Sctn ( Sctn_ID ASC )",
                        @"CREATE TABLE IF NOT EXISTS TDy_Selected_Element ( For_Item INTEGER, For_Option INTEGER, Show_Item INTEGER )",
                        @"CREATE INDEX IF NOT EXISTS TDy_Selected_Element_For_Item ON TDy_Selected_Element ( For_Item ASC )",
                        @"CREATE INDEX IF NOT EXISTS TDy_Selected_Element_For_Option ON TDy_Selected_Element ( For_Option ASC )",
                        @"CREATE TABLE IF NOT EXISTS TDy_Type ( Cat INTEGER, Name TEXT, Sort_Order INTEGER, Type_ID INTEGER, [DESC] TEXT, CoordRequired BIT )",
                        @"CREATE UNIQUE INDEX IF NOT EXISTS TDy_Type_Type_ID ON TDy_Type ( Type_ID ASC )",
                        @"CREATE TABLE IF NOT EXISTS TDy_Type_Sctn ( Access INTEGER, Sort_Order INTEGER, For_Sctn INTEGER, For_Type INTEGER )",
                        @"CREATE INDEX IF NOT EXISTS TDy_Type_Sctn_For_Sctn ON TDy_Type_Sctn ( For_Sctn ASC )",
                        @"CREATE INDEX IF NOT EXISTS TDy_Type_Sctn_For_Type ON TDy_Type_Sctn ( For_Type ASC )",

                        @"CREATE TABLE IF NOT EXISTS Asset_Location ( LocationId INTEGER, Address Text, City Text, County Text, Province Text, PostalCode Text, Country Text, Latitude NUMERIC, Longitude NUMERIC )",
                        @"CREATE INDEX IF NOT EXISTS Asset_Location_LocationId ON Asset_Location ( LocationId ASC )",

                        @"CREATE TABLE IF NOT EXISTS Asset_Sites (SiteID INTEGER, SiteCode TEXT, SiteName TEXT, Division TEXT, SiteFunction TEXT, ManagedArea TEXT, ManagedBy TEXT, SiteType int, TimeZoneId, VSOC_SiteID, LocationId int)",
                        @"CREATE INDEX IF NOT EXISTS Asset_Sites_SiteID ON Asset_Sites ( SiteID ASC )",
                        @"CREATE INDEX IF NOT EXISTS Asset_Sites_For_LocationId ON Asset_Location ( LocationId ASC )",
                        @"CREATE TABLE IF NOT EXISTS Asset_Assignees ( ID INTEGER, First_Name TEXT, Last_Name TEXT, TimeZoneId Integer, Name TEXT)",

                        @"CREATE TABLE IF NOT EXISTS Asset_Severity ( ID INTEGER, Name TEXT, ColorID INTEGER)",

                        @"CREATE TABLE IF NOT EXISTS Asset_MaintenanceGroup ( ID INTEGER, Name TEXT )",

                        @"CREATE TABLE IF NOT EXISTS Asset_Timezone ( ID INTEGER, Name TEXT )",
                        @"CREATE TABLE IF NOT EXISTS Asset_SLARules ( RuleID INTEGER, SiteType INTEGER, Severity INTEGER, Hours INTEGER, Active bit, AssetType INTEGER )",

                        @"CREATE TABLE IF NOT EXISTS IDy_Access ( IR_Typ_ID INTEGER, Sctn_ID INTEGER, Item_ID INTEGER, Option_ID INTEGER, Access_Type INTEGER )",
                        @"CREATE TABLE IF NOT EXISTS IDy_Element ( Click BIT, Element_ID INTEGER, Type TEXT)",
                        @"CREATE INDEX IF NOT EXISTS IDy_Element_Element_ID ON IDy_Element ( Element_ID ASC )",
                        @"CREATE TABLE IF NOT EXISTS IDy_Item ( Attribute NUMERIC, For_Sctn INTEGER, Sort_Order INTEGER, Initial_Load BIT, Item_ID INTEGER, For_Element INTEGER, Name TEXT )",
                        @"CREATE TABLE IF NOT EXISTS IDy_Option ( For_Element INTEGER, Name TEXT, Option_ID INTEGER, Sort_Order INTEGER )",
                        @"CREATE INDEX IF NOT EXISTS IDy_Option_For_Element ON IDy_Option ( For_Element ASC )",
                        @"CREATE UNIQUE INDEX IF NOT EXISTS IDy_Option_Option_ID ON IDy_Option ( Option_ID ASC )",
                        @"CREATE TABLE IF NOT EXISTS IDy_Sctn ( Type TEXT, Sctn_ID INTEGER, Name TEXT )",
                        @"CREATE UNIQUE INDEX IF NOT EXISTS IDy_Sctn_Sctn_ID ON IDy_Sctn ( Sctn_ID ASC )",
                        @"CREATE TABLE IF NOT EXISTS IDy_Selected_Element ( For_Item INTEGER, For_Option INTEGER, Show_Item INTEGER )",
                        @"CREATE INDEX IF NOT EXISTS IDy_Selected_Element_For_Item ON IDy_Selected_Element ( For_Item ASC )",
                        @"CREATE INDEX IF NOT EXISTS IDy_Selected_Element_For_Option ON IDy_Selected_Element ( For_Option ASC )",
                        @"CREATE TABLE IF NOT EXISTS IDy_Type ( Cat INTEGER, Name TEXT, Sort_Order INTEGER, Type_ID INTEGER, [DESC] TEXT, CoordRequired BIT )",
                        @"CREATE UNIQUE INDEX IF NOT EXISTS IDy_Type_Type_ID ON IDy_Type ( Type_ID ASC )",
                        @"CREATE TABLE IF NOT EXISTS IDy_Type_Sctn ( Access INTEGER, Sort_Order INTEGER, For_Sctn INTEGER, For_Type INTEGER )",
                        @"CREATE INDEX IF NOT EXISTS IDy_Type_Sctn_For_Sctn ON IDy_Type_Sctn ( For_Sctn ASC )",
                        @"CREATE INDEX IF NOT EXISTS IDy_Type_Sctn_For_Type ON IDy_Type_Sctn ( For_Type ASC )",
                        @"CREATE TABLE IF NOT EXISTS IDy_Version ( For_Type INTEGER, Version INTEGER )"
                    };
            }
            else
            {
                // The user database holds the Dt_ data tables, BF_ tables with matching columns,
                // and the lookup and log tables. The DBState statement writes Version into the row
                // with ID 1, doubling each single quote, so a value of 1'2 is stored as the
                // literal '1''2'. INSERT OR REPLACE keeps that table at a single row for ID 1.
                sql = new string[]
                    {
                        @"CREATE TABLE IF NOT EXISTS AppState ( ID INTEGER PRIMARY KEY, State TEXT, EntitySearchSettings TEXT )",
                        @"CREATE TABLE IF NOT EXISTS Dt_DeviceInfo ( FactoryDeviceId TEXT PRIMARY KEY, OemInfo TEXT, SN TEXT, OS TEXT, NetFramework TEXT, ConnectionState TEXT, MacAddress TEXT, IPAddress TEXT, DeviceToken TEXT, IsUpdated BOOLEAN, ZalrobexVersion TEXT )",
                        @"CREATE TABLE IF NOT EXISTS Dt_DeviceLog ( FactoryDeviceId TEXT, SiteId INTEGER, UserId INTEGER, [Action] TEXT, SiteDate TEXT, UtcDate TEXT, VirtualMemory INTEGER, PhysicalMemory INTEGER, ConnectionState TEXT, MacAddress TEXT, IPAddress TEXT, DeviceToken TEXT )",
                        @"CREATE TABLE IF NOT EXISTS Dt_HelpLog ( LogDate VARCHAR( 20 ), UserId INTEGER, SiteId INTEGER, Page VARCHAR( 200 ) )",
                        @"CREATE TABLE IF NOT EXISTS Dt_Xps ( XpsTZName TEXT, XpsDateTimeUTC TEXT, XpsIsDaylightSavingTime BIT, XpsID INTEGER PRIMARY KEY, XpsUploaded BIT, XpsAltitude NUMERIC, XpsLongitude NUMERIC, XpsLatitude NUMERIC, XpsDateTime TEXT, XpsType INTEGER )",
                        @"CREATE TABLE IF NOT EXISTS Dt_IR ( IR_ID INTEGER PRIMARY KEY, For_Type INTEGER, For_Group INGETER, Report_Date TEXT, Report_Empl_ID INTEGER, Status INTEGER, Start_Date TEXT, End_Date TEXT, LocationSectionID INTEGER, Add_Notes TEXT, Changed BIT, Narrative TEXT, PP_Guid TEXT, CheckPointID INTEGER, Direction VARCHAR( 10 ), Distance DOUBLE, Latitude DOUBLE, Longitude DOUBLE, LayerId INTEGER, Title Text )",
                        @"CREATE TABLE IF NOT EXISTS Dt_Option ( Dt_ID INTEGER PRIMARY KEY, For_IR INTEGER, For_Sctn INTEGER, For_Item INTEGER, For_Option INTEGER, Add_Num INTEGER )",
                        @"CREATE INDEX IF NOT EXISTS Dt_Option_For_IR ON Dt_Option ( For_IR ASC )",
                        @"CREATE TABLE IF NOT EXISTS Dt_Text ( Dt_ID INTEGER PRIMARY KEY, For_IR INTEGER, For_Sctn INTEGER, For_Item INTEGER, For_Text TEXT, Add_Num  INTEGER )",
                        @"CREATE INDEX IF NOT EXISTS Dt_Text_For_IR ON Dt_Text ( For_IR ASC )",
                        @"CREATE TABLE IF NOT EXISTS Dt_ImgMemo ( ImgMemo_ID INTEGER PRIMARY KEY, For_IR INTEGER, NAME TEXT, P_Name TEXT, Updated INTEGER, DateModified TEXT, ImageData BLOB )",
                        @"CREATE TABLE IF NOT EXISTS Dt_VoiceMemo ( VoiceMemo_ID INTEGER PRIMARY KEY, For_IR INTEGER, Updated  INTEGER, NAME TEXT, P_Name TEXT )",
                        @"CREATE TABLE IF NOT EXISTS Dt_IR_Entity ( EntityId INTEGER, IR_ID INTEGER, Add_Num INTEGER, EntityTypeId INTEGER )",

                        @"CREATE TABLE IF NOT EXISTS BF_Dt_IR ( IR_ID INTEGER PRIMARY KEY, For_Type INTEGER, For_Group INGETER, Report_Date TEXT, Report_Empl_ID INTEGER, Status INTEGER, Start_Date TEXT, End_Date TEXT, LocationSectionID INTEGER, Add_Notes TEXT, Changed BIT, Narrative TEXT, PP_Guid TEXT, CheckPointID INTEGER, Direction VARCHAR( 10 ), Distance DOUBLE, Latitude DOUBLE, Longitude DOUBLE, LayerId INTEGER, IsModified BIT, Title Text)",
                        @"CREATE TABLE IF NOT EXISTS BF_Dt_Option ( Dt_ID INTEGER PRIMARY KEY, For_IR INTEGER, For_Sctn INTEGER, For_Item INTEGER, For_Option INTEGER, Add_Num INTEGER )",
                        @"CREATE TABLE IF NOT EXISTS BF_Dt_Text ( Dt_ID INTEGER PRIMARY KEY, For_IR INTEGER, For_Sctn INTEGER, For_Item INTEGER, For_Text TEXT, Add_Num  INTEGER )",
                        @"CREATE TABLE IF NOT EXISTS BF_Dt_ImgMemo ( ImgMemo_ID INTEGER PRIMARY KEY, For_IR INTEGER, NAME TEXT, P_Name TEXT, Updated INTEGER, DateModified TEXT, ImageData BLOB )",
                        @"CREATE TABLE IF NOT EXISTS BF_Dt_VoiceMemo ( VoiceMemo_ID INTEGER PRIMARY KEY, For_IR INTEGER, Updated  INTEGER, NAME TEXT, P_Name TEXT )",
                        @"CREATE TABLE IF NOT EXISTS BF_Dt_IR_Entity ( EntityId INTEGER, IR_ID INTEGER, Add_Num INTEGER, EntityTypeId INTEGER )",

                        @"CREATE TABLE IF NOT EXISTS PO_Update ( DateUpdated DATETIME, Level INTEGER )",
                        @"CREATE TABLE IF NOT EXISTS ErrorLog ( TimeOccured DATETIME, LoginUserName TEXT, Source TEXT, Message TEXT, IsOnHandheld BOOLEAN, IsUploaded BOOLEAN, MacAddress TEXT, TZName TEXT )",
                        @"CREATE TABLE IF NOT EXISTS WifiData ( SSID TEXT, BSSID TEXT, RSSI INTEGER, CheckpointID INTEGER, RouteCheckpointID INTEGER, SiteID INTEGER, DateTime TEXT, TimeZone TEXT, EmplID INTEGER, ShiftID INTEGER )",
                        @"CREATE TABLE IF NOT EXISTS Alerts ( Alert_Type TEXT, Post_Cat INTEGER, Assignment_Names TEXT, bServerChanged INTEGER )",

                        @"CREATE TABLE IF NOT EXISTS BF_GT_CheckPoint ( CheckPointID INTEGER PRIMARY KEY, CheckPointName TEXT, CheckPointDFID INTEGER, LocationSectionID INTENGER, LocationStr TEXT, CheckPointBarCode TEXT, LayerId INTEGER, Latitude DOUBLE, Longitude DOUBLE, OwnerType INTEGER, OwnerId INTEGER, OwnerName TEXT, OwnerClassId INTEGER, OwnerClassName TEXT, NewOwnerClassId INTEGER, EditState INTEGER )",
                        @"CREATE TABLE IF NOT EXISTS BF_GT_CPOption ( ID INTEGER, Owner_ID INTEGER, Page_ID INTEGER, Item_ID INTEGER, Element_ID INTEGER, Option_ID INTEGER )",
                        @"CREATE TABLE IF NOT EXISTS BF_GT_CPText ( ID INTEGER, Owner_ID INTEGER, Page_ID INTEGER, Item_ID INTEGER, Element_ID INTEGER, Text TEXT )",

                        @"CREATE TABLE IF NOT EXISTS ScopeLocations ( LocationID INTEGER, ItemName TEXT, OptionName TEXT, ItemID INTEGER, OptionID INTEGER, ParentItemID INTEGER, ParentOptionID INTEGER, ItemOptionID INTEGER, LocationStr TEXT )",
                        @"CREATE INDEX IF NOT EXISTS ScopeLocations_ParentItemID ON ScopeLocations ( ParentItemID ASC )",
                        @"CREATE INDEX IF NOT EXISTS ScopeLocations_ItemOptionID ON ScopeLocations ( ItemOptionID ASC )",

                        @"CREATE TABLE IF NOT EXISTS Activity_Note ( ID INTEGER PRIMARY KEY, Activity_ID INTEGER, DateCreated TEXT, DateModified TEXT, Description TEXT, ImageType INTEGER, ImageFileName TEXT, ImageLen INTEGER, ImageData BLOB )", 
                        @"CREATE TABLE IF NOT EXISTS BF_Activity_Note ( ID INTEGER PRIMARY KEY, Activity_ID INTEGER, DateCreated TEXT, DateModified TEXT, Description TEXT, ImageType INTEGER, ImageFileName TEXT, ImageLen INTEGER, ImageData BLOB )", 

                        @"CREATE TABLE IF NOT EXISTS GT_Route_CheckPoint_Note ( ID INTEGER PRIMARY KEY, RouteCheckPointID INTEGER, DateCreated TEXT, DateModified TEXT, Description TEXT, ImageType INTEGER, ImageFileName TEXT, ImageLen INTEGER, ImageData BLOB )", 
                        @"CREATE TABLE IF NOT EXISTS BF_GT_Route_CheckPoint_Note ( ID INTEGER PRIMARY KEY, RouteCheckPointID INTEGER, DateCreated TEXT, DateModified TEXT, Description TEXT, ImageType INTEGER, ImageFileName TEXT, ImageLen INTEGER, ImageData BLOB )", 

                        @"CREATE TABLE IF NOT EXISTS GT_Route_CheckPoint_Sign ( RouteCheckPointID INTEGER PRIMARY KEY, Signature TEXT, ImageLen INTEGER, ImageData BLOB )", 
                        @"CREATE TABLE IF NOT EXISTS BF_GT_Route_CheckPoint_Sign ( RouteCheckPointID INTEGER PRIMARY KEY, Signature TEXT, ImageLen INTEGER, ImageData BLOB )", 

                        @"CREATE TABLE IF NOT EXISTS DSP_Image ( ID INTEGER PRIMARY KEY, Event_ID INTEGER, PP_GUID TEXT, DateCreated TEXT, DateModified TEXT, Description TEXT, ImageType INTEGER, ImageFileName TEXT, ImageLen INTEGER, ImageData BLOB )",
                        @"CREATE TABLE IF NOT EXISTS BF_DSP_Image ( ID INTEGER PRIMARY KEY AUTOINCREMENT, Event_ID INTEGER, PP_GUID TEXT, DateCreated TEXT, DateModified TEXT, Description TEXT, ImageType INTEGER, ImageFileName TEXT, ImageLen INTEGER, ImageData BLOB )",

                        @"CREATE TABLE IF NOT EXISTS EntityFields ( ID INTEGER PRIMARY KEY, FieldId INTEGER, DisplayName TEXT, FieldType TEXT, EntityTypeId INTEGER, ListID INTEGER, Visible BOOLEAN )",
                        @"CREATE INDEX IF NOT EXISTS IX_EntityFields ON EntityFields ( EntityTypeId ASC, FieldId ASC )",
                        @"CREATE TABLE IF NOT EXISTS EntityTypes ( EntityTypeId INTEGER PRIMARY KEY, EntityType TEXT, SortOrder INTEGER )",
                        @"CREATE TABLE IF NOT EXISTS EntityOptions ( ID INTEGER PRIMARY KEY, EntityTypeId INTEGER, ListID INTEGER, OptionId INTEGER, OptionName TEXT, SortOrder INTEGER )",
                        @"CREATE INDEX IF NOT EXISTS IX_EntityOptions_ListID ON EntityFields ( ListID ASC )",
                        @"CREATE TABLE IF NOT EXISTS EntityOptionData ( ID INTEGER PRIMARY KEY, EntityTypeId INTEGER, FieldId INTEGER, OptionId INTEGER )",
                        @"CREATE INDEX IF NOT EXISTS IX_EntityOptionData ON EntityOptionData ( EntityTypeId ASC, FieldId ASC )",
                        @"CREATE TABLE IF NOT EXISTS EntityTextData ( ID INTEGER PRIMARY KEY, EntityTypeId INTEGER, FieldId INTEGER, FieldValue TEXT )",
                        @"CREATE INDEX IF NOT EXISTS IX_EntityTextData ON EntityTextData ( EntityTypeId ASC, FieldId ASC )",
                        @"CREATE TABLE IF NOT EXISTS EntityOptionToShow ( ID INTEGER PRIMARY KEY, EntityTypeId INTEGER, FieldId INTEGER, OptionId INTEGER, ShowFieldId INTEGER )",
                        @"CREATE INDEX IF NOT EXISTS IX_EntityOptionToShow ON EntityOptionToShow ( EntityTypeId ASC, FieldId ASC )",

                        @"CREATE TABLE IF NOT EXISTS BeaconLog ( ID INTEGER PRIMARY KEY, DateLogged TEXT, UserID INTEGER, SiteID INTEGER, UUID TEXT, Major INTEGER, Minor INTEGER, MacAddress TEXT, RSSI REAL, Identifier TEXT, LogIndex INTEGER )",
                        @"CREATE TABLE IF NOT EXISTS DBState ( ID INTEGER PRIMARY KEY, State TEXT )", 
                        @"INSERT OR REPLACE INTO DBState (ID, State) VALUES (1, '" + (DBConnect.Version ?? string.Empty).Replace("'", "''") + "')",

                        @"CREATE TABLE IF NOT EXISTS InventoryUsers ( UserId INTEGER PRIMARY KEY, FullName TEXT )",
                        @"CREATE TABLE IF NOT EXISTS InventoryActions ( ActionId INTEGER PRIMARY KEY, ActionName TEXT )",
                        @"CREATE TABLE IF NOT EXISTS InventoryPersons ( UserId INTEGER PRIMARY KEY, FullName TEXT )",
                        @"CREATE TABLE IF NOT EXISTS InventoryDispositions ( DispositionID INTEGER PRIMARY KEY, DispositionName TEXT )",

                        @"CREATE TABLE IF NOT EXISTS dt_Asset ( AssetID INTEGER PRIMARY KEY, AssetEntityId INTEGER, For_Sctn INTEGER, EntityDateTime TEXT, EntityEditorId INTEGER, Changed BIT, PP_Guid TEXT , EntityOriginId INTEGER )",
                        @"CREATE TABLE IF NOT EXISTS Dt_Option_Asset ( Dt_ID INTEGER PRIMARY KEY, For_Asset INTEGER, For_Sctn INTEGER, For_Item INTEGER, For_Option INTEGER, Add_Num INTEGER )",
                        @"CREATE INDEX IF NOT EXISTS Dt_Option_For_Asset ON Dt_Option_Asset ( For_Asset ASC )",
                        @"CREATE TABLE IF NOT EXISTS Dt_Text_Asset ( Dt_ID INTEGER PRIMARY KEY, For_Asset INTEGER, For_Sctn INTEGER, For_Item INTEGER, For_Text TEXT, Add_Num  INTEGER )",
                        @"CREATE INDEX IF NOT EXISTS Dt_Text_For_Asset ON Dt_Text_Asset ( For_Asset ASC )",
                        @"CREATE TABLE IF NOT EXISTS Dt_Image_Asset ( ImgMemo_ID INTEGER PRIMARY KEY, For_Asset INTEGER, NAME TEXT, P_Name TEXT, Updated INTEGER, DateModified TEXT, ImageData BLOB, PP_Guid TEXT, IsDefault INTEGER, IsDeleted INTEGER )",
                        @"CREATE TABLE IF NOT EXISTS Dt_Voice_Asset ( VoiceMemo_ID INTEGER PRIMARY KEY, For_Asset INTEGER, Updated  INTEGER, NAME TEXT, P_Name TEXT, PP_Guid TEXT )",

                        @"CREATE TABLE IF NOT EXISTS BF_Dt_Asset ( AssetID PRIMARY KEY, AssetEntityId INTEGER, For_Sctn INTEGER, EntityDateTime TEXT, EntityEditorId INTEGER, Changed BIT, PP_Guid TEXT, EntityOriginId INTEGER )",
                        @"CREATE TABLE IF NOT EXISTS BF_Dt_Option_Asset ( Dt_ID INTEGER PRIMARY KEY, For_Asset INTEGER, For_Sctn INTEGER, For_Item INTEGER, For_Option INTEGER, Add_Num INTEGER )",
                        @"CREATE TABLE IF NOT EXISTS BF_Dt_Text_Asset ( Dt_ID INTEGER PRIMARY KEY, For_Asset INTEGER, For_Sctn INTEGER, For_Item INTEGER, For_Text TEXT, Add_Num  INTEGER )",
                        @"CREATE TABLE IF NOT EXISTS BF_Dt_Image_Asset ( ImgMemo_ID INTEGER PRIMARY KEY, For_Asset INTEGER, NAME TEXT, P_Name TEXT, Updated INTEGER, DateModified TEXT, ImageData BLOB, PP_Guid TEXT, IsDefault INTEGER, IsDeleted INTEGER )",
                        @"CREATE TABLE IF NOT EXISTS BF_Dt_Voice_Asset ( VoiceMemo_ID INTEGER PRIMARY KEY, For_Asset INTEGER, Updated  INTEGER, NAME TEXT, P_Name TEXT, PP_Guid TEXT )",

                        @"CREATE TABLE IF NOT EXISTS dt_Task ( TSK_ID INTEGER PRIMARY KEY, For_Type INTEGER, For_Group INGETER, ASSIGN_DATE TEXT, Empl_ID_ASSIGN_TO INTEGER, Status INTEGER, Disposition INTEGER, CreateDate TEXT,Complete_Date TEXT, Close_Date TEXT, LocationSectionID INTEGER, Changed BIT, Narrative TEXT, PP_Guid TEXT, Title Text, Due_Date TEXT, Latitude DOUBLE, Longitude DOUBLE, LayerId INTEGER, For_Ticket INTEGER, Case_Number TEXT, SiteId INTEGER, AssigneeId INTEGER, MGroupId INTEGER, SeverityId INTEGER, TimezoneId INTEGER, ReplaceEntityId INTEGER )",
                        @"CREATE TABLE IF NOT EXISTS Dt_Option_Task ( Dt_ID INTEGER PRIMARY KEY, For_Task INTEGER, For_Sctn INTEGER, For_Item INTEGER, For_Option INTEGER, Add_Num INTEGER )",
                        @"CREATE INDEX IF NOT EXISTS Dt_Option_For_Task ON Dt_Option_Task ( For_Task ASC )",
                        @"CREATE TABLE IF NOT EXISTS Dt_Text_Task ( Dt_ID INTEGER PRIMARY KEY, For_Task INTEGER, For_Sctn INTEGER, For_Item INTEGER, For_Text TEXT, Add_Num  INTEGER )",
                        @"CREATE INDEX IF NOT EXISTS Dt_Text_For_Task ON Dt_Text_Task ( For_Task ASC )",
                        @"CREATE TABLE IF NOT EXISTS Dt_Image_Task ( ImgMemo_ID INTEGER PRIMARY KEY, For_Task INTEGER, NAME TEXT, P_Name TEXT, Updated INTEGER, DateModified TEXT, ImageData BLOB, PP_Guid TEXT, IsDefault INTEGER , IsDeleted INTEGER)",
                        @"CREATE TABLE IF NOT EXISTS Dt_Voice_Task ( VoiceMemo_ID INTEGER PRIMARY KEY, For_Task INTEGER, Updated  INTEGER, NAME TEXT, P_Name TEXT, PP_Guid TEXT )",

                        @"CREATE TABLE IF NOT EXISTS BF_Dt_Task (TSK_ID INTEGER PRIMARY KEY, For_Type INTEGER, For_Group INGETER, ASSIGN_DATE TEXT, Empl_ID_ASSIGN_TO INTEGER, Status INTEGER, Disposition INTEGER, CreateDate TEXT,Complete_Date TEXT, Close_Date TEXT, LocationSectionID INTEGER, Changed BIT, Narrative TEXT, PP_Guid TEXT, Title Text, Due_Date Text, Latitude DOUBLE, Longitude DOUBLE, LayerId INTEGER, For_Ticket INTEGER, Case_Number TEXT, SiteId INTEGER, AssigneeId INTEGER, MGroupId INTEGER, SeverityId INTEGER, TimezoneId INTEGER, ReplaceEntityId INTEGER  )",
                        @"CREATE TABLE IF NOT EXISTS BF_Dt_Option_Task ( Dt_ID INTEGER PRIMARY KEY, For_Task INTEGER, For_Sctn INTEGER, For_Item INTEGER, For_Option INTEGER, Add_Num INTEGER )",
                        @"CREATE TABLE IF NOT EXISTS BF_Dt_Text_Task ( Dt_ID INTEGER PRIMARY KEY, For_Task INTEGER, For_Sctn INTEGER, For_Item INTEGER, For_Text TEXT, Add_Num  INTEGER )",
                        @"CREATE TABLE IF NOT EXISTS BF_Dt_Image_Task ( ImgMemo_ID INTEGER PRIMARY KEY, For_Task INTEGER, NAME TEXT, P_Name TEXT, Updated INTEGER, DateModified TEXT, ImageData BLOB, PP_Guid TEXT, IsDefault INTEGER , IsDeleted INTEGER)",
                        @"CREATE TABLE IF NOT EXISTS BF_Dt_Voice_Task ( VoiceMemo_ID INTEGER PRIMARY KEY, For_Task INTEGER, Updated  INTEGER, NAME TEXT, P_Name TEXT, PP_Guid TEXT )",

                        @"CREATE TABLE IF NOT EXISTS Dt_Task_Entity ( EntityId INTEGER, TSK_ID INTEGER, Add_Num INTEGER, EntityTypeId INTEGER, EntityOriginId INTEGER )",
                        @"CREATE TABLE IF NOT EXISTS BF_Dt_Task_Entity ( EntityId INTEGER, TSK_ID INTEGER, Add_Num INTEGER, EntityTypeId INTEGER , EntityOriginId INTEGER )",


                        @"CREATE TABLE IF NOT EXISTS Dt_AM_Search ( AssetMode INTEGER, searchTerm TEXT, completeTask INTEGER, unassignedTask INTEGER, barcode TEXT )",


                        @"CREATE TABLE IF NOT EXISTS Dt_Ticket ( Ticket_ID INTEGER PRIMARY KEY, For_Type INTEGER, For_Group INGETER, Report_Date TEXT, Report_Empl_ID INTEGER, Status INTEGER, Start_Date TEXT, End_Date TEXT, LocationSectionID INTEGER, Add_Notes TEXT, Changed BIT, Narrative TEXT, Title Text, TicketNumber TEXT, TicketType TEXT )",
                        @"CREATE TABLE IF NOT EXISTS Dt_Option_Ticket ( Dt_ID INTEGER PRIMARY KEY, For_Ticket INTEGER, For_Sctn INTEGER, For_Item INTEGER, For_Option INTEGER, Add_Num INTEGER )",
                        @"CREATE INDEX IF NOT EXISTS Dt_Option_For_Ticket ON Dt_Option_Ticket ( For_Ticket ASC )",
                        @"CREATE TABLE IF NOT EXISTS Dt_Text_Ticket ( Dt_ID INTEGER PRIMARY KEY, For_Ticket INTEGER, For_Sctn INTEGER, For_Item INTEGER, For_Text TEXT, Add_Num  INTEGER )",
                        @"CREATE INDEX IF NOT EXISTS Dt_Text_For_Ticket ON Dt_Text_Ticket ( For_Ticket ASC )",
                        @"CREATE TABLE IF NOT EXISTS Dt_Ticket_Entity ( EntityId INTEGER, TicketID INTEGER, Add_Num INTEGER, EntityTypeId INTEGER )",
                        @"CREATE TABLE IF NOT EXISTS BF_Dt_Ticket_Entity ( EntityId INTEGER, TicketID INTEGER, Add_Num INTEGER, EntityTypeId INTEGER )"
                    };
            }

            // Statements run in array order, which keeps every table ahead of the indexes built on
            // it.
            foreach (string cmd in sql)
            {
                // A fresh command per statement keeps each one separate, and the using block
                // releases it before the next statement runs.
                using (SqliteCommand command = connection.CreateCommand())
                {
                    command.CommandText = cmd;
                    command.CommandType = CommandType.Text;
                    // The connection is opened lazily on the first statement and is never closed
                    // here, which is why GetConnection returns an open connection for a new file.
                    if (connection.State == ConnectionState.Closed)
                    {
                        connection.Open();
                    }
                    command.ExecuteNonQuery();
                }
            }
        }



        /// <summary>
        /// Copies a blob column out of the current row in 4096-byte chunks and returns the bytes,
        /// or null when the value is NULL, zero-length, or when reading throws. For example, a
        /// 10000-byte blob is read as 4096, 4096 and 1808 bytes, the fourth call returns 0 and ends
        /// the loop, and a 10000-byte array is returned.
        /// </summary>
        public byte[] GetBytes(SqliteDataReader reader, int colIndex)
        {
            try
            {
                byte[] buffer = new byte[4096];
                long bytesRead;
                long fieldOffset = 0;

                using (var stream = new MemoryStream())
                {
                    // The reader's GetBytes reports how many bytes it copied, and 0 at the end.
                    // Advancing fieldOffset makes each call continue where the previous one
                    // stopped.
                    while ((bytesRead = reader.GetBytes(colIndex, fieldOffset, buffer, 0, buffer.Length)) > 0)
                    {
                        // The cast to int holds because no single read can return more than
                        // buffer.Length, which is 4096.
                        stream.Write(buffer, 0, (int)bytesRead);
                        fieldOffset += bytesRead;
                    }
                    // NULL and empty blobs both end with fieldOffset at 0 and give null, so
                    // callers cannot tell them apart; in the Execute methods the cell is then left
                    // as DBNull.
                    if (fieldOffset != 0)
                    {
                        return stream.ToArray();
                    }
                    else
                    {
                        return null; // Blob null return null
                    }
                }
            }
            catch { return null; }
        }

        /// <summary>
        /// Hands the exception text and the source to ErrorLogData.AddErrorLog, together with this
        /// instance's context and the instance itself. ex.ToString() includes the exception type,
        /// message and stack trace.
        /// </summary>
        public void LogException(Exception ex, string source)
        {
            ErrorLogData.AddErrorLog(this.context, this, ex.ToString(), source);
        }
        /// <summary>
        /// Same as the exception overload, but the caller's message text is passed on unchanged.
        /// </summary>
        public void LogException(string message, string source)
        {
            ErrorLogData.AddErrorLog(this.context, this, message, source);
        }
    }
}
