/*
 * Runs two stored procedures on the GESMUN connection and maps each returned row into a model
 * object. ObtenerHojaResu takes a person code and yields HojaResu items; each carries an
 * HORE_P_inCODHOJ value, the same kind of int code that ObtenerPUHR takes as its parameter to
 * return PredioUnico rows. Both methods share the one DB instance, build their own command through
 * DB.GetCommand, read all rows in one pass and dispose the connection before returning.
 * ExecuteReader is called without opening anything here, so the command from GetCommand must
 * arrive with an open connection.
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
    /// <summary>
    /// No call order is required: neither method relies on state left by the other.
    /// </summary>
    public class DJRepository: IDJRepository
    {
        /// <summary>
        /// One DatabaseRepository per repository instance; every method closes its connection
        /// before returning.
        /// </summary>
        protected DatabaseRepository DB = new DatabaseRepository();
        /// <summary>
        /// Returns one HojaResu per row of ST_OBTENER_DJ for the given person code, in the order
        /// the procedure returns them; the list is empty, never null, when no rows match.
        /// </summary>
        public List<HojaResu> ObtenerHojaResu(int cod_per)
        {
            // Created before the query so the method can return it empty if no rows come back.
            List<HojaResu> _hojaresu = new List<HojaResu>();
            // With CommandType.StoredProcedure this text is the procedure name, not a query; the
            // argument values travel as parameters rather than inside the string.
            string SQL = "ST_OBTENER_DJ";
            // GESMUN selects which connection DB.GetCommand builds; both methods here use the same
            // one.
            SqlCommand _cmd = DB.GetCommand(SQL, CommandType.StoredProcedure, "GESMUN");
            DB.AddParameter(_cmd, "@icod_per", cod_per, SqlDbType.Int, "");
            // The reader stays open while rows are mapped, so the connection cannot be reused for
            // another command until the reader is closed.
            // HasRows only skips the loop; the connection is still closed, so an empty result
            // returns an empty list.
            using (_cmd.Connection)
            using (SqlDataReader _dr = _cmd.ExecuteReader())
            if (_dr.HasRows)
            {
                // Read advances one row per call and returns false after the last, so every row is
                // mapped exactly once. Each name in the initializer must exist in the result set,
                // or the reader's indexer throws IndexOutOfRangeException; Convert.ToString turns
                // a NULL text column into an empty string, not null.
                while (_dr.Read())
                {
                    // Convert.ToInt32 and Convert.ToDecimal throw on a DBNull column, so a null in
                    // any numeric column aborts the whole read; the using statements still close the
                    // reader and the connection.
                    HojaResu _HR = new HojaResu
                    {
                        HORE_P_inCODHOJ = Convert.ToInt32(_dr["HORE_P_inCODHOJ"]),
                        ANIO_P_chCODANO = Convert.ToString(_dr["ANIO_P_chCODANO"]),
                        PERS_P_inCODPER = Convert.ToInt32(_dr["PERS_P_inCODPER"]),
                        PERS_chNOMCOM = Convert.ToString(_dr["PERS_chNOMCOM"]),
                        HORE_chFECREC = Convert.ToString(_dr["HORE_chFECREC"]),
                        MODE_chDESMOT = Convert.ToString(_dr["MODE_chDESMOT"]),
                        HORE_deBASNET = Convert.ToDecimal(_dr["HORE_deBASNET"]),
                        HORE_deIMPANU = Convert.ToDecimal(_dr["HORE_deIMPANU"]),
                        HORE_deIMPTRI = Convert.ToDecimal(_dr["HORE_deIMPTRI"])
                    };
                    // Items are added in reader order, so the list keeps the procedure's row
                    // order.
                    _hojaresu.Add(_HR);
                }
            }
            // Skipped if a conversion throws above; the using statements have closed the
            // connection either way.
            DB.CloseConnection();
            // The caller owns the returned list; nothing here keeps a reference to it.
            return _hojaresu;
        }

        public List<PredioUnico> ObtenerPUHR(int cod_hojaresu)
        {
            List<PredioUnico> _predioimp = new List<PredioUnico>();
            string SQL = "s_s_M_PRED_UNIC_PUXHR";
            SqlCommand _cmd = DB.GetCommand(SQL, CommandType.StoredProcedure, "GESMUN");
            DB.AddParameter(_cmd, "@iHORE_P_inCODHOJ", cod_hojaresu, SqlDbType.Int, "");
            // Disposal runs from the inside out: the reader closes first, then the connection,
            // even when a conversion throws partway through a row.
            using (_cmd.Connection)
            using (SqlDataReader _dr = _cmd.ExecuteReader())
            if (_dr.HasRows)
            {
                // Every column named below must be present in the result set, since the reader's
                // name indexer throws IndexOutOfRangeException for a missing one. The list is
                // long, so a procedure change that drops or renames any one of these columns
                // breaks the whole call.
                while (_dr.Read())
                {
                    // One object holds both the sheet-level fields and the property-level fields
                    // of its row, so each PredioUnico carries its own copy of the sheet values.
                    // Integer and decimal columns go through Convert and throw on NULL, while
                    // string columns turn NULL into an empty string. Example: a NULL PRUN_chFECBAJ
                    // gives "", while a NULL PRUN_inNUMPIS stops the read with
                    // InvalidCastException.
                    PredioUnico _PU = new PredioUnico
                    {
                        //Campos para Hoja de Resumen
                        HORE_P_inCODHOJ = Convert.ToInt32(_dr["HORE_P_inCODHOJ"]),
                        ANIO_P_chCODANO = Convert.ToString(_dr["ANIO_P_chCODANO"]),
                        CODIGOPERSONA = Convert.ToInt32(_dr["CODIGOPERSONA"]),
                        NOMBREPERSONA = Convert.ToString(_dr["NOMBREPERSONA"]),
                        DIRECCIONPERSONA = Convert.ToString(_dr["DIRECCIONPERSONA"]),
                        HORE_chFECREC = Convert.ToString(_dr["HORE_chFECREC"]),
                        HORE_chNUMDEC = Convert.ToString(_dr["HORE_chNUMDEC"]),
                        MODE_P_inCODMOT = Convert.ToInt32(_dr["MODE_P_inCODMOT"]),
                        MODE_chDESMOT = Convert.ToString(_dr["MODE_chDESMOT"]),
                        HORE_deBASBRU = Convert.ToDecimal(_dr["HORE_deBASBRU"]),
                        HORE_deVALINC = Convert.ToDecimal(_dr["HORE_deVALINC"]),
                        HORE_deVALDEC = Convert.ToDecimal(_dr["HORE_deVALDEC"]),
                        HORE_deBASNET = Convert.ToDecimal(_dr["HORE_deBASNET"]),
                        HORE_deIMPANU = Convert.ToDecimal(_dr["HORE_deIMPANU"]),
                        HORE_deIMPTRI = Convert.ToDecimal(_dr["HORE_deIMPTRI"]),
                        HORE_chTASAPL = Convert.ToString(_dr["HORE_chTASAPL"]),

                        //Campos para Hoja de Resumen Descargue
                        PRUN_P_inCODPRE = Convert.ToInt32(_dr["PRUN_P_inCODPRE"]),
                        PRED_P_inCODPRE = Convert.ToInt32(_dr["PRED_P_inCODPRE"]),
                        PRED_chTIPPRE = Convert.ToString(_dr["PRED_chTIPPRE"]),
                        DIRECCIONDELPREDIO = Convert.ToString(_dr["DIRECCIONDELPREDIO"]),
                        COPR_P_inCODCON = Convert.ToInt32(_dr["COPR_P_inCODCON"]),
                        COPR_chDESCON = Convert.ToString(_dr["COPR_chDESCON"]),
                        PRUN_dePORCON = Convert.ToDecimal(_dr["PRUN_dePORCON"]),
                        ESPR_P_inCODEST = Convert.ToInt32(_dr["ESPR_P_inCODEST"]),
                        ESPR_chDESEST = Convert.ToString(_dr["ESPR_chDESEST"]),
                        PRUN_chUBIPAR = Convert.ToString(_dr["PRUN_chUBIPAR"]),
                        USOS_P_inCODUSO = Convert.ToInt32(_dr["USOS_P_inCODUSO"]),
                        USOS_chDESUSO = Convert.ToString(_dr["USOS_chDESUSO"]),
                        USES_P_inCODUSO = Convert.ToInt32(_dr["USES_P_inCODUSO"]),
                        USES_chDESUSO = Convert.ToString(_dr["USES_chDESUSO"]),
                        TIPR_P_inCODTIP = Convert.ToInt32(_dr["TIPR_P_inCODTIP"]),
                        TIPR_chDESTIP = Convert.ToString(_dr["TIPR_chDESTIP"]),
                        TIAF_P_inCODAFE = Convert.ToInt32(_dr["TIAF_P_inCODAFE"]),
                        TIAF_chDESAFE = Convert.ToString(_dr["TIAF_chDESAFE"]),
                        PRUN_chFECADQ = Convert.ToString(_dr["PRUN_chFECADQ"]),
                        PRUN_deHTCPRO = Convert.ToDecimal(_dr["PRUN_deHTCPRO"]),
                        PRUN_deHTCOTR = Convert.ToDecimal(_dr["PRUN_deHTCOTR"]),
                        PRUN_deHTTOTA = Convert.ToDecimal(_dr["PRUN_deHTTOTA"]),
                        PRUN_deARETER = Convert.ToDecimal(_dr["PRUN_deARETER"]),
                        PRUN_deARECOM = Convert.ToDecimal(_dr["PRUN_deARECOM"]),
                        PRUN_deARETCO = Convert.ToDecimal(_dr["PRUN_deARETCO"]),
                        PRUN_deVALARA = Convert.ToDecimal(_dr["PRUN_deVALARA"]),
                        PRUN_deTOTTER = Convert.ToDecimal(_dr["PRUN_deTOTTER"]),
                        PRUN_deTOTCON = Convert.ToDecimal(_dr["PRUN_deTOTCON"]),
                        PRUN_deTOTINS = Convert.ToDecimal(_dr["PRUN_deTOTINS"]),
                        PRUN_deTOTNET = Convert.ToDecimal(_dr["PRUN_deTOTNET"]),
                        PRUN_deTOTINC = Convert.ToDecimal(_dr["PRUN_deTOTINC"]),
                        PRUN_deTOTDCT = Convert.ToDecimal(_dr["PRUN_deTOTDCT"]),
                        PRUN_deTOTAVA = Convert.ToDecimal(_dr["PRUN_deTOTAVA"]),
                        PRUN_deEXOPAR = Convert.ToDecimal(_dr["PRUN_deEXOPAR"]),
                        PRUN_deEXOTOT = Convert.ToDecimal(_dr["PRUN_deEXOTOT"]),
                        PRUN_deBASIMP = Convert.ToDecimal(_dr["PRUN_deBASIMP"]),
                        PRUN_chLEGEXO = Convert.ToString(_dr["PRUN_chLEGEXO"]),
                        PRUN_chEXPEXO = Convert.ToString(_dr["PRUN_chEXPEXO"]),
                        PRUN_chRESEXO = Convert.ToString(_dr["PRUN_chRESEXO"]),
                        PRUN_chINIEXO = Convert.ToString(_dr["PRUN_chINIEXO"]),
                        PRUN_chFINEXO = Convert.ToString(_dr["PRUN_chFINEXO"]),
                        PRUN_inNUMPIS = Convert.ToInt32(_dr["PRUN_inNUMPIS"]),
                        PRUN_chESTPRU = Convert.ToString(_dr["PRUN_chESTPRU"]),
                        PRUN_chFECTRA = Convert.ToString(_dr["PRUN_chFECTRA"]),
                        PRUN_chANIOPRD = Convert.ToString(_dr["PRUN_chANIOPRD"]),
                        PRUN_chFECARB = Convert.ToString(_dr["PRUN_chFECARB"]),
                        FECVEN01 = Convert.ToString(_dr["FECVEN01"]),
                        FECVEN02 = Convert.ToString(_dr["FECVEN02"]),
                        FECVEN03 = Convert.ToString(_dr["FECVEN03"]),
                        FECVEN04 = Convert.ToString(_dr["FECVEN04"]),
                        GNGASADMIN = Convert.ToDecimal(_dr["GNGASADMIN"]),
                        PRUN_deARECOMdec = Convert.ToDecimal(_dr["PRUN_deARECOMdec"]),
                        PRUN_deARETERdec = Convert.ToDecimal(_dr["PRUN_deARETERdec"]),
                        PRUN_deARECOMpor = Convert.ToDecimal(_dr["PRUN_deARECOMpor"]),
                        PRUN_deARETERpor = Convert.ToDecimal(_dr["PRUN_deARETERpor"]),
                        PRUN_chFECBAJ = Convert.ToString(_dr["PRUN_chFECBAJ"]),
                        PRUN_chDOCDEC = Convert.ToString(_dr["PRUN_chDOCDEC"]),
                        PRUN_deAREOCU = Convert.ToDecimal(_dr["PRUN_deAREOCU"]),
                        MODE_P_inCODMOT_PU = Convert.ToInt32(_dr["MODE_P_inCODMOT_PU"]),
                        MOTIVOPU = Convert.ToString(_dr["MOTIVOPU"]),
                        TITR_inCODTITR = Convert.ToInt32(_dr["TITR_inCODTITR"]),
                        TIDO_chDESTID = Convert.ToString(_dr["TIDO_chDESTID"]),
                        REDO_chNUMRED = Convert.ToString(_dr["REDO_chNUMRED"]),
                        CUOTA1 = Convert.ToString(_dr["CUOTA1"]),
                        CUOTA2 = Convert.ToString(_dr["CUOTA2"]),
                        CUOTA3 = Convert.ToString(_dr["CUOTA3"]),
                        CUOTA4 = Convert.ToString(_dr["CUOTA4"]),
                        TIPOPERSONA = Convert.ToString(_dr["TIPOPERSONA"]),
                        NOMCONYUGE = Convert.ToString(_dr["NOMCONYUGE"]),
                        DOCCONYUGE = Convert.ToString(_dr["DOCCONYUGE"]),
                        TELFIJO = Convert.ToString(_dr["TELFIJO"]),
                        TELMOVIL = Convert.ToString(_dr["TELMOVIL"]),
                        EMAIL = Convert.ToString(_dr["EMAIL"]),
                        NOMREPRLEGAL = Convert.ToString(_dr["NOMREPRLEGAL"]),
                        DOCREPRLEGAL = Convert.ToString(_dr["DOCREPRLEGAL"]),
                        ESTCIVIL = Convert.ToString(_dr["ESTCIVIL"]),
                        DISTRITO= Convert.ToString(_dr["DISTRITO"])
                    };
                    // The list grows by one object for each row; duplicate rows from the procedure
                    // are kept as separate objects.
                    _predioimp.Add(_PU);
                }
            }
            // Not reached if any conversion above throws; the using statements have closed the
            // reader and connection either way.
            DB.CloseConnection();
            // Returns the filled list, or an empty one when HasRows was false.
            return _predioimp;
        }
    }
}
