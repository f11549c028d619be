/*
 * Data only: CONTRI_N_CONSIS is a string here though Cuenta and CuentaPagada keep it as an int,
 * and ESTUPA reads false when never set.
 */
using System.Web;

namespace PlataformaOnline.Models
{
    /// <summary>
    /// A cash receipt of a taxpayer.
    /// </summary>
    public class ReciboCaja
    {
        public int PAGO_N_CODIGO { get; set; }
        public int PAGO_N_NUMOPE { get; set; }
        public int PAGO_N_NUMCOM { get; set; }
        public string CONTRI_N_CONSIS { get; set; }
        public string CONTRIBUYENTE { get; set; }
        public string PAGO_T_FECPAG { get; set; }
        public string PAGO_T_HORPAG { get; set; }
        public string ESTADO { get; set; }
        /// <summary>
        /// PAGO_D_MONTOT is stored as given, not summed from CuentaPagada lines.
        /// </summary>
        public decimal PAGO_D_MONTOT { get; set; }
        public bool ESTUPA { get; set; }
        public string USUARI_T_CODUSU { get; set; }
        public string CAJA_T_DESCAJ { get; set; }
        public string CONCEPTO { get; set; }
        public string PAGTIP_T_DESTIP { get; set; }
    }
}
