/*
 * Data only: amounts are decimal, and the year and date are strings; PredioUnico repeats
 * HORE_P_inCODHOJ, so its rows can be matched to a sheet.
 */
using System.Web;

namespace PlataformaOnline.Models
{
    /// <summary>
    /// Summary sheet of a sworn property declaration.
    /// </summary>
    public class HojaResu
    {
        public int HORE_P_inCODHOJ { get; set; }
        public string ANIO_P_chCODANO { get; set; }
        public int PERS_P_inCODPER { get; set; }
        public string PERS_chNOMCOM { get; set; }
        public string HORE_chFECREC { get; set; }
        public string MODE_chDESMOT { get; set; }
        public decimal HORE_deBASNET { get; set; }
        public decimal HORE_deIMPANU { get; set; }
        public decimal HORE_deIMPTRI { get; set; }
    }
}
