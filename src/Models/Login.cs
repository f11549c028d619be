using System.ComponentModel.DataAnnotations;
using System.Web;

namespace PlataformaOnline.Models
{
    /// <summary>
    /// The sign-in form: the taxpayer code and the password.
    /// </summary>
    public class Login
    {
        [Required(ErrorMessage = "Ingrese su usuario.")]
        public string USUARIO { get; set; }
        [Required(ErrorMessage = "Ingrese su contraseña.")]
        public string PASSWORD { get; set; }
    }
}
