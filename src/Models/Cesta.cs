/*
 * Data holder of four string fields and two decimal amounts, Cantidad and Deuda, with no logic or
 * checks.
 */
using System.Web;

namespace PlataformaOnline.Models
{
    public class Cesta
    {
        public string CodigoCuenta { get; set; }
        public string Accion { get; set; }
        public string Concepto { get; set; }
        public string Periodo { get; set; }
        public decimal Cantidad { get; set; }
        public decimal Deuda { get; set; }
    }
}
