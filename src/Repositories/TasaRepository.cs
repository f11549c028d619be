/*
 * Lists Tasa rows from PROC_TG_TASA_LISTAR on the GESMUN connection, using three fields of a Tasa
 * argument as the procedure's filter values.
 */
using PlataformaOnline.Interfaces;
using PlataformaOnline.Models;
using System;
using System.Collections.Generic;
using System.Web;
using System.Data.SqlClient;
using System.Data;
using System.Web.UI.WebControls;

namespace PlataformaOnline.Repositories
{
    public class TasaRepository
    {
        protected DatabaseRepository DB = new DatabaseRepository();
        /// <summary>
        /// _tasa must not be null: its properties are read before the query runs, so a null
        /// argument throws NullReferenceException.
        /// </summary>
        public List<Tasa> Listar(Tasa _tasa)
        {
            var _lstTasa = new List<Tasa>();
            string SQL = "PROC_TG_TASA_LISTAR";
            SqlCommand _cmd = DB.GetCommand(SQL, CommandType.StoredProcedure, "GESMUN");
            // Removes any parameters the command already carries, so exactly the three below are
            // sent.
            _cmd.Parameters.Clear();
            DB.AddParameter(_cmd, "@ANOFIS_N_CODIGO", _tasa.ANOFIS_N_CODIGO, SqlDbType.Int, "");
            DB.AddParameter(_cmd, "@TASA_N_CODIGO", _tasa.TASA_N_CODIGO, SqlDbType.Int, "");
            DB.AddParameter(_cmd, "@TASA_T_DESTAS", _tasa.TASA_T_DESTAS, SqlDbType.VarChar, "");

            using (_cmd.Connection)
            using (SqlDataReader _dr = _cmd.ExecuteReader())
            if (_dr.HasRows)
            {
                while (_dr.Read())
                {
                    // Integer columns read with `as int? ?? default` turn NULL, or any value not
                    // boxed as Int32, into 0; TASA_D_VALTAS uses Convert and throws on NULL.
                    // Example: a NULL TASA_F_ACTIVO yields 0.
                    Tasa _tas = new Tasa
                    {
                        TASA_N_CODIGO = _dr["TASA_N_CODIGO"] as int? ?? default(int),
                        ANOFIS_N_CODIGO = _dr["ANOFIS_N_CODIGO"] as int? ?? default(int),
                        PROCES_N_CODIGO = _dr["PROCES_N_CODIGO"] as int? ?? default(int),
                        CLAPRE_N_CODIGO = _dr["CLAPRE_N_CODIGO"] as int? ?? default(int),
                        TASA_T_DESTAS = Convert.ToString(_dr["TASA_T_DESTAS"]),
                        TASA_D_VALTAS = Convert.ToDecimal(_dr["TASA_D_VALTAS"]),
                        TASA_F_ACTIVO = _dr["TASA_F_ACTIVO"] as int? ?? default(int),
                    };
                    _lstTasa.Add(_tas);
                }
            }
            DB.CloseConnection();
            return _lstTasa;
        }

    }
}
