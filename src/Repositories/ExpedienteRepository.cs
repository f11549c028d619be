/*
 * Looks up records by number, year and document type through the USP_SEL_HOJA_RUTA_API procedure
 * on the GESADM connection and maps each returned row into an Expediente. Two procedure parameters
 * are fixed. A few columns fall back to default values when NULL, while the rest must be present
 * and non-null.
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
    public class ExpedienteRepository : IExpedienteRepository
    {
        protected DatabaseRepository DB = new DatabaseRepository();

        //Expediente Consulta General
        public List<Expediente> ConsultarExpediente(string NroExpediente, string AnioExpediente, int TipoDoc)
        {
            List<Expediente> _expediente = new List<Expediente>();
            string SQL = "USP_SEL_HOJA_RUTA_API";
            SqlCommand _cmd = DB.GetCommand(SQL, CommandType.StoredProcedure, "GESADM");
            DB.AddParameter(_cmd, "@EXPEDIENTE", NroExpediente, SqlDbType.VarChar, "");
            DB.AddParameter(_cmd, "@Anio", AnioExpediente, SqlDbType.Int, "");
            // @Tipo and @TABLA are constants: every call sends "E" and 1, so only the three method
            // arguments change the result.
            DB.AddParameter(_cmd, "@Tipo", "E", SqlDbType.VarChar, "");
            DB.AddParameter(_cmd, "@TipoDoc", TipoDoc, SqlDbType.VarChar, "");
            DB.AddParameter(_cmd, "@TABLA", 1, SqlDbType.Int, "");

            using (_cmd.Connection)
            using (SqlDataReader _dr = _cmd.ExecuteReader())
            if (_dr.HasRows)
            {
                while (_dr.Read())
                {
                    // The `as T? ?? default` columns never throw: a NULL, or a value boxed as any
                    // other type, becomes 0 or DateTime.MinValue. Example: a NULL FEC_DERIVACION
                    // gives 01/01/0001, and an AVANCES value returned as smallint would also give
                    // 0, because a boxed Int16 is not an int?. ID_DOCUMENTO and ID_CORRELATIVO use
                    // Convert and throw on NULL. The lookup by "tipo_documento" still finds an
                    // upper-case column, since the reader falls back to a case-insensitive name
                    // match.
                    Expediente _exp = new Expediente
                    {
                        ID_DOCUMENTO = Convert.ToInt32(_dr["ID_DOCUMENTO"]),
                        ID_CORRELATIVO = Convert.ToInt32(_dr["ID_CORRELATIVO"]),
                        TIPO_DOCUMENTO = Convert.ToString(_dr["tipo_documento"]),
                        ID_NRO_DOCUMENTO = Convert.ToString(_dr["ID_NRO_DOCUMENTO"]),
                        REMITENTE = Convert.ToString(_dr["REMITENTE"]),
                        FEC_RECEPCION = _dr["FEC_RECEPCION"] as DateTime? ?? default(DateTime),
                        ASUNTO = Convert.ToString(_dr["ASUNTO"]),
                        EXPEDIENTE = Convert.ToString(_dr["EXPEDIENTE"]),
                        ID_DESDE = _dr["ID_DESDE"] as int? ?? default(int),
                        DESDE = Convert.ToString(_dr["DESDE"]),
                        ID_HACIA = Convert.ToString(_dr["ID_HACIA"]),
                        HACIA = Convert.ToString(_dr["HACIA"]),
                        TIPO = Convert.ToString(_dr["TIPO"]),
                        ID_ESTADO = Convert.ToString(_dr["ID_ESTADO"]),
                        ESTADO = Convert.ToString(_dr["ESTADO"]),
                        FEC_DERIVACION = _dr["FEC_DERIVACION"] as DateTime? ?? default(DateTime),
                        FEC_RECIBIDO = _dr["FEC_RECIBIDO"] as DateTime? ?? default(DateTime),
                        AVANCES = _dr["AVANCES"] as int? ?? default(int)
                    };
                    _expediente.Add(_exp);
                }
            }
            // Runs only when every row maps without throwing; the using statements close the
            // connection either way.
            DB.CloseConnection();
            return _expediente;
        }
    }
}
