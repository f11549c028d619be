/*
 * Serves the Rentas view, but its constructor checks the session first, so requests without a
 * signed-in user never reach Index.
 */
using PlataformaOnline.Helpers;
using System.Web.Mvc;

namespace PlataformaOnline.Controllers
{
    public class RentasController : Controller
    {
        private Global _global = new Global();

        public RentasController()
        {
            _global.ValidarSesion();
        }

        // GET: Rentas
        public ActionResult Index()
        {
            return View();
        }
    }
}
