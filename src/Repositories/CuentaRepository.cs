/*
 * Reads one taxpayer's account rows from the GESMUN database through stored procedures and turns
 * each result row into a Cuenta object. The three list methods follow the same path.
 * DatabaseRepository.GetCommand opens a connection and builds the command, AddParameter binds the
 * arguments, and a data reader walks the rows. DB.CloseConnection then runs after the reader and
 * connection have been disposed. The methods differ in procedure, parameters and which columns
 * they copy, so each needs its procedure to return every column it reads.
 * ValidacionContribuyenteCoactivo instead reads the connection string itself and fills a DataTable
 * through the class-level SqlCommand.
 */
using Newtonsoft.Json.Linq;
using PlataformaOnline.Interfaces;
using PlataformaOnline.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Mvc;

namespace PlataformaOnline.Repositories
{
    /// <summary>
    /// The three list methods build a new list on each call and return it empty when the procedure
    /// yields no rows.
    /// </summary>
    public class CuentaRepository : ICuentaRepository
    {
        protected SqlConnection conn;
        /// <summary>
        /// Each repository instance owns one DatabaseRepository. GetCommand opens connections
        /// through it, and that instance's stored connection is the one DB.CloseConnection acts on
        /// after each query.
        /// </summary>
        protected DatabaseRepository DB = new DatabaseRepository();
        /// <summary>
        /// Used only by ValidacionContribuyenteCoactivo, which sets its connection, type, text and
        /// parameter on each call. It lives as long as this repository instance.
        /// </summary>
        SqlCommand cmd = new SqlCommand();

        /// <summary>
        /// Returns every row PROC_TG_CUENTA_LISTAR_X_CONTRIBUYENTE yields for the six arguments,
        /// copying the account, property, date, amount, state and AMNIST_ columns into one Cuenta
        /// per row.
        /// </summary>
        public List<Cuenta> ObtenerCuenta(int cod_per,
            string fec_pro,
            int est_cta,
            int ano_ini,
            int ano_fin,
            string cod_tri)
        {
            List<Cuenta> Cuentas = new List<Cuenta>();
            string Proceso = "PROC_TG_CUENTA_LISTAR_X_CONTRIBUYENTE";
            // GetCommand has already opened the connection at this point, so an unknown connection
            // name or an unreachable server throws here, before any parameter is bound.
            SqlCommand command = DB.GetCommand(Proceso, CommandType.StoredProcedure, "GESMUN");

            DB.AddParameter(command, "@CONTRI_N_CONSIS", cod_per, SqlDbType.Int);
            // fec_pro and cod_tri are sent as VarChar text exactly as given. Nothing here parses
            // or checks their format.
            DB.AddParameter(command, "@CUENTA_T_FECCON", fec_pro, SqlDbType.VarChar);
            DB.AddParameter(command, "@CUEEST_N_CODIGO", est_cta, SqlDbType.Int);
            DB.AddParameter(command, "@ANOFIS_N_INICIA", ano_ini, SqlDbType.Int);
            DB.AddParameter(command, "@ANOFIS_N_FINAL", ano_fin, SqlDbType.Int);
            DB.AddParameter(command, "@TRIMUN_N_CODIGO", cod_tri, SqlDbType.VarChar);


            // Leaving this using disposes the connection GetCommand opened, even when
            // ExecuteReader or a conversion inside the loop throws. The reader is disposed first
            // because it is the inner using.
            using (command.Connection)
            using (SqlDataReader sqlReader = command.ExecuteReader())
            if (sqlReader.HasRows)
            {
                // Columns are read by name, so their order in the result set does not matter. A
                // name missing from the result set throws IndexOutOfRangeException.
                while (sqlReader.Read())
                {
                    Cuenta cuenta = new Cuenta();

                    // Plain Convert.ToInt32 throws InvalidCastException on a SQL NULL (DBNull).
                    // Every unguarded integer column in this loop must therefore never be NULL in
                    // the procedure's output.
                    cuenta.CUENTA_N_CODIGO = Convert.ToInt32(sqlReader["CUENTA_N_CODIGO"]);
                    cuenta.CONTRI_N_CONSIS = Convert.ToInt32(sqlReader["CONTRI_N_CONSIS"]);
                    // Convert.ToString turns a NULL column into an empty string, not null, so
                    // these string properties never hold null for NULL data.
                    cuenta.CONTRI_T_NOMCOM = Convert.ToString(sqlReader["CONTRI_T_NOMCOM"]);
                    cuenta.DIRECC_T_DESDIR = Convert.ToString(sqlReader["DIRECC_T_DESDIR"]);
                    cuenta.CUEORI_N_CODIGO = Convert.ToInt32(sqlReader["CUEORI_N_CODIGO"]);
                    cuenta.CUEORI_T_DESORI = Convert.ToString(sqlReader["CUEORI_T_DESORI"]);
                    cuenta.CUEORI_T_DESGEN = Convert.ToString(sqlReader["CUEORI_T_DESGEN"]);

                    cuenta.DETALLE = Convert.ToString(sqlReader["DETALLE"]);
                    cuenta.CUEORI_T_DESESP = Convert.ToString(sqlReader["CUEORI_T_DESESP"]);
                    cuenta.CUEORI_T_TITULO = Convert.ToString(sqlReader["CUEORI_T_TITULO"]);
                    cuenta.CUEORI_T_TIPORI = Convert.ToString(sqlReader["CUEORI_T_TIPORI"]);
                    // NULL in this column, PREDIO_N_CODIGO and PREDIO_N_RECIBO becomes -1 instead
                    // of throwing. For example, a row with NULL PREDIO_N_CODIGO yields a Cuenta
                    // whose PREDIO_N_CODIGO is -1.
                    cuenta.PREHIS_N_CODIGO = sqlReader.IsDBNull(sqlReader.GetOrdinal("PREHIS_N_CODIGO")) ? -1 : Convert.ToInt32(sqlReader["PREHIS_N_CODIGO"]);
                    cuenta.PREDIO_N_CODIGO = sqlReader.IsDBNull(sqlReader.GetOrdinal("PREDIO_N_CODIGO")) ? -1 : Convert.ToInt32(sqlReader["PREDIO_N_CODIGO"]);
                    cuenta.PREPAR_T_DESPAR = Convert.ToString(sqlReader["PREPAR_T_DESPAR"]);
                    cuenta.PREDIO_N_RECIBO = sqlReader.IsDBNull(sqlReader.GetOrdinal("PREDIO_N_RECIBO")) ? -1 : Convert.ToInt32(sqlReader["PREDIO_N_RECIBO"]);
                    cuenta.DIRPRE = Convert.ToString(sqlReader["DIRPRE"]);
                    // ANOFIS_N_CODIGO and TRIMUN_N_CODIGO have no NULL check and throw on NULL.
                    cuenta.ANOFIS_N_CODIGO = Convert.ToInt32(sqlReader["ANOFIS_N_CODIGO"]);
                    cuenta.CUENTA_T_PERIOD = Convert.ToString(sqlReader["CUENTA_T_PERIOD"]);
                    cuenta.TRIMUN_N_CODIGO = Convert.ToInt32(sqlReader["TRIMUN_N_CODIGO"]);
                    cuenta.TRIMUN_T_NOMTRI = Convert.ToString(sqlReader["TRIMUN_T_NOMTRI"]);
                    cuenta.TRIMUN_T_ABRTRI = Convert.ToString(sqlReader["TRIMUN_T_ABRTRI"]);

                    cuenta.TRIMUN_T_ABRGRU = Convert.ToString(sqlReader["TRIMUN_T_ABRGRU"]);
                    cuenta.TRIMUN_T_NOMGRU = Convert.ToString(sqlReader["TRIMUN_T_NOMGRU"]);

                    // These values stay strings as Convert.ToString renders them. A datetime
                    // column would therefore be formatted with the current thread culture.
                    cuenta.CUENTA_T_FECEMI = Convert.ToString(sqlReader["CUENTA_T_FECEMI"]);
                    cuenta.CUENTA_T_FECVEN = Convert.ToString(sqlReader["CUENTA_T_FECVEN"]);
                    cuenta.CUENTA_T_FECPAG = Convert.ToString(sqlReader["CUENTA_T_FECPAG"]);
                    cuenta.CUENTA_T_FECACT = Convert.ToString(sqlReader["CUENTA_T_FECACT"]);
                    cuenta.PERIODO = Convert.ToString(sqlReader["PERIODO"]);
                    // Each of these decimal columns maps NULL to 0.00m, so a NULL amount adds
                    // nothing to a sum. For example, INSOLU 150.50 with a NULL INTERE gives 150.50
                    // + 0.00 = 150.50.
                    cuenta.CUENTA_D_INSNET = sqlReader.IsDBNull(sqlReader.GetOrdinal("CUENTA_D_INSNET")) ? 0.00m : Convert.ToDecimal(sqlReader["CUENTA_D_INSNET"]);
                    cuenta.CUENTA_D_EMINET = sqlReader.IsDBNull(sqlReader.GetOrdinal("CUENTA_D_EMINET")) ? 0.00m : Convert.ToDecimal(sqlReader["CUENTA_D_EMINET"]);

                    cuenta.CUENTA_D_INSOLU = sqlReader.IsDBNull(sqlReader.GetOrdinal("CUENTA_D_INSOLU")) ? 0.00m : Convert.ToDecimal(sqlReader["CUENTA_D_INSOLU"]);
                    cuenta.CUENTA_D_EMISIO = sqlReader.IsDBNull(sqlReader.GetOrdinal("CUENTA_D_EMISIO")) ? 0.00m : Convert.ToDecimal(sqlReader["CUENTA_D_EMISIO"]);
                    cuenta.CUENTA_D_REAJUS = sqlReader.IsDBNull(sqlReader.GetOrdinal("CUENTA_D_REAJUS")) ? 0.00m : Convert.ToDecimal(sqlReader["CUENTA_D_REAJUS"]);
                    cuenta.CUENTA_D_ACUMUL = sqlReader.IsDBNull(sqlReader.GetOrdinal("CUENTA_D_ACUMUL")) ? 0.00m : Convert.ToDecimal(sqlReader["CUENTA_D_ACUMUL"]);
                    cuenta.CUENTA_D_INTERE = sqlReader.IsDBNull(sqlReader.GetOrdinal("CUENTA_D_INTERE")) ? 0.00m : Convert.ToDecimal(sqlReader["CUENTA_D_INTERE"]);
                    cuenta.CUENTA_D_OTROS = sqlReader.IsDBNull(sqlReader.GetOrdinal("CUENTA_D_OTROS")) ? 0.00m : Convert.ToDecimal(sqlReader["CUENTA_D_OTROS"]);
                    cuenta.CUENTA_D_DESCUE = sqlReader.IsDBNull(sqlReader.GetOrdinal("CUENTA_D_DESCUE")) ? 0.00m : Convert.ToDecimal(sqlReader["CUENTA_D_DESCUE"]);
                    cuenta.CUENTA_D_TOTAL = sqlReader.IsDBNull(sqlReader.GetOrdinal("CUENTA_D_TOTAL")) ? 0.00m : Convert.ToDecimal(sqlReader["CUENTA_D_TOTAL"]);
                    cuenta.CUEDET_D_INSOLU = sqlReader.IsDBNull(sqlReader.GetOrdinal("CUEDET_D_INSOLU")) ? 0.00m : Convert.ToDecimal(sqlReader["CUEDET_D_INSOLU"]);
                    cuenta.CUEDET_D_EMISIO = sqlReader.IsDBNull(sqlReader.GetOrdinal("CUEDET_D_EMISIO")) ? 0.00m : Convert.ToDecimal(sqlReader["CUEDET_D_EMISIO"]);
                    cuenta.CUEDET_D_REAJUS = sqlReader.IsDBNull(sqlReader.GetOrdinal("CUEDET_D_REAJUS")) ? 0.00m : Convert.ToDecimal(sqlReader["CUEDET_D_REAJUS"]);
                    cuenta.CUEDET_D_INTACU = sqlReader.IsDBNull(sqlReader.GetOrdinal("CUEDET_D_INTACU")) ? 0.00m : Convert.ToDecimal(sqlReader["CUEDET_D_INTACU"]);
                    cuenta.CUEDET_D_INTERE = sqlReader.IsDBNull(sqlReader.GetOrdinal("CUEDET_D_INTERE")) ? 0.00m : Convert.ToDecimal(sqlReader["CUEDET_D_INTERE"]);
                    cuenta.CUEDET_D_OTROS = sqlReader.IsDBNull(sqlReader.GetOrdinal("CUEDET_D_OTROS")) ? 0.00m : Convert.ToDecimal(sqlReader["CUEDET_D_OTROS"]);
                    cuenta.CUEDET_D_DESCUE = sqlReader.IsDBNull(sqlReader.GetOrdinal("CUEDET_D_DESCUE")) ? 0.00m : Convert.ToDecimal(sqlReader["CUEDET_D_DESCUE"]);
                    // This value is read as text like the other date-named columns above.
                    cuenta.CUEDET_T_FECPAG = Convert.ToString(sqlReader["CUEDET_T_FECPAG"]);

                    // NUM_OPERAC falls back to 0, not -1 as the guarded integer columns above do,
                    // so 0 is what a NULL here turns into.
                    cuenta.NUM_OPERAC = sqlReader.IsDBNull(sqlReader.GetOrdinal("NUM_OPERAC")) ? 0 : Convert.ToInt32(sqlReader["NUM_OPERAC"]);
                    // CUEEST_N_CODIGO, CUMOES_N_CODIGO and CUESIT_N_CODIGO are read without a NULL
                    // check.
                    cuenta.CUEEST_N_CODIGO = Convert.ToInt32(sqlReader["CUEEST_N_CODIGO"]);

                    cuenta.CUMOES_N_CODIGO = Convert.ToInt32(sqlReader["CUMOES_N_CODIGO"]);
                    cuenta.CUEEST_T_DESCUE = Convert.ToString(sqlReader["CUEEST_T_DESCUE"]);
                    cuenta.CUMOES_T_DESMOT = Convert.ToString(sqlReader["CUMOES_T_DESMOT"]);

                    cuenta.CUESIT_N_CODIGO = Convert.ToInt32(sqlReader["CUESIT_N_CODIGO"]);
                    cuenta.CUESIT_T_DESSIT = Convert.ToString(sqlReader["CUESIT_T_DESSIT"]);
                    // The AMNIST_D_ columns follow the same NULL-to-0.00m rule as the other
                    // amounts.
                    cuenta.AMNIST_D_INSOLU = sqlReader.IsDBNull(sqlReader.GetOrdinal("AMNIST_D_INSOLU")) ? 0.00m : Convert.ToDecimal(sqlReader["AMNIST_D_INSOLU"]);
                    cuenta.AMNIST_D_EMISIO = sqlReader.IsDBNull(sqlReader.GetOrdinal("AMNIST_D_EMISIO")) ? 0.00m : Convert.ToDecimal(sqlReader["AMNIST_D_EMISIO"]);
                    cuenta.AMNIST_D_INTERE = sqlReader.IsDBNull(sqlReader.GetOrdinal("AMNIST_D_INTERE")) ? 0.00m : Convert.ToDecimal(sqlReader["AMNIST_D_INTERE"]);
                    cuenta.AMNIST_D_REAJUS = sqlReader.IsDBNull(sqlReader.GetOrdinal("AMNIST_D_REAJUS")) ? 0.00m : Convert.ToDecimal(sqlReader["AMNIST_D_REAJUS"]);
                    cuenta.AMNIST_D_ACUMUL = sqlReader.IsDBNull(sqlReader.GetOrdinal("AMNIST_D_ACUMUL")) ? 0.00m : Convert.ToDecimal(sqlReader["AMNIST_D_ACUMUL"]);
                    cuenta.AMNIST_D_OTROS = sqlReader.IsDBNull(sqlReader.GetOrdinal("AMNIST_D_OTROS")) ? 0.00m : Convert.ToDecimal(sqlReader["AMNIST_D_OTROS"]);
                    cuenta.AMNIST_D_TOTAL = sqlReader.IsDBNull(sqlReader.GetOrdinal("AMNIST_D_TOTAL")) ? 0.00m : Convert.ToDecimal(sqlReader["AMNIST_D_TOTAL"]);


                    // Rows are added in the order the reader returns them. No sorting or
                    // de-duplication happens here, so a repeated row from the procedure appears
                    // twice.
                    Cuentas.Add(cuenta);
                }
            }
            // Runs only if the using blocks finished without an exception. It closes the
            // DatabaseRepository's stored connection and clears its reference, but only if that
            // connection is still open.
            DB.CloseConnection();

            return Cuentas;
        }

        /// <summary>
        /// Takes the same arguments and binds the same parameters as ObtenerCuenta, but calls the
        /// _RESUMEN procedure and copies fewer columns. It skips the account code, property, date,
        /// state and detail-date columns, and any Cuenta property not read here keeps its default
        /// value.
        /// </summary>
        public List<Cuenta> ObtenerCuentaResumen(int cod_per,
            string fec_pro,
            int est_cta,
            int ano_ini,
            int ano_fin,
            string cod_tri)
        {
            List<Cuenta> Cuentas = new List<Cuenta>();
            string Proceso = "PROC_TG_CUENTA_LISTAR_X_CONTRIBUYENTE_RESUMEN";
            // The connection is already open when GetCommand returns, as in ObtenerCuenta.
            SqlCommand command = DB.GetCommand(Proceso, CommandType.StoredProcedure, "GESMUN");

            DB.AddParameter(command, "@CONTRI_N_CONSIS", cod_per, SqlDbType.Int);
            DB.AddParameter(command, "@CUENTA_T_FECCON", fec_pro, SqlDbType.VarChar);
            DB.AddParameter(command, "@CUEEST_N_CODIGO", est_cta, SqlDbType.Int);
            DB.AddParameter(command, "@ANOFIS_N_INICIA", ano_ini, SqlDbType.Int);
            DB.AddParameter(command, "@ANOFIS_N_FINAL", ano_fin, SqlDbType.Int);
            DB.AddParameter(command, "@TRIMUN_N_CODIGO", cod_tri, SqlDbType.VarChar);


            // Same disposal order as ObtenerCuenta: the reader first, then the connection,
            // including when a row throws.
            using (command.Connection)
            using (SqlDataReader sqlReader = command.ExecuteReader())
            if (sqlReader.HasRows)
            {
                while (sqlReader.Read())
                {
                    Cuenta cuenta = new Cuenta();

                    // CONTRI_N_CONSIS, ANOFIS_N_CODIGO and TRIMUN_N_CODIGO below are unguarded and
                    // throw InvalidCastException on NULL. NULL string columns become empty
                    // strings.
                    cuenta.CONTRI_N_CONSIS = Convert.ToInt32(sqlReader["CONTRI_N_CONSIS"]);
                    cuenta.CONTRI_T_NOMCOM = Convert.ToString(sqlReader["CONTRI_T_NOMCOM"]);
                    cuenta.DIRECC_T_DESDIR = Convert.ToString(sqlReader["DIRECC_T_DESDIR"]);

                    cuenta.CUEORI_T_DESORI = Convert.ToString(sqlReader["CUEORI_T_DESORI"]);
                    cuenta.CUEORI_T_DESGEN = Convert.ToString(sqlReader["CUEORI_T_DESGEN"]);

                    cuenta.DETALLE = Convert.ToString(sqlReader["DETALLE"]);
                    cuenta.CUEORI_T_DESESP = Convert.ToString(sqlReader["CUEORI_T_DESESP"]);

                    cuenta.CUEORI_T_TITULO = Convert.ToString(sqlReader["CUEORI_T_TITULO"]);
                    cuenta.CUEORI_T_TIPORI = Convert.ToString(sqlReader["CUEORI_T_TIPORI"]);
                    cuenta.ANOFIS_N_CODIGO = Convert.ToInt32(sqlReader["ANOFIS_N_CODIGO"]);

                    cuenta.TRIMUN_N_CODIGO = Convert.ToInt32(sqlReader["TRIMUN_N_CODIGO"]);
                    cuenta.TRIMUN_T_NOMTRI = Convert.ToString(sqlReader["TRIMUN_T_NOMTRI"]);
                    cuenta.TRIMUN_T_ABRTRI = Convert.ToString(sqlReader["TRIMUN_T_ABRTRI"]);

                    cuenta.TRIMUN_T_ABRGRU = Convert.ToString(sqlReader["TRIMUN_T_ABRGRU"]);
                    cuenta.TRIMUN_T_NOMGRU = Convert.ToString(sqlReader["TRIMUN_T_NOMGRU"]);

                    // Every amount in this method maps NULL to 0.00m, the same as in
                    // ObtenerCuenta.
                    cuenta.CUENTA_D_INSNET = sqlReader.IsDBNull(sqlReader.GetOrdinal("CUENTA_D_INSNET")) ? 0.00m : Convert.ToDecimal(sqlReader["CUENTA_D_INSNET"]);
                    cuenta.CUENTA_D_EMINET = sqlReader.IsDBNull(sqlReader.GetOrdinal("CUENTA_D_EMINET")) ? 0.00m : Convert.ToDecimal(sqlReader["CUENTA_D_EMINET"]);

                    cuenta.CUENTA_D_INSOLU = sqlReader.IsDBNull(sqlReader.GetOrdinal("CUENTA_D_INSOLU")) ? 0.00m : Convert.ToDecimal(sqlReader["CUENTA_D_INSOLU"]);
                    cuenta.CUENTA_D_EMISIO = sqlReader.IsDBNull(sqlReader.GetOrdinal("CUENTA_D_EMISIO")) ? 0.00m : Convert.ToDecimal(sqlReader["CUENTA_D_EMISIO"]);
                    cuenta.CUENTA_D_REAJUS = sqlReader.IsDBNull(sqlReader.GetOrdinal("CUENTA_D_REAJUS")) ? 0.00m : Convert.ToDecimal(sqlReader["CUENTA_D_REAJUS"]);
                    cuenta.CUENTA_D_ACUMUL = sqlReader.IsDBNull(sqlReader.GetOrdinal("CUENTA_D_ACUMUL")) ? 0.00m : Convert.ToDecimal(sqlReader["CUENTA_D_ACUMUL"]);
                    cuenta.CUENTA_D_INTERE = sqlReader.IsDBNull(sqlReader.GetOrdinal("CUENTA_D_INTERE")) ? 0.00m : Convert.ToDecimal(sqlReader["CUENTA_D_INTERE"]);
                    cuenta.CUENTA_D_OTROS = sqlReader.IsDBNull(sqlReader.GetOrdinal("CUENTA_D_OTROS")) ? 0.00m : Convert.ToDecimal(sqlReader["CUENTA_D_OTROS"]);
                    cuenta.CUENTA_D_DESCUE = sqlReader.IsDBNull(sqlReader.GetOrdinal("CUENTA_D_DESCUE")) ? 0.00m : Convert.ToDecimal(sqlReader["CUENTA_D_DESCUE"]);
                    cuenta.CUENTA_D_TOTAL = sqlReader.IsDBNull(sqlReader.GetOrdinal("CUENTA_D_TOTAL")) ? 0.00m : Convert.ToDecimal(sqlReader["CUENTA_D_TOTAL"]);
                    cuenta.CUEDET_D_INSOLU = sqlReader.IsDBNull(sqlReader.GetOrdinal("CUEDET_D_INSOLU")) ? 0.00m : Convert.ToDecimal(sqlReader["CUEDET_D_INSOLU"]);
                    cuenta.CUEDET_D_EMISIO = sqlReader.IsDBNull(sqlReader.GetOrdinal("CUEDET_D_EMISIO")) ? 0.00m : Convert.ToDecimal(sqlReader["CUEDET_D_EMISIO"]);
                    cuenta.CUEDET_D_REAJUS = sqlReader.IsDBNull(sqlReader.GetOrdinal("CUEDET_D_REAJUS")) ? 0.00m : Convert.ToDecimal(sqlReader["CUEDET_D_REAJUS"]);
                    cuenta.CUEDET_D_INTACU = sqlReader.IsDBNull(sqlReader.GetOrdinal("CUEDET_D_INTACU")) ? 0.00m : Convert.ToDecimal(sqlReader["CUEDET_D_INTACU"]);
                    cuenta.CUEDET_D_INTERE = sqlReader.IsDBNull(sqlReader.GetOrdinal("CUEDET_D_INTERE")) ? 0.00m : Convert.ToDecimal(sqlReader["CUEDET_D_INTERE"]);
                    cuenta.CUEDET_D_OTROS = sqlReader.IsDBNull(sqlReader.GetOrdinal("CUEDET_D_OTROS")) ? 0.00m : Convert.ToDecimal(sqlReader["CUEDET_D_OTROS"]);
                    cuenta.CUEDET_D_DESCUE = sqlReader.IsDBNull(sqlReader.GetOrdinal("CUEDET_D_DESCUE")) ? 0.00m : Convert.ToDecimal(sqlReader["CUEDET_D_DESCUE"]);

                    cuenta.AMNIST_D_INSOLU = sqlReader.IsDBNull(sqlReader.GetOrdinal("AMNIST_D_INSOLU")) ? 0.00m : Convert.ToDecimal(sqlReader["AMNIST_D_INSOLU"]);
                    cuenta.AMNIST_D_EMISIO = sqlReader.IsDBNull(sqlReader.GetOrdinal("AMNIST_D_EMISIO")) ? 0.00m : Convert.ToDecimal(sqlReader["AMNIST_D_EMISIO"]);
                    cuenta.AMNIST_D_INTERE = sqlReader.IsDBNull(sqlReader.GetOrdinal("AMNIST_D_INTERE")) ? 0.00m : Convert.ToDecimal(sqlReader["AMNIST_D_INTERE"]);
                    cuenta.AMNIST_D_REAJUS = sqlReader.IsDBNull(sqlReader.GetOrdinal("AMNIST_D_REAJUS")) ? 0.00m : Convert.ToDecimal(sqlReader["AMNIST_D_REAJUS"]);
                    cuenta.AMNIST_D_ACUMUL = sqlReader.IsDBNull(sqlReader.GetOrdinal("AMNIST_D_ACUMUL")) ? 0.00m : Convert.ToDecimal(sqlReader["AMNIST_D_ACUMUL"]);
                    cuenta.AMNIST_D_OTROS = sqlReader.IsDBNull(sqlReader.GetOrdinal("AMNIST_D_OTROS")) ? 0.00m : Convert.ToDecimal(sqlReader["AMNIST_D_OTROS"]);
                    cuenta.AMNIST_D_TOTAL = sqlReader.IsDBNull(sqlReader.GetOrdinal("AMNIST_D_TOTAL")) ? 0.00m : Convert.ToDecimal(sqlReader["AMNIST_D_TOTAL"]);


                    // Rows are kept in reader order with no grouping here. Any summarising of rows
                    // is left to the procedure.
                    Cuentas.Add(cuenta);
                }
            }
            // Same cleanup as ObtenerCuenta: it runs after both using blocks and is skipped if
            // they threw.
            DB.CloseConnection();

            return Cuentas;
        }

        /// <summary>
        /// Calls PROC_TG_CUENTA_LISTAR_CUENTA_CORRIENTE_CAJA for one taxpayer and year range. The
        /// three trailing string flags default to "0" and are sent as Char, so a caller that omits
        /// them sends "0" for each. There is no account-state or TRIMUN filter in this method.
        /// </summary>
        public List<Cuenta> ObtenerCuentaCaja(int cod_per,
            string fec_pro,
            int ano_ini,
            int ano_fin,
            string amnistia = "0",
            string prontopago = "0",
            string PagoSemestral = "0")
        {

            List<Cuenta> Cuentas = new List<Cuenta>();
            string Proceso = "PROC_TG_CUENTA_LISTAR_CUENTA_CORRIENTE_CAJA";
            // The connection is opened here, as in the other list methods.
            SqlCommand command = DB.GetCommand(Proceso, CommandType.StoredProcedure, "GESMUN");

            // @OPCION is fixed to "CJ" on every call, and callers cannot change it.
            DB.AddParameter(command, "@OPCION", "CJ", SqlDbType.Char);

            DB.AddParameter(command, "@CONTRI_N_CONSIS", cod_per, SqlDbType.Int);

            // The year range goes as @DESDE and @HASTA rather than the ANOFIS_ names the other
            // methods use. For stored procedures SqlClient matches parameters by name, so binding
            // order does not matter.
            DB.AddParameter(command, "@DESDE", ano_ini, SqlDbType.Int);
            DB.AddParameter(command, "@HASTA", ano_fin, SqlDbType.Int);
            DB.AddParameter(command, "@CUENTA_T_FECCON", fec_pro, SqlDbType.VarChar);
            // amnistia, prontopago and PagoSemestral are passed through unchanged, with no check
            // that they are "0" or "1".
            DB.AddParameter(command, "@APLICA_AMNISTIA", amnistia, SqlDbType.Char);
            DB.AddParameter(command, "@PRONTOPAGO", prontopago, SqlDbType.Char);
            // These two flags are always the char '0'. The other flags here are strings.
            DB.AddParameter(command, "@PAGOACUENTA", '0', SqlDbType.Char);
            DB.AddParameter(command, "@PAGOACUENTABENE", '0', SqlDbType.Char);
            DB.AddParameter(command, "@PAGOSEMESTRAL", PagoSemestral, SqlDbType.Char);

            // Disposes the reader, then the connection, as in the other list methods.
            using (command.Connection)
            using (SqlDataReader sqlReader = command.ExecuteReader())
            if (sqlReader.HasRows)
            {
                while (sqlReader.Read())
                {
                    Cuenta cuenta = new Cuenta();

                    // Column M is read only by this method.
                    cuenta.M = Convert.ToString(sqlReader["M"]);
                    cuenta.CUENTA_N_CODIGO = Convert.ToInt32(sqlReader["CUENTA_N_CODIGO"]);
                    cuenta.CONTRI_N_CONSIS = Convert.ToInt32(sqlReader["CONTRI_N_CONSIS"]);
                    cuenta.CONTRI_T_NOMCOM = Convert.ToString(sqlReader["CONTRI_T_NOMCOM"]);
                    cuenta.DIRECC_T_DESDIR = Convert.ToString(sqlReader["DIRECC_T_DESDIR"]);
                    cuenta.CUEORI_T_DESORI = Convert.ToString(sqlReader["CUEORI_T_DESORI"]);
                    cuenta.CUEORI_T_DESGEN = Convert.ToString(sqlReader["CUEORI_T_DESGEN"]);
                    cuenta.DETALLE = Convert.ToString(sqlReader["DETALLE"]);
                    cuenta.CUEORI_T_DESESP = Convert.ToString(sqlReader["CUEORI_T_DESESP"]);
                    cuenta.CUEORI_T_TIPORI = Convert.ToString(sqlReader["CUEORI_T_TIPORI"]);
                    // Unlike ObtenerCuenta, PREDIO_N_CODIGO has no NULL check here, so a NULL
                    // throws instead of becoming -1.
                    cuenta.PREDIO_N_CODIGO = Convert.ToInt32(sqlReader["PREDIO_N_CODIGO"]);
                    cuenta.DIRPRE = Convert.ToString(sqlReader["DIRPRE"]);
                    cuenta.ANOFIS_N_CODIGO = Convert.ToInt32(sqlReader["ANOFIS_N_CODIGO"]);
                    cuenta.CUENTA_T_PERIOD = Convert.ToString(sqlReader["CUENTA_T_PERIOD"]);
                    cuenta.TRIMUN_N_CODIGO = Convert.ToInt32(sqlReader["TRIMUN_N_CODIGO"]);
                    cuenta.TRIMUN_T_NOMTRI = Convert.ToString(sqlReader["TRIMUN_T_NOMTRI"]);
                    cuenta.TRIMUN_T_ABRTRI = Convert.ToString(sqlReader["TRIMUN_T_ABRTRI"]);

                    cuenta.TRIMUN_T_ABRGRU = Convert.ToString(sqlReader["TRIMUN_T_ABRGRU"]);
                    cuenta.TRIMUN_T_NOMGRU = Convert.ToString(sqlReader["TRIMUN_T_NOMGRU"]);

                    cuenta.CUENTA_T_FECEMI = Convert.ToString(sqlReader["CUENTA_T_FECEMI"]);
                    cuenta.CUENTA_T_FECVEN = Convert.ToString(sqlReader["CUENTA_T_FECVEN"]);

                    cuenta.PERIODO = Convert.ToString(sqlReader["PERIODO"]);
                    // Every amount in this method is read without a NULL check. A NULL in any of
                    // them throws InvalidCastException rather than becoming 0.00m, so the
                    // procedure must return a number in each.
                    cuenta.CUENTA_D_INSOLU = Convert.ToDecimal(sqlReader["CUENTA_D_INSOLU"]);
                    cuenta.CUENTA_D_EMISIO = Convert.ToDecimal(sqlReader["CUENTA_D_EMISIO"]);
                    cuenta.CUENTA_D_INTERE = Convert.ToDecimal(sqlReader["CUENTA_D_INTERE"]);
                    cuenta.CUENTA_D_REAJUS = Convert.ToDecimal(sqlReader["CUENTA_D_REAJUS"]);
                    cuenta.CUENTA_D_ACUMUL = Convert.ToDecimal(sqlReader["CUENTA_D_ACUMUL"]);
                    cuenta.CUENTA_D_OTROS = Convert.ToDecimal(sqlReader["CUENTA_D_OTROS"]);
                    // The CUENTA_D_DES columns are copied only by this method.
                    cuenta.CUENTA_D_DESINS = Convert.ToDecimal(sqlReader["CUENTA_D_DESINS"]);
                    cuenta.CUENTA_D_DESEMI = Convert.ToDecimal(sqlReader["CUENTA_D_DESEMI"]);
                    cuenta.CUENTA_D_DESINT = Convert.ToDecimal(sqlReader["CUENTA_D_DESINT"]);
                    cuenta.CUENTA_D_DESREA = Convert.ToDecimal(sqlReader["CUENTA_D_DESREA"]);
                    cuenta.CUENTA_D_DESACU = Convert.ToDecimal(sqlReader["CUENTA_D_DESACU"]);
                    cuenta.CUENTA_D_DESOTR = Convert.ToDecimal(sqlReader["CUENTA_D_DESOTR"]);
                    // DESMAS_N_CODIGO, CUEEST_N_CODIGO and CUESIT_N_CODIGO are unguarded integers
                    // and throw on NULL.
                    cuenta.DESMAS_N_CODIGO = Convert.ToInt32(sqlReader["DESMAS_N_CODIGO"]);
                    cuenta.CONTRI_T_COACTIVO = Convert.ToString(sqlReader["CONTRI_T_COACTIVO"]);
                    cuenta.CUEEST_N_CODIGO = Convert.ToInt32(sqlReader["CUEEST_N_CODIGO"]);
                    cuenta.CUEEST_T_DESCUE = Convert.ToString(sqlReader["CUEEST_T_DESCUE"]);
                    cuenta.CUESIT_T_DESSIT = Convert.ToString(sqlReader["CUESIT_T_DESSIT"]);
                    cuenta.CUESIT_N_CODIGO = Convert.ToInt32(sqlReader["CUESIT_N_CODIGO"]);

                    Cuentas.Add(cuenta);
                }
            }
            // Runs after both using blocks, as in the other methods.
            DB.CloseConnection();

            return Cuentas;
        }

        /// <summary>
        /// Runs PROC_VALIDAR_CONTRIBUYENTE_COACTIVO for one taxpayer and returns its first result
        /// table. It bypasses DatabaseRepository and reads the GESMUN connection string directly.
        /// </summary>
        public DataTable ValidacionContribuyenteCoactivo(int cod_per)
        {
            // ConnectionStrings returns null for an unknown name, so a missing GESMUN entry throws
            // NullReferenceException at .ConnectionString.
            string _cn = System.Configuration.ConfigurationManager.ConnectionStrings["GESMUN"].ConnectionString;
            SqlConnection conn = new SqlConnection(_cn);
            // The connection is left closed here. The adapter below opens it.
            cmd.Connection = conn;
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "PROC_VALIDAR_CONTRIBUYENTE_COACTIVO";
            // The parameter is added to the class-level cmd, not to a new command.
            cmd.Parameters.Add(new SqlParameter("@CONTRI_N_CONSIS", SqlDbType.Int));
            cmd.Parameters["@CONTRI_N_CONSIS"].Value = cod_per;

            DataSet ds = new DataSet();

            // SqlDataAdapter.Fill opens the closed connection itself and closes it again when
            // done, so no explicit Open or Close appears here.
            SqlDataAdapter da = new SqlDataAdapter(cmd);
            da.Fill(ds);

            // Tables[0] is the first result set. If the procedure returns none, this indexer
            // throws.
            return ds.Tables[0];
        }
    }
}
