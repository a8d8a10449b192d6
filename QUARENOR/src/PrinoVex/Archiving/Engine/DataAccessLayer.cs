using System.Data;
using System.Text;
using System.Text.RegularExpressions;
using MySqlConnector;

namespace PrinoVex.Archiving.Engine
{
    /// <summary>
    /// Data access for the QUARENOR tables. Every store type runs on MariaDB (started with sql_mode=MSSQL),
    /// so the callers' [COLUMN] names and WHERE clauses are sent as written; values go as parameters.
    /// </summary>
    public class DataAccessLayer
    {
        public enum StoreType { MySQL, SQLServer, MSSQLSERVER }

        private readonly string m_ConnectionString;

        public DataAccessLayer(string connectionString, StoreType storeType)
        {
            m_ConnectionString = connectionString;
        }

        public bool CreateRecord(string tableName, string[] columns, string[] values)
        {
            StringBuilder names = new StringBuilder();
            StringBuilder parameters = new StringBuilder();
            for (int i = 0; i < columns.Length; i++)
            {
                // Names gain brackets unless they already start with one: NAME becomes [NAME],
                // [ID] stays.
                names.Append(i == 0 ? "" : ", ").Append(quote(columns[i]));
                // Placeholders follow column order, e.g. three columns give @p0, @p1, @p2, so
                // values[i] must belong to columns[i].
                parameters.Append(i == 0 ? "@p" : ", @p").Append(i);
            }
            return ExecuteQuery(new StringBuilder("INSERT INTO " + tableName + " (" + names + ") VALUES (" + parameters + ")"), values);
        }

        public DataSet ReadRecord(string tableName, string[] columns, string condition)
        {
            // Columns and condition go in unchanged; any value inside the condition must be
            // escaped by the caller.
            return ExecuteRead(new StringBuilder("SELECT " + string.Join(", ", columns) + " FROM " + tableName + " WHERE " + condition));
        }

        public bool UpdateRecord(string tableName, string[] columns, string[] values, string condition)
        {
            StringBuilder assignments = new StringBuilder();
            for (int i = 0; i < columns.Length; i++)
            {
                assignments.Append(i == 0 ? "" : ", ").Append(quote(columns[i])).Append(" = @p").Append(i);
            }
            return ExecuteQuery(new StringBuilder("UPDATE " + tableName + " SET " + assignments + " WHERE " + condition), values);
        }

        public bool DeleteRecord(string tableName, string condition)
        {
            return ExecuteQuery(new StringBuilder("DELETE FROM " + tableName + " WHERE " + condition));
        }

        public DataSet ExecuteRead(StringBuilder query)
        {
            DataSet dataSet = new DataSet();
            using (MySqlConnection connection = new MySqlConnection(m_ConnectionString))
            using (MySqlDataAdapter adapter = new MySqlDataAdapter(toMariaDb(query.ToString()), connection))
            {
                // Fill opens and closes the connection itself.
                adapter.Fill(dataSet);
            }
            return dataSet;
        }

        public bool ExecuteQuery(StringBuilder query)
        {
            return ExecuteQuery(query, new string[0]);
        }

        private bool ExecuteQuery(StringBuilder query, string[] values)
        {
            using (MySqlConnection connection = new MySqlConnection(m_ConnectionString))
            using (MySqlCommand command = new MySqlCommand(toMariaDb(query.ToString()), connection))
            {
                for (int i = 0; i < values.Length; i++)
                {
                    // A null value is stored as SQL NULL.
                    command.Parameters.AddWithValue("@p" + i, (object)values[i] ?? System.DBNull.Value);
                }
                connection.Open();
                command.ExecuteNonQuery();
            }
            // Only reached when the statement ran; failures come out as exceptions, never as
            // false.
            return true;
        }

        private static string quote(string column)
        {
            return column.StartsWith("[") ? column : "[" + column + "]";
        }

        // MariaDB refuses SQL Server's "SELECT TOP n": it becomes "LIMIT n".
        private static string toMariaDb(string query)
        {
            // Only a leading TOP is rewritten: "SELECT TOP 5 [ID] FROM T WHERE X" becomes "SELECT
            // [ID] FROM T WHERE X LIMIT 5". Singleline lets the rest span lines.
            return Regex.Replace(query, @"^\s*SELECT\s+TOP\s+(\d+)\s+(.*)$", "SELECT $2 LIMIT $1", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        }
    }
}
