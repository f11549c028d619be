/*
 * Declares the SQL Server plumbing the repositories share: connections and commands picked by a
 * database name, typed parameters with an optional type name, and Encripta.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace PlataformaOnline.Interfaces
{
    public interface IDatabaseRepository
    {
        SqlConnection GetConnection(string DB);
        void CloseConnection();
        void EndConnection();
        SqlCommand GetCommand(string commandText, CommandType commandType, string DB);
        void AddParameter(SqlCommand command, string parameterName, object parameterValue, SqlDbType parameterSqlType, string TypeName = "");
        String Encripta(string strSource);
    }
}
