/*
 * A plain data row: only FEC_RECEPCION may be null, while FEC_DERIVACION and FEC_RECIBIDO are
 * non-nullable and read DateTime.MinValue when never set.
 */
using System;
using System.Web;

namespace PlataformaOnline.Models
{
    /// <summary>
    /// One routing step of a case file.
    /// </summary>
    public class Expediente
    {
        public int ID_DOCUMENTO { get; set; }
        public int ID_CORRELATIVO { get; set; }
        public string TIPO_DOCUMENTO { get; set; }
        public string ID_NRO_DOCUMENTO { get; set; }
        public string REMITENTE { get; set; }
        public DateTime? FEC_RECEPCION { get; set; }
        public string ASUNTO { get; set; }
        public string EXPEDIENTE { get; set; }
        public int ID_DESDE { get; set; }
        public string DESDE { get; set; }
        /// <summary>
        /// ID_HACIA is a string while ID_DESDE is an int, so comparing the two ends of a step needs
        /// a conversion.
        /// </summary>
        public string ID_HACIA { get; set; }
        public string HACIA { get; set; }
        public string TIPO { get; set; }
        public string ID_ESTADO { get; set; }
        public string ESTADO { get; set; }
        public DateTime FEC_DERIVACION { get; set; }
        public DateTime FEC_RECIBIDO { get; set; }
        public int AVANCES { get; set; }
    }
}
