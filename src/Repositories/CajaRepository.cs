/*
 * Wraps stored procedures on the "GESMUN" connection: it submits a payment together with a table
 * of detail rows, lists open/close records for a cashier user and day, runs a validation
 * procedure, runs two checks that return a scalar, and loads a payment report. Most methods follow
 * the same sequence: get a command from DatabaseRepository.GetCommand, add values through
 * AddParameter, execute inside using(cmd.Connection) so the connection is disposed, then call
 * DB.CloseConnection. ValidacionContribuyenteCoactivo works differently. It builds its own
 * connection from the configuration string and reuses the class-level cmd field, so that field
 * carries state between calls on the same instance.
 */
using PlataformaOnline.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI.WebControls;

namespace PlataformaOnline.Repositories
{
    public class CajaRepository 
    {
        /// <summary>
        /// Only ValidacionContribuyenteCoactivo uses this field; every other method declares a
        /// local cmd from GetCommand that hides it.
        /// </summary>
        SqlCommand  cmd = new SqlCommand();
        protected SqlConnection conn;
        /// <summary>
        /// Supplies commands bound to a named connection, plus the AddParameter helper; each
        /// repository instance creates its own.
        /// </summary>
        protected DatabaseRepository DB = new DatabaseRepository();

        /// <summary>
        /// Sends the payment header and the detail rows to PROC_TRAN_REALIZAR_PAGO_WEB in a single
        /// call. It returns the first column of the first row the procedure produces, converted to
        /// int.
        /// </summary>
        public int Pagar(Entidad.PagoCaja _pago, DataTable _detalle)
        {
            string query = "PROC_TRAN_REALIZAR_PAGO_WEB";

            SqlCommand cmd = DB.GetCommand(query, CommandType.StoredProcedure, "GESMUN");
            // Allows the procedure up to 300 seconds instead of the 30-second SqlCommand default.
            cmd.CommandTimeout = 300;
            // Empties the collection so that exactly the parameters added below are sent, whatever
            // GetCommand attached.
            cmd.Parameters.Clear();

            DB.AddParameter(cmd, "@ACCION", _pago.ACCION, SqlDbType.Int, "");
            DB.AddParameter(cmd, "@CONTRI_N_CONSIS", _pago.CONTRI_N_CONSIS, SqlDbType.Int, "");
            DB.AddParameter(cmd, "@CAJUSU_N_CODIGO", _pago.CAJUSU_N_CODIGO, SqlDbType.Int, ""); 
            DB.AddParameter(cmd, "@CAAPCI_N_CODIGO", _pago.CAAPCI_N_CODIGO, SqlDbType.Int, "");
            DB.AddParameter(cmd, "@PAGTIP_N_CODIGO", _pago.PAGTIP_N_CODIGO, SqlDbType.Int, "");
            DB.AddParameter(cmd, "@ENTBAN_N_CODIGO", _pago.ENTBAN_N_CODIGO, SqlDbType.Int, "");
            DB.AddParameter(cmd, "@PAGTAR_N_CODIGO", _pago.PAGTAR_N_CODIGO, SqlDbType.Int, "");
            DB.AddParameter(cmd, "@PAGO_T_ESTADO", _pago.PAGO_T_ESTADO, SqlDbType.VarChar, "");
            DB.AddParameter(cmd, "@PAGO_T_NUMDOC", _pago.PAGO_T_NUMDOC, SqlDbType.VarChar, "");
            DB.AddParameter(cmd, "@PAGO_D_MONTOT", _pago.PAGO_D_MONTOT, SqlDbType.Decimal, "");

            DB.AddParameter(cmd, "@EMPAGE_N_CODIGO", _pago.EMPAGE_N_CODIGO, SqlDbType.Int, "");
            DB.AddParameter(cmd, "@PAGO_T_HOSTNA", _pago.PAGO_T_HOSTNA, SqlDbType.VarChar, "");
            DB.AddParameter(cmd, "@PAGO_T_IPHOST", _pago.PAGO_T_IPHOST, SqlDbType.VarChar, "");
            DB.AddParameter(cmd, "@PAGO_T_MACHOS", _pago.PAGO_T_MACHOS, SqlDbType.VarChar, "");
            DB.AddParameter(cmd, "@PAGO_T_OBSERV", _pago.PAGO_T_OBSERV, SqlDbType.VarChar, "");

            // Sent as a table-valued parameter, so the columns of _detalle must match, in order,
            // the table type the procedure declares for @CUENTA_DETALLE.
            DB.AddParameter(cmd, "@CUENTA_DETALLE", _detalle, SqlDbType.Structured, "");
            DB.AddParameter(cmd, "@FECHA_PROYECCION", _pago.FECHA_PROYECCION, SqlDbType.VarChar, "");
            int count;
            using (cmd.Connection)
            {
                // ExecuteScalar returns null when the procedure yields no rows, and
                // Convert.ToInt32 turns that into 0; a DBNull value in the cell throws instead.
                count = Convert.ToInt32(cmd.ExecuteScalar());
            }
            // The using statement has closed the connection even if ExecuteScalar threw.
            DB.CloseConnection();


            return count;
        }

        public List<Caja> ConsultarCodigoApertura(int Usuario, DateTime Fecha)
        {
            List<Caja> listaPago = new List<Caja>();
            string query = "PROC_TG_CAJA_APERTURA_CIERRE_LISTAR_X_CAJAUSUARIO";

            SqlCommand cmd = DB.GetCommand(query, CommandType.StoredProcedure, "GESMUN");
            DB.AddParameter(cmd, "@CAJUSU_N_CODIGO", Usuario, SqlDbType.Int, "");
            DB.AddParameter(cmd, "@DESDE", Fecha, SqlDbType.Date, "");
            DB.AddParameter(cmd, "@HASTA", Fecha, SqlDbType.Date, "");


            // When the block ends, the reader is disposed first and then the connection.
            using (cmd.Connection)
            using (SqlDataReader dr = cmd.ExecuteReader())
            if (dr.HasRows)
            {
                while (dr.Read())
                {
                    // Creates one Caja per row. Convert.ToInt32 throws on a NULL code column,
                    // while Convert.ToString turns NULL into an empty string.
                    Caja ml = new Caja
                    {
                        CAAPCI_N_CODIGO = Convert.ToInt32(dr["CAAPCI_N_CODIGO"]),
                        CAJUSU_N_CODIGO = Convert.ToInt32(dr["CAJUSU_N_CODIGO"]),
                        CAAPCI_F_ACTIVO = Convert.ToString(dr["CAAPCI_F_ACTIVO"]),
                        CAAPCI_T_FECAPE = Convert.ToString(dr["CAAPCI_T_FECAPE"])
                    };

                    listaPago.Add(ml);
                }
            }
            DB.CloseConnection();

            return listaPago;
        }


        /// <summary>
        /// Runs PROC_VALIDAR_CONTRIBUYENTE_COACTIVO for the given code without going through
        /// DatabaseRepository, and returns the first result table.
        /// </summary>
        public DataTable ValidacionContribuyenteCoactivo(int cod_per)
        {
            string strConexion = System.Configuration.ConfigurationManager.ConnectionStrings["GESMUN"].ConnectionString;
            SqlConnection conexion = new SqlConnection(strConexion);
            
            cmd.Connection = conexion;
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "PROC_VALIDAR_CONTRIBUYENTE_COACTIVO";
            // The shared command's parameter list is not cleared here, so each call on the same
            // instance adds @CONTRI_N_CONSIS to it again; the method expects to run once per
            // repository instance.
            cmd.Parameters.Add(new SqlParameter("@CONTRI_N_CONSIS", SqlDbType.Int));
            cmd.Parameters["@CONTRI_N_CONSIS"].Value = cod_per;

            DataSet ds = new DataSet();

            SqlDataAdapter da = new SqlDataAdapter(cmd);
            // The connection starts closed, so Fill opens it and closes it again by itself, with
            // no explicit Open needed.
            da.Fill(ds);

            // Throws if the procedure returns no result set, because the DataSet then has no table
            // at index 0.
            return ds.Tables[0];
        }

        public int CumpleRequisitoProntoPago(int Usuario)
        {
            string query = "PROC_EXEC_VALIDAR_PAGO_BENEFICIO";

            SqlCommand cmd = DB.GetCommand(query, CommandType.StoredProcedure, "GESMUN");
            cmd.CommandTimeout = 300;
            cmd.Parameters.Clear();

            DB.AddParameter(cmd, "@CONTRI_N_CONSIS", Usuario, SqlDbType.Int, "");
            // The year comes from the server's local clock at call time, not from any argument.
            DB.AddParameter(cmd, "@ANOFIS_N_CODIGO", DateTime.Now.Year, SqlDbType.Int, "");
            int count;
            using (cmd.Connection)
            {
                count = Convert.ToInt32(cmd.ExecuteScalar());
            }
            DB.CloseConnection();


            return count;
        }

        /// <summary>
        /// Follows the same steps as CumpleRequisitoProntoPago but sends no year. Returns
        /// PROC_CONTRI_PAGO_ANUAL_SEMESTRAL's scalar as an int, or 0 when there are no rows.
        /// </summary>
        public int CumplePago_unico_ProntoPago(int Usuario)
        {
            string query = "PROC_CONTRI_PAGO_ANUAL_SEMESTRAL";

            SqlCommand cmd = DB.GetCommand(query, CommandType.StoredProcedure, "GESMUN");
            cmd.CommandTimeout = 300;
            cmd.Parameters.Clear();

            DB.AddParameter(cmd, "@CONTRI_N_CONSIS", Usuario, SqlDbType.Int, "");
            int count;
            using (cmd.Connection)
            {
                count = Convert.ToInt32(cmd.ExecuteScalar());
            }
            DB.CloseConnection();


            return count;
        }

        /// <summary>
        /// Turns every row PROC_RPT_PAGO_CAJA returns for one payment code into a CuentaPagada,
        /// keeping the reader's order.
        /// </summary>
        public List<CuentaPagada> ReporteCaja(int CodigoPago)
        {
            List<CuentaPagada> listaPago = new List<CuentaPagada>();
            string query = "PROC_RPT_PAGO_CAJA";

            SqlCommand cmd = DB.GetCommand(query, CommandType.StoredProcedure, "GESMUN");
            DB.AddParameter(cmd, "@PAGO_N_CODIGO", CodigoPago, SqlDbType.Int, "");

            using (cmd.Connection)
            using (SqlDataReader dr = cmd.ExecuteReader())
            if (dr.HasRows)
            {
                while (dr.Read())
                {
                    // Every named column must exist in the result, or the reader indexer throws.
                    // Int and decimal columns throw on NULL, so the procedure must supply a value
                    // for each of them. Text columns turn NULL into an empty string.
                    CuentaPagada ml = new CuentaPagada
                    {
                        CONTRI_N_CONSIS = Convert.ToInt32(dr["CONTRI_N_CONSIS"]),
                        CONTRI_T_NOMCOM = Convert.ToString(dr["CONTRI_T_NOMCOM"]),
                        DIRECC_T_DIRCON = Convert.ToString(dr["DIRECC_T_DIRCON"]),
                        PREDIO_N_CODIGO = Convert.ToInt32(dr["PREDIO_N_CODIGO"]),
                        DIRECC_T_DIRPRE = Convert.ToString(dr["DIRECC_T_DIRPRE"]),
                        TRIMUN_T_NOMTRI = Convert.ToString(dr["TRIMUN_T_NOMTRI"]),
                        ANOFIS_N_CODIGO = Convert.ToInt32(dr["ANOFIS_N_CODIGO"]),
                        CUENTA_T_PERIOD = Convert.ToString(dr["CUENTA_T_PERIOD"]),
                        PAGO_T_NUMCOM = Convert.ToString(dr["PAGO_T_NUMCOM"]),
                        CUEDET_D_INSOLU = Convert.ToDecimal(dr["CUEDET_D_INSOLU"]),
                        CUEDET_D_EMISIO = Convert.ToDecimal(dr["CUEDET_D_EMISIO"]),
                        CUEDET_D_REAJUS = Convert.ToDecimal(dr["CUEDET_D_REAJUS"]),
                        CUEDET_D_INTACU = Convert.ToDecimal(dr["CUEDET_D_INTACU"]),
                        CUEDET_D_INTERE = Convert.ToDecimal(dr["CUEDET_D_INTERE"]),
                        CUEDET_D_OTROS = Convert.ToDecimal(dr["CUEDET_D_OTROS"]),
                        CUEDET_D_DESCUE = Convert.ToDecimal(dr["CUEDET_D_DESCUE"]),
                        CUEDET_D_TOTAL = Convert.ToDecimal(dr["CUEDET_D_TOTAL"]),
                        USUARI_N_CODIGO = Convert.ToInt32(dr["USUARI_N_CODIGO"]),
                        USUARI_T_CODUSU = Convert.ToString(dr["USUARI_T_CODUSU"]),
                        CUEDET_T_FECPAG = Convert.ToString(dr["CUEDET_T_FECPAG"]),
                        CUEDET_T_HORPAG = Convert.ToString(dr["CUEDET_T_HORPAG"]),
                        PREHIS_N_CODIGO = Convert.ToInt32(dr["PREHIS_N_CODIGO"]),
                        TRIMUN_T_NOMGRU = Convert.ToString(dr["TRIMUN_T_NOMGRU"]),
                        TRIMUN_T_ABRGRU = Convert.ToString(dr["TRIMUN_T_ABRGRU"]),
                        PAGO_N_NUMOPE = Convert.ToInt32(dr["PAGO_N_NUMOPE"]),
                        TASA_T_DESTAS = Convert.ToString(dr["TASA_T_DESTAS"]),
                        ccodser = Convert.ToInt32(dr["ccodser"]),
                        CUEDET_D_PREUNI = Convert.ToDecimal(dr["CUEDET_D_PREUNI"]),
                        CUEDET_N_CANTSA = Convert.ToInt32(dr["CUEDET_N_CANTSA"]),
                        PAGO_T_OBSERV = Convert.ToString(dr["PAGO_T_OBSERV"]),
                        PAGO_T_FECPAG = Convert.ToString(dr["PAGO_T_FECPAG"]),
                        PAGO_T_HORPAG = Convert.ToString(dr["PAGO_T_HORPAG"]),
                        PAGO_T_NUMDOC = Convert.ToString(dr["PAGO_T_NUMDOC"]),
                    };

                    listaPago.Add(ml);
                }
            }
            DB.CloseConnection();

            return listaPago;
        }

    }

}
