/*
 * Holds query results as a list of rows, each a dictionary from column name to value. A row is
 * built by calling Set once per column and then Push, which stores the pending row and starts a
 * fresh one. The DataTable constructor uses that same pair for every row.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;

namespace Zalvania.IO {
    public class ReadTable {

        private List<Dictionary<string, object>> tableData;
        private Dictionary<string, object> prepareRowData;

        public int Count {
            get { return tableData.Count; }
        }

        public ReadTable() {
            tableData = new List<Dictionary<string, object>>();
            prepareRowData = new Dictionary<string, object>();
        }

        public ReadTable(DataTable dt) {
            tableData = new List<Dictionary<string, object>>();
            prepareRowData = new Dictionary<string, object>();

            // read all row, all column data
            for (int rowNo = 0; rowNo < dt.Rows.Count; rowNo++) {
                // Values are taken from each row's ItemArray by position and named from
                // dt.Columns, so every row gets one entry per column, with DBNull for SQL NULL.
                for (int colNo = 0; colNo < dt.Rows[rowNo].ItemArray.Length; colNo++) {
                    Set(dt.Columns[colNo].ColumnName, dt.Rows[rowNo].ItemArray[colNo]);
                }
                Push();
            }
        }

        public object Get(int rowNo, string colName) {
            return tableData[rowNo][colName];
        }

        public string GetString(int rowNo, string colName) {
            return (string)tableData[rowNo][colName];
        }

        public int GetInt(int rowNo, string colName) {
            // SQLite integer columns arrive as a boxed long, so the value is unboxed to long
            // before narrowing to int; any other stored type throws InvalidCastException.
            return (int)(long)tableData[rowNo][colName];
        }

        public void Set(string colName, object setData) {
            // Dictionary.Add throws on a repeated column name within the same pending row.
            prepareRowData.Add(colName, setData);
        }

        public void Push() {
            tableData.Add(prepareRowData);
            prepareRowData = new Dictionary<string, object>();
        }
    }
}
