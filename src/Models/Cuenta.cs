/*
 * Holds one account row with no behaviour: codes are int, amounts decimal and every date a string,
 * and each total is stored as received rather than computed from its parts.
 */
using System.Web;

namespace PlataformaOnline.Models
{
    /// <summary>
    /// A tax account row as the account procedures return it.
    /// </summary>
    public class Cuenta
    {
        /// <summary>
        /// Unset int properties stay 0, so a row without a code cannot be told apart from one whose
        /// code is 0.
        /// </summary>
        public int CUENTA_N_CODIGO { get; set; }
        public int CONTRI_N_CONSIS { get; set; }
        /// <summary>
        /// Unset strings stay null, so views and reports reading them must allow for that.
        /// </summary>
        public string CONTRI_T_NOMCOM { get; set; }
        public string DIRECC_T_DESDIR { get; set; }
        public int CUEORI_N_CODIGO { get; set; }
        public string CUEORI_T_DESORI { get; set; }
        public string CUEORI_T_DESGEN { get; set; }
        public string DETALLE { get; set; }
        public string CUEORI_T_DESESP { get; set; }
        public string CUEORI_T_TITULO { get; set; }
        public string CUEORI_T_TIPORI { get; set; }
        public int PREHIS_N_CODIGO { get; set; }
        public int PREDIO_N_CODIGO { get; set; }
        public string PREPAR_T_DESPAR { get; set; }
        public int PREDIO_N_RECIBO { get; set; }
        public string DIRPRE { get; set; }
        public int ANOFIS_N_CODIGO { get; set; }
        public string CUENTA_T_PERIOD { get; set; }
        public int TRIMUN_N_CODIGO { get; set; }
        public string TRIMUN_T_NOMTRI { get; set; }
        public string TRIMUN_T_ABRTRI { get; set; }
        public string TRIMUN_T_ABRGRU { get; set; }
        public string TRIMUN_T_NOMGRU { get; set; }
        /// <summary>
        /// CUENTA_T_FECEMI, CUENTA_T_FECVEN, CUENTA_T_FECPAG and CUENTA_T_FECACT are text, so
        /// sorting or comparing them orders by characters, not by date, unless the text format
        /// happens to sort that way.
        /// </summary>
        public string CUENTA_T_FECEMI { get; set; }
        public string CUENTA_T_FECVEN { get; set; }
        public string CUENTA_T_FECPAG { get; set; }
        public string CUENTA_T_FECACT { get; set; }
        public string PERIODO { get; set; }
        /// <summary>
        /// The CUENTA_D_ amounts are independent of the CUEDET_D_ and AMNIST_D_ sets below; nothing
        /// here keeps them consistent.
        /// </summary>
        public decimal CUENTA_D_INSNET { get; set; }
        public decimal CUENTA_D_EMINET { get; set; }
        public decimal CUENTA_D_INSOLU { get; set; }
        public decimal CUENTA_D_EMISIO { get; set; }
        public decimal CUENTA_D_REAJUS { get; set; }
        public decimal CUENTA_D_ACUMUL { get; set; }
        public decimal CUENTA_D_INTERE { get; set; }
        public decimal CUENTA_D_OTROS { get; set; }
        public decimal CUENTA_D_DESCUE { get; set; }
        /// <summary>
        /// CUENTA_D_TOTAL is a plain value: changing another amount does not change it.
        /// </summary>
        public decimal CUENTA_D_TOTAL { get; set; }
        public decimal CUEDET_D_INSOLU { get; set; }
        public decimal CUEDET_D_EMISIO { get; set; }
        public decimal CUEDET_D_REAJUS { get; set; }
        public decimal CUEDET_D_INTACU { get; set; }
        public decimal CUEDET_D_INTERE { get; set; }
        public decimal CUEDET_D_OTROS { get; set; }
        public decimal CUEDET_D_DESCUE { get; set; }
        public string CUEDET_T_FECPAG { get; set; }
        public int NUM_OPERAC { get; set; }
        public int CUEEST_N_CODIGO { get; set; }
        public int CUMOES_N_CODIGO { get; set; }
        public string CUEEST_T_DESCUE { get; set; }
        public string CUMOES_T_DESMOT { get; set; }
        public int CUESIT_N_CODIGO { get; set; }
        public string CUESIT_T_DESSIT { get; set; }
        /// <summary>
        /// Like the other decimals, the AMNIST_D_ amounts default to 0, so a row without them reads
        /// as a zero amount rather than as missing.
        /// </summary>
        public decimal AMNIST_D_INSOLU { get; set; }
        public decimal AMNIST_D_EMISIO { get; set; }
        public decimal AMNIST_D_INTERE { get; set; }
        public decimal AMNIST_D_REAJUS { get; set; }
        public decimal AMNIST_D_ACUMUL { get; set; }
        public decimal AMNIST_D_OTROS { get; set; }
        /// <summary>
        /// AMNIST_D_TOTAL is stored, not summed from the six AMNIST_D_ fields above it.
        /// </summary>
        public decimal AMNIST_D_TOTAL { get; set; }
        public string M { get; set; }
        /// <summary>
        /// These CUENTA_D_DES amounts are separate from CUENTA_D_DESCUE; no code here relates them.
        /// </summary>
        public decimal CUENTA_D_DESINS { get; set; }
        public decimal CUENTA_D_DESEMI { get; set; }
        public decimal CUENTA_D_DESINT { get; set; }
        public decimal CUENTA_D_DESREA { get; set; }
        public decimal CUENTA_D_DESACU { get; set; }
        public decimal CUENTA_D_DESOTR { get; set; }
        public int DESMAS_N_CODIGO { get; set; }
        /// <summary>
        /// CONTRI_T_COACTIVO is a string, not a bool, so it holds whatever text the source
        /// supplies.
        /// </summary>
        public string CONTRI_T_COACTIVO { get; set; }
    }
}
