/*
 * Sends a user name and password to PROC_WEB_CONSULTA_USUARIO_CLAVE on the GESMUN connection and
 * returns the resulting reader unread, leaving it to the caller to interpret the rows.
 */
using PlataformaOnline.Interfaces;
using PlataformaOnline.Models;
using System.Web;
using System.Data.SqlClient;
using System.Data;
using System.Web.UI.WebControls;
using System.Web.UI;

namespace PlataformaOnline.Repositories
{
    public class LoginRepository : ILoginRepository
    {
        protected DatabaseRepository DB = new DatabaseRepository();

        //Metodo q devuelve un datareader
        public SqlDataReader IsValid(string _username, string _password)
        {
            string SQL = "PROC_WEB_CONSULTA_USUARIO_CLAVE";

            SqlCommand _cmd = DB.GetCommand(SQL, CommandType.StoredProcedure, "GESMUN");

            DB.AddParameter(_cmd, "@USUARIO", _username, SqlDbType.VarChar, "");
            DB.AddParameter(_cmd, "@CLAVE", _password, SqlDbType.VarChar, "");
            // CloseConnection ties the connection to the reader: disposing the returned reader
            // closes the connection, and a reader that is never disposed keeps its connection
            // open.
            SqlDataReader _dr = _cmd.ExecuteReader(CommandBehavior.CloseConnection);
            return _dr;
        }

    }
}
