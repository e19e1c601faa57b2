// Stands in for the back office's database: an in-memory SQLite store seeded from the *.sql files of a data folder.
using System;
using System.Data;
using System.IO;
using System.Linq;
using Mono.Data.Sqlite;

namespace BackOffice
{
    /// <summary>
    /// The server's data. Values are bound as parameters: each "?" in the SQL takes the next value.
    /// Column types follow the declared SQL types (INTEGER is long, INT is int, BOOLEAN is bool,
    /// DATETIME is DateTime, DOUBLE is double, DECIMAL is decimal, BLOB is byte[]).
    /// </summary>
    public class Store : IDisposable
    {
        private readonly SqliteConnection connection;

        /// <summary>
        /// The data folder: besides the *.sql files it holds the files some calls hand out.
        /// </summary>
        public string DataDir { get; private set; }

        public Store(string dataDir)
        {
            DataDir = dataDir;
            connection = new SqliteConnection("Data Source=:memory:");
            connection.Open();
            // Later files may add tables and rows to earlier ones, so they run in name order.
            foreach (string file in Directory.GetFiles(dataDir, "*.sql").OrderBy(f => f, StringComparer.Ordinal))
            {
                Execute(File.ReadAllText(file));
            }
        }

        private SqliteCommand Command(string sql, object[] values)
        {
            SqliteCommand command = connection.CreateCommand();
            command.CommandText = sql;
            foreach (object value in values)
            {
                command.Parameters.Add(new SqliteParameter { Value = value ?? DBNull.Value });
            }
            return command;
        }

        public DataTable Select(string tableName, string sql, params object[] values)
        {
            DataTable table = new DataTable(tableName);
            using (SqliteCommand command = Command(sql, values))
            using (SqliteDataAdapter adapter = new SqliteDataAdapter(command))
            {
                adapter.Fill(table);
            }
            return table;
        }

        public object Scalar(string sql, params object[] values)
        {
            using (SqliteCommand command = Command(sql, values))
            {
                object value = command.ExecuteScalar();
                return value == DBNull.Value ? null : value;
            }
        }

        public int Execute(string sql, params object[] values)
        {
            using (SqliteCommand command = Command(sql, values))
            {
                return command.ExecuteNonQuery();
            }
        }

        public bool HasTable(string tableName)
        {
            return Scalar("SELECT name FROM sqlite_master WHERE type = 'table' AND name = ?", tableName) != null;
        }

        public bool HasColumn(string tableName, string columnName)
        {
            return Select("Columns", "PRAGMA table_info(" + Quote(tableName) + ")").Select("name = '" + columnName.Replace("'", "''") + "'").Length > 0;
        }

        /// <summary>
        /// Keeps what a device uploaded: the rows of each table go into the store table
        /// "name_TableName", which is made (or widened) from the uploaded columns. Upload_User and
        /// Upload_Time tell who sent them and when.
        /// </summary>
        public int Append(string name, DataSet data, string userName)
        {
            int count = 0;
            if (data == null)
            {
                return 0;
            }
            foreach (DataTable table in data.Tables)
            {
                string storeTable = name + "_" + table.TableName;
                if (!HasTable(storeTable))
                {
                    Execute("CREATE TABLE " + Quote(storeTable) + " (Upload_User TEXT, Upload_Time DATETIME)");
                }
                foreach (DataColumn column in table.Columns)
                {
                    if (!HasColumn(storeTable, column.ColumnName))
                    {
                        Execute("ALTER TABLE " + Quote(storeTable) + " ADD COLUMN " + Quote(column.ColumnName) + " " + SqlType(column.DataType));
                    }
                }
                string columns = string.Join(", ", table.Columns.Cast<DataColumn>().Select(c => Quote(c.ColumnName)));
                string marks = string.Join(", ", table.Columns.Cast<DataColumn>().Select(c => "?"));
                foreach (DataRow row in table.Rows)
                {
                    if (row.RowState == DataRowState.Deleted)
                    {
                        continue;
                    }
                    object[] values = new object[] { userName, DateTime.Now }.Concat(row.ItemArray).ToArray();
                    count += Execute("INSERT INTO " + Quote(storeTable) + " (Upload_User, Upload_Time" + (columns == "" ? "" : ", " + columns) + ") VALUES (?, ?" + (marks == "" ? "" : ", " + marks) + ")", values);
                }
            }
            return count;
        }

        private static string Quote(string name)
        {
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }

        private static string SqlType(Type type)
        {
            if (type == typeof(int))
                return "INT";
            if (type == typeof(short) || type == typeof(byte))
                return "SMALLINT";
            if (type == typeof(long))
                return "INTEGER";
            if (type == typeof(bool))
                return "BOOLEAN";
            if (type == typeof(DateTime))
                return "DATETIME";
            if (type == typeof(double) || type == typeof(float))
                return "DOUBLE";
            if (type == typeof(decimal))
                return "DECIMAL";
            if (type == typeof(byte[]))
                return "BLOB";
            return "TEXT";
        }

        public void Dispose()
        {
            connection.Dispose();
        }
    }
}
