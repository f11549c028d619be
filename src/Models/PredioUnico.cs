/*
 * Holds one wide row per property with no behaviour; the sheet fields such as HORE_P_inCODHOJ
 * repeat on every row, so all rows of one sheet carry the same sheet values. Amounts are decimal,
 * while dates, the CUOTA values and contact data are strings; nothing here computes or checks a
 * value.
 */
using System.Web;

namespace PlataformaOnline.Models
{
    /// <summary>
    /// One property of a declaration sheet, with the sheet fields repeated.
    /// </summary>
    public class PredioUnico
    {
        /// <summary>
        /// HORE_deBASNET, HORE_deIMPANU and HORE_deIMPTRI below also appear in HojaResu; nothing
        /// keeps the two copies equal.
        /// </summary>
        public int HORE_P_inCODHOJ { get; set; }
        public string ANIO_P_chCODANO { get; set; }
        public int CODIGOPERSONA { get; set; }
        public string NOMBREPERSONA { get; set; }
        public string DIRECCIONPERSONA { get; set; }
        public string HORE_chFECREC { get; set; }
        public string HORE_chNUMDEC { get; set; }
        public int MODE_P_inCODMOT { get; set; }
        public string MODE_chDESMOT { get; set; }
        /// <summary>
        /// HORE_deBASBRU, HORE_deVALINC, HORE_deVALDEC and HORE_deBASNET are independent fields; no
        /// formula between them is applied here.
        /// </summary>
        public decimal HORE_deBASBRU { get; set; }
        public decimal HORE_deVALINC { get; set; }
        public decimal HORE_deVALDEC { get; set; }
        public decimal HORE_deBASNET { get; set; }
        public decimal HORE_deIMPANU { get; set; }
        public decimal HORE_deIMPTRI { get; set; }
        public string HORE_chTASAPL { get; set; }
        public int PRUN_P_inCODPRE { get; set; }
        public int PRED_P_inCODPRE { get; set; }
        public string PRED_chTIPPRE { get; set; }
        public string DIRECCIONDELPREDIO { get; set; }
        public int COPR_P_inCODCON { get; set; }
        public string COPR_chDESCON { get; set; }
        /// <summary>
        /// PRUN_dePORCON is a decimal with no range check, so any value, negative or above 100, is
        /// accepted.
        /// </summary>
        public decimal PRUN_dePORCON { get; set; }
        public int ESPR_P_inCODEST { get; set; }
        public string ESPR_chDESEST { get; set; }
        public string PRUN_chUBIPAR { get; set; }
        public int USOS_P_inCODUSO { get; set; }
        public string USOS_chDESUSO { get; set; }
        public int USES_P_inCODUSO { get; set; }
        public string USES_chDESUSO { get; set; }
        public int TIPR_P_inCODTIP { get; set; }
        public string TIPR_chDESTIP { get; set; }
        public int TIAF_P_inCODAFE { get; set; }
        public string TIAF_chDESAFE { get; set; }
        /// <summary>
        /// Dates such as PRUN_chFECADQ are strings, so their format and any ordering depend on
        /// whoever supplies the text.
        /// </summary>
        public string PRUN_chFECADQ { get; set; }
        public decimal PRUN_deHTCPRO { get; set; }
        public decimal PRUN_deHTCOTR { get; set; }
        public decimal PRUN_deHTTOTA { get; set; }
        public decimal PRUN_deARETER { get; set; }
        public decimal PRUN_deARECOM { get; set; }
        public decimal PRUN_deARETCO { get; set; }
        public decimal PRUN_deVALARA { get; set; }
        /// <summary>
        /// The PRUN_deTOT amounts and PRUN_deBASIMP are stored values; none is recalculated when
        /// another changes.
        /// </summary>
        public decimal PRUN_deTOTTER { get; set; }
        public decimal PRUN_deTOTCON { get; set; }
        public decimal PRUN_deTOTINS { get; set; }
        public decimal PRUN_deTOTNET { get; set; }
        public decimal PRUN_deTOTINC { get; set; }
        public decimal PRUN_deTOTDCT { get; set; }
        public decimal PRUN_deTOTAVA { get; set; }
        public decimal PRUN_deEXOPAR { get; set; }
        public decimal PRUN_deEXOTOT { get; set; }
        public decimal PRUN_deBASIMP { get; set; }
        public string PRUN_chLEGEXO { get; set; }
        public string PRUN_chEXPEXO { get; set; }
        public string PRUN_chRESEXO { get; set; }
        public string PRUN_chINIEXO { get; set; }
        public string PRUN_chFINEXO { get; set; }
        public int PRUN_inNUMPIS { get; set; }
        public string PRUN_chESTPRU { get; set; }
        public string PRUN_chFECTRA { get; set; }
        public string PRUN_chANIOPRD { get; set; }
        public string PRUN_chFECARB { get; set; }
        /// <summary>
        /// FECVEN01 to FECVEN04 and CUOTA1 to CUOTA4 are fixed fields, so a row holds at most four
        /// of each.
        /// </summary>
        public string FECVEN01 { get; set; }
        public string FECVEN02 { get; set; }
        public string FECVEN03 { get; set; }
        public string FECVEN04 { get; set; }
        public decimal GNGASADMIN { get; set; }
        /// <summary>
        /// PRUN_deARECOMdec and the three suffixed fields after it are separate from PRUN_deARECOM
        /// and PRUN_deARETER; nothing here links their values.
        /// </summary>
        public decimal PRUN_deARECOMdec { get; set; }
        public decimal PRUN_deARETERdec { get; set; }
        public decimal PRUN_deARECOMpor { get; set; }
        public decimal PRUN_deARETERpor { get; set; }
        public string PRUN_chFECBAJ { get; set; }
        public string PRUN_chDOCDEC { get; set; }
        public decimal PRUN_deAREOCU { get; set; }
        /// <summary>
        /// MODE_P_inCODMOT_PU and MOTIVOPU sit beside MODE_P_inCODMOT and MODE_chDESMOT, so one row
        /// can hold two different codes of that kind.
        /// </summary>
        public int MODE_P_inCODMOT_PU { get; set; }
        public string MOTIVOPU { get; set; }
        public int TITR_inCODTITR { get; set; }
        public string TIDO_chDESTID { get; set; }
        public string REDO_chNUMRED { get; set; }
        public string CUOTA1 { get; set; }
        public string CUOTA2 { get; set; }
        public string CUOTA3 { get; set; }
        public string CUOTA4 { get; set; }
        /// <summary>
        /// TIPOPERSONA through DISTRITO are plain strings with no format checks, so empty, null or
        /// malformed TELFIJO, TELMOVIL and EMAIL values pass through unchanged.
        /// </summary>
        public string TIPOPERSONA { get; set; }
        public string NOMCONYUGE { get; set; }
        public string DOCCONYUGE { get; set; }
        public string TELFIJO { get; set; }
        public string TELMOVIL { get; set; }
        public string EMAIL { get; set; }
        public string NOMREPRLEGAL { get; set; }
        public string DOCREPRLEGAL { get; set; }
        public string ESTCIVIL { get; set; }
        public string DISTRITO { get; set; }
    }
}
