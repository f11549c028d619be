/*
 * Plain data holder: a nullable integer code, an integer code and two strings, with no behavior.
 */
using System.Web;

namespace PlataformaOnline.Models
{
    public class Caja
    {
        public int? CAAPCI_N_CODIGO { get; set; }
        public int CAJUSU_N_CODIGO { get; set; }
        public string CAAPCI_F_ACTIVO { get; set; }
        public string CAAPCI_T_FECAPE{ get; set; }
    }
}
