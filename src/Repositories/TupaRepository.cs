/*
 * Serves three lookups on the GESWEB connection, each a stored procedure whose rows are mapped
 * into objects: a filtered list of Tupa entries, the detail rows of one entry, and the list of
 * office names. The methods share only the DB instance. None depends on another having run, and
 * each returns an empty list when its procedure yields no rows.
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
    public class TupaRepository : ITupaRepository
    {
        protected DatabaseRepository DB = new DatabaseRepository();
        //Tupa Consulta General
        public List<Tupa> ConsultarTupa(string Tupa, string AreaOficina)
        {
            List<Tupa> _tupa = new List<Tupa>();
            string SQL = "PROC_WEB_CONSULTA_TUPA";
            SqlCommand _cmd = DB.GetCommand(SQL, CommandType.StoredProcedure, "GESWEB");
            DB.AddParameter(_cmd, "@TUPA", Tupa, SqlDbType.VarChar, "");
            DB.AddParameter(_cmd, "@AREA", AreaOficina, SqlDbType.VarChar, "");
            using (_cmd.Connection)
            using (SqlDataReader _dr = _cmd.ExecuteReader())
            if (_dr.HasRows)
            {
                while (_dr.Read())
                {
                    // PLAZO and MONTO_TUPA tolerate NULL: `as int?` gives null, and
                    // Convert.ToInt32 or Convert.ToDecimal of null returns 0. Example: a NULL
                    // PLAZO becomes null, then 0. CODIGO_TUPA and FLAG_TUPA use Convert directly
                    // and throw on NULL.
                    Tupa _tp = new Tupa
                    {
                        CODIGO_TUPA = Convert.ToInt32(_dr["CODIGO_TUPA"]),
                        DESCRIPCION_TUPA = Convert.ToString(_dr["DESCRIPCION_TUPA"]),
                        OFICINA = Convert.ToString(_dr["OFICINA"]),
                        PLAZO = Convert.ToInt32(_dr["PLAZO"] as int?),
                        MONTO_TUPA = Convert.ToDecimal(_dr["MONTO_TUPA"] as decimal?),
                        FLAG_TUPA = Convert.ToInt32(_dr["FLAG_TUPA"])
                    };
                    _tupa.Add(_tp);
                }
            }
            DB.CloseConnection();
            // Returned in reader order; the list is empty when HasRows is false.
            return _tupa;

        }

        //TUPA CONSULTA DETALLE
        public List<Tupa> ConsultarTupaDetalle(int Codigo)
        {
            // Each row maps into a full Tupa, with the same fields as ConsultarTupa plus four
            // requirement columns, so a code with several rows gives several objects.
            List<Tupa> _tupa = new List<Tupa>();
            string SQL = "PROC_WEB_CONSULTA_TUPA_DETALLE";
            SqlCommand _cmd = DB.GetCommand(SQL, CommandType.StoredProcedure, "GESWEB");
            DB.AddParameter(_cmd, "@CODIGO", Codigo, SqlDbType.VarChar, "");
            using (_cmd.Connection)
            using (SqlDataReader _dr = _cmd.ExecuteReader())
            if (_dr.HasRows)
            {
                while (_dr.Read())
                {
                    // MONTO_REQUISITO follows the same NULL-to-0 path as MONTO_TUPA, while
                    // CODIGO_REQUISITO and FLAG_REQUISITO throw on NULL.
                    Tupa _tp = new Tupa
                    {
                        CODIGO_TUPA = Convert.ToInt32(_dr["CODIGO_TUPA"]),
                        DESCRIPCION_TUPA = Convert.ToString(_dr["DESCRIPCION_TUPA"]),
                        OFICINA = Convert.ToString(_dr["OFICINA"]),
                        PLAZO = Convert.ToInt32(_dr["PLAZO"] as int?),
                        MONTO_TUPA = Convert.ToDecimal(_dr["MONTO_TUPA"] as decimal?),
                        FLAG_TUPA = Convert.ToInt32(_dr["FLAG_TUPA"]),
                        CODIGO_REQUISITO = Convert.ToInt32(_dr["CODIGO_REQUISITO"]),
                        DESCRIPCION_REQUISITO = Convert.ToString(_dr["DESCRIPCION_REQUISITO"]),
                        MONTO_REQUISITO = Convert.ToDecimal(_dr["MONTO_REQUISITO"] as decimal?),
                        FLAG_REQUISITO = Convert.ToInt32(_dr["FLAG_REQUISITO"])
                    };
                    _tupa.Add(_tp);
                }
            }
            DB.CloseConnection();
            return _tupa;
        }

        //OFICINAS
        public List<TupaOficina> Oficinas()
        {
            // Takes no parameters; each row's Oficina column becomes one TupaOficina, with NULL
            // read as an empty string.
            List<TupaOficina> _tupa = new List<TupaOficina>();
            string SQL = "PROC_WEB_CONSULTA_AREA";
            SqlCommand _cmd = DB.GetCommand(SQL, CommandType.StoredProcedure, "GESWEB");
            using (_cmd.Connection)
            using (SqlDataReader _dr = _cmd.ExecuteReader())
            if (_dr.HasRows)
            {
                while (_dr.Read())
                {
                    TupaOficina _tp = new TupaOficina
                    {
                        Oficina = Convert.ToString(_dr["Oficina"])
                    };
                    _tupa.Add(_tp);
                }
            }
            DB.CloseConnection();
            return _tupa;

        }
    }
}
