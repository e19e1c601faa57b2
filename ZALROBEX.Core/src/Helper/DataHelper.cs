using System;
using System.Data;
using System.IO;
using ZALROBEX.Core.DAL;

namespace ZALROBEX.Core.Helper
{
    public class DataHelper
    {
        /// <summary>
        /// Converts a cell value to T; null, DBNull and values that do not convert give
        /// defaultValue.
        /// </summary>
        public static T ConvertValue<T>(object value, T defaultValue)
        {
            if (value == null || value == DBNull.Value)
                return defaultValue;
            try
            {
                return (T)Convert.ChangeType(value, typeof(T));
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// A null status is Unstarted.
        /// </summary>
        public static enumCheckPointStatus GetCheckPointStatus(object value)
        {
            return (enumCheckPointStatus)ConvertValue<int>(value, (int)enumCheckPointStatus.Unstarted);
        }

        public static DateTime ToDateTime(object value)
        {
            return ConvertValue<DateTime>(value, DateTime.MinValue);
        }

        /// <summary>
        /// Copies the rows into table, an empty clone of their table, and returns it.
        /// </summary>
        public static DataTable GetTable(DataRow[] rows, DataTable table)
        {
            foreach (DataRow row in rows)
            {
                table.ImportRow(row);
            }
            return table;
        }

        /// <summary>
        /// Removes the rows matching the DataTable.Select filter from the table.
        /// </summary>
        public static void DeleteTableRows(DataTable table, string filter)
        {
            foreach (DataRow row in table.Select(filter))
            {
                table.Rows.Remove(row);
            }
        }

        /// <summary>
        /// The DataSet as XML with its schema, so DeserializeDataSet restores the column types.
        /// </summary>
        public static string SerializeDataSet(DataSet ds)
        {
            using (StringWriter writer = new StringWriter())
            {
                ds.WriteXml(writer, XmlWriteMode.WriteSchema);
                return writer.ToString();
            }
        }

        /// <summary>
        /// Null or empty text gives null.
        /// </summary>
        public static DataSet DeserializeDataSet(string xml)
        {
            if (string.IsNullOrEmpty(xml))
                return null;
            DataSet ds = new DataSet();
            using (StringReader reader = new StringReader(xml))
            {
                ds.ReadXml(reader, XmlReadMode.ReadSchema);
            }
            return ds;
        }
    }
}
