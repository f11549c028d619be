/*
 * Opens SQL Server connections by configured name, builds commands on them, binds parameters and
 * hashes strings. GetConnection keeps the newest connection in the conn field, and CloseConnection
 * and EndConnection act on that stored connection, so each instance tracks one connection at a
 * time.
 */
using PlataformaOnline.Interfaces;
using System;
using System.Data;
using System.Data.Odbc;
using System.Data.SqlClient;
using System.Text;
using System.Web;
using System.Web.Configuration;
using System.Web.Mvc;
using System.Security.Cryptography;

namespace PlataformaOnline.Repositories
{
    public class DatabaseRepository : IDatabaseRepository
    {
        protected SqlConnection conn;

        /// <summary>
        /// A SqlException from Open disposes the new connection and rethrows it. An unknown name
        /// fails earlier with NullReferenceException from ToString, which is not caught here.
        /// </summary>
        public SqlConnection GetConnection(string DB)
        {
            try
            {
                var connectionString = WebConfigurationManager.ConnectionStrings[DB].ToString();
                conn = new SqlConnection(connectionString);
                conn.Open();
            }
            catch (SqlException)
            {
                if (conn != null)
                {
                    conn.Dispose();
                }
                throw;
            }

            return conn;
        }

        /// <summary>
        /// Clears the field only when the connection was still open. A connection already closed
        /// elsewhere stays referenced.
        /// </summary>
        public void CloseConnection()
        {
            if (conn != null && conn.State == ConnectionState.Open)
            {
                conn.Close();
                conn = null;
            }
        }

        /// <summary>
        /// Disposes the connection but leaves the field set.
        /// </summary>
        public void EndConnection()
        {
            if (conn != null && conn.State == ConnectionState.Open)
            {
                conn.Dispose();
            }
        }

        public SqlCommand GetCommand(string commandText, CommandType commandType, string DB)
        {
            SqlConnection conn = GetConnection(DB);
            SqlCommand command = conn.CreateCommand();

            // The command timeout copies the connection's Connect Timeout, for example 15 seconds
            // when the connection string sets none.
            command.CommandTimeout = conn.ConnectionTimeout;
            command.CommandType = commandType;
            command.CommandText = commandText;

            return command;

        }

        public void AddParameter(SqlCommand command, string parameterName, object parameterValue, System.Data.SqlDbType parameterSqlType, string TypeName = "")
        {
            if (!parameterName.StartsWith("@"))
            {
                parameterName = "@" + parameterName;
            }
            command.Parameters.Add(parameterName, parameterSqlType);
            command.Parameters[parameterName].Value = parameterValue;

            if (!string.IsNullOrWhiteSpace(TypeName))
                command.Parameters[parameterName].TypeName = TypeName;
        }

        /// <summary>
        /// Encodes the text as UTF-16 bytes, MD5-hashes them and returns the 16-byte digest as a
        /// 24-character Base64 string. A null input throws in GetBytes.
        /// </summary>
        public String Encripta(string strSource)
        {
            UnicodeEncoding UEncode = new UnicodeEncoding();
            Byte[] value = UEncode.GetBytes(strSource);

            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            Byte[] hash = md5.ComputeHash(value);

            return Convert.ToBase64String(hash);
        }

    }
}
