/*
 * Wraps one shared static SQLite connection with helpers that run SQL. The helpers cover non-query
 * commands that return affected-row counts, scalar queries converted to int, a row-existence
 * check, forward-only readers and DataTable fills. ConnValue opens or repairs the connection and
 * has to run before any other method, because every helper builds its SQLiteCommand on that same
 * static field. Each helper creates and disposes its own command, and the parameter overloads
 * attach the given SQLiteParameter values before executing. Errors propagate to the caller, since
 * the catch blocks rethrow.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.Windows.Forms;

namespace U3KpDataSync
{
    public class SQLiteHelper
    {
        /// <summary>
        /// Process-wide connection shared by every helper; it stays null until ConnValue runs.
        /// </summary>
        static SQLiteConnection Connection;

        /// <summary>
        /// 建立连接
        /// </summary>
        public static SQLiteConnection ConnValue(string connectionString)
        {
            // On first use it creates and opens a connection from the given string; later calls
            // ignore the string unless the connection is Closed.
            if (Connection == null)
            {
                Connection = new SQLiteConnection();
                Connection.ConnectionString = connectionString;
                Connection.Open();
            }
            else if (Connection.State == ConnectionState.Closed)
            {
                // A closed connection is replaced with a fresh object built from the current
                // string, so a different string passed now takes effect.
                Connection = new SQLiteConnection(connectionString);
                Connection.Open();
            }
            else if (Connection.State == ConnectionState.Broken)
            {
                // A Broken connection is closed and reopened in place with the connection string
                // it already holds.
                Connection.Close();
                Connection.Open();
            }
            // In any other state, such as Open, the existing connection comes back unchanged.
            return Connection;
        }

        /// <summary>
        /// 执行sql语句，返回影响的行数
        /// </summary>
        /// <param name="safeSql">要被执行的sql语句字符串</param>
        public static int ExecuteCommand(string safeSql)
        {
            int count = 0;
            try
            {
                using (SQLiteCommand cmd = new SQLiteCommand(safeSql, Connection))
                {
                    // Returns the affected row count as reported by SQLite for the statement.
                    count = cmd.ExecuteNonQuery();
                }
            }
            catch (System.Data.SqlClient.SqlException ex)
            {
                throw ex;
            }
            return count;
        }

        /// <summary>
        /// 执行sql语句，返回影响的行数
        /// </summary>
        /// <param name="safeSql">要被执行的sql语句字符串</param>
        /// <param name="values">参数字段数组</param>
        public static int ExecuteCommand(string safeSql, params SQLiteParameter[] values)
        {
            int count = 0;
            try
            {
                using (SQLiteCommand cmd = new SQLiteCommand(safeSql, Connection))
                {
                    // Parameters are matched by name, so each SQLiteParameter name has to appear
                    // in safeSql.
                    cmd.Parameters.AddRange(values);
                    count = cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return count;
        }

        public static int ExecuteCommand(string safeSql, CommandType type, params SQLiteParameter[] values)
        {
            int count = 0;
            try
            {
                using (SQLiteCommand cmd = new SQLiteCommand(safeSql, Connection))
                {
                    // The CommandType is set before the parameters are added and the command runs.
                    cmd.CommandType = type;
                    cmd.Parameters.AddRange(values);

                    count = cmd.ExecuteNonQuery();
                }
            }
            catch (System.Data.SqlClient.SqlException ex)
            {
                throw ex;
            }
            return count;
        }

        public static int ExecuteCommand(string safeSql, CommandType type, int index)
        {
            int count = 0;
            try
            {
                using (SQLiteCommand cmd = new SQLiteCommand(safeSql, Connection))
                {
                    cmd.CommandType = type;

                    // The only parameter bound is named @rid with its value set to index, so the
                    // SQL must reference @rid.
                    SQLiteParameter para = new SQLiteParameter("@rid", SqlDbType.Int);
                    para.Value = index;
                    cmd.Parameters.Add(para);

                    count = cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return count;
        }

        /// <summary>
        /// 返回第一行第一列的对象
        /// </summary>
        /// <param name="safeSql">要执行的sql语句</param>
        public static int GetScalar(string safeSql)
        {
            int result = 0;
            try
            {
                using (SQLiteCommand cmd = new SQLiteCommand(safeSql, Connection))
                {
                    // Convert.ToInt32 turns a null result (no rows) into 0, and narrows a SQLite
                    // integer, for example a COUNT(*) of 5 returned as a long, to 5.
                    result = Convert.ToInt32(cmd.ExecuteScalar());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// 查询结果有数据返回1，否则返回0
        /// </summary>
        /// <param name="safeSql">要执行的sql语句</param>
        public static int IsEmpty(string safeSql)
        {
            int result = 0;
            try
            {
                using (SQLiteCommand cmd = new SQLiteCommand(safeSql, Connection))
                using (SQLiteDataReader dr = cmd.ExecuteReader())
                {
                    // Returns 1 as soon as the query yields at least one row and 0 otherwise; no
                    // row data is read.
                    result = dr.HasRows ? 1 : 0;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// 返回第一行第一列的对象
        /// </summary>
        /// <param name="sql">要执行的sql语句</param>
        /// <param name="values">sql语句中含有的参数字段</param>
        public static int GetScalar(string sql, params SQLiteParameter[] values)
        {
            int result = 0;
            try
            {
                using (SQLiteCommand cmd = new SQLiteCommand(sql, Connection))
                {
                    cmd.Parameters.AddRange(values);
                    // As in the parameterless GetScalar, the first column of the first row is
                    // converted to int, and a missing row gives 0.
                    result = Convert.ToInt32(cmd.ExecuteScalar());
                }
            }
            catch (System.Data.SqlClient.SqlException ex)
            {
                throw ex;
            }
            return result;
        }

        public static int GetScalar(string sql, CommandType type, params SQLiteParameter[] values)
        {
            int result = 0;
            try
            {
                using (SQLiteCommand cmd = new SQLiteCommand(sql, Connection))
                {
                    cmd.CommandType = type;
                    cmd.Parameters.AddRange(values);
                    // Same conversion as the other GetScalar overloads, after the CommandType and
                    // parameters are applied.
                    result = Convert.ToInt32(cmd.ExecuteScalar());
                }
            }
            catch (System.Data.SqlClient.SqlException ex)
            {
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// 返回一个只进的字段指针
        /// </summary>
        /// <param name="safeSql">要执行的sql语句</param>
        public static SQLiteDataReader GetReader(string safeSql)
        {
            SQLiteDataReader rdr;

            try
            {
                using (SQLiteCommand cmd = new SQLiteCommand(safeSql, Connection))
                {
                    // The caller owns the returned reader and must close it; it stays attached to
                    // the shared Connection.
                    rdr = cmd.ExecuteReader();
                }
            }
            catch (System.Data.SqlClient.SqlException ex)
            {
                throw ex;
            }
            return rdr;
        }

        /// <summary>
        /// 返回一个只进的字段指针
        /// </summary>
        /// <param name="sql">要执行的sql语句</param>
        /// <param name="values">sql语句中含有的参数字段</param>
        public static SQLiteDataReader GetReader(string sql, params SQLiteParameter[] values)
        {
            SQLiteDataReader rdr;

            try
            {
                using (SQLiteCommand cmd = new SQLiteCommand(sql, Connection))
                {
                    cmd.Parameters.AddRange(values);
                    // Parameters are bound before ExecuteReader, and the reader is handed back
                    // open.
                    rdr = cmd.ExecuteReader();
                }
            }
            catch (System.Data.SqlClient.SqlException)
            {
                throw;
            }
            return rdr;
        }

        /// <summary>
        /// 返回单一游标
        /// </summary>
        /// <param name="safeSql">要执行的sql语句</param>
        public static SQLiteDataReader GetReader(string safeSql, CommandType cmdType, params SQLiteParameter[] values)
        {
            SQLiteDataReader rdr;
            try
            {
                using (SQLiteCommand cmd = new SQLiteCommand(safeSql, Connection))
                {
                    cmd.CommandType = cmdType;
                    cmd.Parameters.AddRange(values);
                    // The reader comes back open and bound to the shared Connection, and closing
                    // it is the caller's job.
                    rdr = cmd.ExecuteReader();
                }
            }
            catch (System.Data.SqlClient.SqlException ex)
            {
                throw ex;
            }
            return rdr;
        }

        /// <summary>
        /// 返回DataSet数据集中的第一个表
        /// 将结果集填充到 DataSet 中，以供客户端应用程
        /// 序使用。DataSet 是数据的内存中缓存。
        /// </summary>
        /// <param name="safeSql">要执行的sql语句</param>
        public static DataTable GetDataSet(string safeSql)
        {
            DataSet ds = new DataSet();
            using (SQLiteCommand cmd = new SQLiteCommand(safeSql, Connection))
            using (SQLiteDataAdapter apt = new SQLiteDataAdapter(cmd))
            {
                // Fill opens its own result table inside ds; a SELECT with no matching rows still
                // yields a table with its columns but no rows.
                apt.Fill(ds);
            }
            // Only the first result set is returned, and any further tables produced by a
            // multi-statement query are dropped.
            return ds.Tables[0];
        }

        public static DataTable GetDataSet(string sql, params SQLiteParameter[] values)
        {
            DataSet ds = new DataSet();
            using (SQLiteCommand cmd = new SQLiteCommand(sql, Connection))
            using (SQLiteDataAdapter apt = new SQLiteDataAdapter(cmd))
            {
                // Parameters are added after the adapter wraps cmd, and this works because Fill
                // reads them from that same command object.
                cmd.Parameters.AddRange(values);
                apt.Fill(ds);
            }
            return ds.Tables[0];
        }

    }
}
