/*
 * Holds one paid detail line with no behaviour; amounts are decimal, dates and times are separate
 * strings, and CUEDET_D_TOTAL is stored as given rather than summed.
 */
using System.Web;

namespace PlataformaOnline.Models
{
    /// <summary>
    /// One paid detail line of a cash receipt.
    /// </summary>
    public class CuentaPagada
    {
        public int CONTRI_N_CONSIS { get; set; }
        public string CONTRI_T_NOMCOM { get; set; }
        public string DIRECC_T_DIRCON { get; set; }
        public int PREDIO_N_CODIGO { get; set; }
        public string DIRECC_T_DIRPRE { get; set; }
        public string TRIMUN_T_NOMTRI { get; set; }
        public int ANOFIS_N_CODIGO { get; set; }
        public string CUENTA_T_PERIOD { get; set; }
        /// <summary>
        /// PAGO_T_NUMCOM is a string here, while ReciboCaja keeps PAGO_N_NUMCOM as an int, so
        /// matching the two needs a conversion.
        /// </summary>
        public string PAGO_T_NUMCOM { get; set; }
        public decimal CUEDET_D_INSOLU { get; set; }
        public decimal CUEDET_D_EMISIO { get; set; }
        public decimal CUEDET_D_REAJUS { get; set; }
        public decimal CUEDET_D_INTACU { get; set; }
        public decimal CUEDET_D_INTERE { get; set; }
        public decimal CUEDET_D_OTROS { get; set; }
        public decimal CUEDET_D_DESCUE { get; set; }
        public decimal CUEDET_D_TOTAL { get; set; }
        public int USUARI_N_CODIGO { get; set; }
        public string USUARI_T_CODUSU { get; set; }
        /// <summary>
        /// Date and time arrive as two strings, CUEDET_T_FECPAG and CUEDET_T_HORPAG; combining them
        /// into one DateTime is left to the caller.
        /// </summary>
        public string CUEDET_T_FECPAG { get; set; }
        public string CUEDET_T_HORPAG { get; set; }
        public int PREHIS_N_CODIGO { get; set; }
        public string TRIMUN_T_NOMGRU { get; set; }
        public string TRIMUN_T_ABRGRU { get; set; }
        /// <summary>
        /// PAGO_N_NUMOPE is an int here as in ReciboCaja, so lines and receipts can be compared on
        /// it directly.
        /// </summary>
        public int PAGO_N_NUMOPE { get; set; }
        public string TASA_T_DESTAS { get; set; }
        public int ccodser { get; set; }
        public decimal CUEDET_D_PREUNI { get; set; }
        public int CUEDET_N_CANTSA { get; set; }
        public string PAGO_T_OBSERV { get; set; }
        public string PAGO_T_FECPAG { get; set; }
        public string PAGO_T_HORPAG { get; set; }
        public string PAGO_T_NUMDOC { get; set; }
    }
}
