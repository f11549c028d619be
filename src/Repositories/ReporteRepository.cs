/*
 * Lists ReciboCaja rows for one CodigoContribuyente by running
 * PROC_CONSULTAR_RECIBO_CAJA_CONTRIBUYENTE_WEB on the GESMUN connection and mapping each returned
 * row into an object.
 */
using PlataformaOnline.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace PlataformaOnline.Repositories
{
    public class ReporteRepository
    {
        protected DatabaseRepository DB = new DatabaseRepository();

        public List<ReciboCaja> ListarReciboCaja(int CodigoContribuyente)
        {
            var _reporte = new List<ReciboCaja>();
            string SQL = "PROC_CONSULTAR_RECIBO_CAJA_CONTRIBUYENTE_WEB";

            SqlCommand _cmd = DB.GetCommand(SQL, CommandType.StoredProcedure, "GESMUN");
            // The int argument travels as @CONTRI_N_CONSIS, while the returned CONTRI_N_CONSIS
            // column is read back as a string.
            DB.AddParameter(_cmd, "@CONTRI_N_CONSIS", CodigoContribuyente, SqlDbType.Int, "");

            using (_cmd.Connection)
            using (SqlDataReader _dr = _cmd.ExecuteReader())
            if (_dr.HasRows)
            {
                while (_dr.Read())
                {
                    // ESTUPA goes through Convert.ToBoolean, which accepts a bit or a number
                    // (nonzero is true) but throws on NULL, as the Int32 and decimal conversions
                    // also do; NULL text columns become empty strings. Example: a NULL
                    // PAGO_D_MONTOT aborts the read, while a NULL CONCEPTO gives "".
                    ReciboCaja _rep = new ReciboCaja
                    {
                        PAGO_N_CODIGO = Convert.ToInt32(_dr["PAGO_N_CODIGO"]),
                        PAGO_N_NUMOPE = Convert.ToInt32(_dr["PAGO_N_NUMOPE"]),
                        PAGO_N_NUMCOM = Convert.ToInt32(_dr["PAGO_N_NUMCOM"]),
                        CONTRI_N_CONSIS = Convert.ToString(_dr["CONTRI_N_CONSIS"]),
                        CONTRIBUYENTE = Convert.ToString(_dr["CONTRIBUYENTE"]),
                        PAGO_T_FECPAG = Convert.ToString(_dr["PAGO_T_FECPAG"]),
                        PAGO_T_HORPAG = Convert.ToString(_dr["PAGO_T_HORPAG"]),
                        ESTADO = Convert.ToString(_dr["ESTADO"]),
                        PAGO_D_MONTOT = Convert.ToDecimal(_dr["PAGO_D_MONTOT"]),
                        ESTUPA = Convert.ToBoolean(_dr["ESTUPA"]),
                        USUARI_T_CODUSU = Convert.ToString(_dr["USUARI_T_CODUSU"]),
                        CAJA_T_DESCAJ= Convert.ToString(_dr["CAJA_T_DESCAJ"]),
                        CONCEPTO= Convert.ToString(_dr["CONCEPTO"]),
                        PAGTIP_T_DESTIP=Convert.ToString(_dr["PAGTIP_T_DESTIP"])
                    };
                    _reporte.Add(_rep);
                }
            }
            // With no rows the loop is skipped and an empty list is returned, never null.
            DB.CloseConnection();
            return _reporte;
        }
    }
}
