using System.Web;

namespace PlataformaOnline.Models
{
    /// <summary>
    /// An administrative procedure, with one of its requirements in the detail query.
    /// </summary>
    public class Tupa
    {
        public int CODIGO_TUPA { get; set; }
        public string DESCRIPCION_TUPA { get; set; }
        public string OFICINA { get; set; }
        public int PLAZO { get; set; }
        public decimal MONTO_TUPA { get; set; }
        public int FLAG_TUPA { get; set; }
        public int CODIGO_REQUISITO { get; set; }
        public string DESCRIPCION_REQUISITO { get; set; }
        public decimal MONTO_REQUISITO { get; set; }
        public int FLAG_REQUISITO { get; set; }
        public string Oficina { get; set; }
    }
}
