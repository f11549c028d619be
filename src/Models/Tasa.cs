/*
 * Holds one fee record as plain settable properties, with no logic or validation of its own.
 */
using System.Web;

namespace PlataformaOnline.Models
{
    /// <summary>
    /// A municipal fee of a fiscal year.
    /// </summary>
    public class Tasa
    {
        public int TASA_N_CODIGO { get; set; }
        public int ANOFIS_N_CODIGO { get; set; }
        public int PROCES_N_CODIGO { get; set; }
        public int CLAPRE_N_CODIGO { get; set; }
        public string TASA_T_DESTAS { get; set; }
        /// <summary>
        /// Decimal keeps amounts such as 0.10 exact, with no binary rounding error.
        /// </summary>
        public decimal TASA_D_VALTAS { get; set; }
        public int TASA_F_ACTIVO { get; set; }
    }
}
