using System.Web;

namespace PlataformaOnline.Models
{
    /// <summary>
    /// An office that handles administrative procedures.
    /// </summary>
    public class TupaOficina
    {
        public string Oficina { get; set; }
    }
}
