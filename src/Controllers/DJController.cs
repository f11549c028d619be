/*
 * Serves the signed-in user's declarations: Index loads their summary sheets plus the property
 * rows of the first sheet, and HR renders that first sheet as a PDF report. The constructor runs
 * the session check before any action, and both actions read the user id from session.
 */
using PlataformaOnline.Helpers;
using PlataformaOnline.Models;
using PlataformaOnline.Repositories;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using System.Web.UI;

namespace PlataformaOnline.Controllers
{
    public class DJController : Controller
    {
        private Global _global = new Global();

        public DJController()
        {
            _global.ValidarSesion();
        }

        // GET: DJ
        public ActionResult Index()
        {
            DJRepository obj = new DJRepository();
            // A missing session value converts to 0 here, so the lookup then runs for user 0.
            int Usuario = Convert.ToInt32(Session["Usuario"]);
            ViewBag.DJ = obj.ObtenerHojaResu(Usuario);
            // The view lists property rows for the first declaration's sheet only; with no
            // declaration it lists none.
            ViewBag.HR = ViewBag.DJ.Count > 0 ? obj.ObtenerPUHR(ViewBag.DJ[0].HORE_P_inCODHOJ) : new List<PredioUnico>();
            return View();
        }

        public ActionResult HR(int id = 0)
        {
            DJRepository obj = new DJRepository();
            int Usuario = Convert.ToInt32(Session["Usuario"]);

            List<HojaResu> dj = obj.ObtenerHojaResu(Usuario);
            // Only the first sheet in the user's own list can be downloaded; any other id
            // redirects to Index.
            if (dj.Count > 0 && dj[0].HORE_P_inCODHOJ == id)
            {
                List<PredioUnico> pu = obj.ObtenerPUHR(id);

                Byte[] bytes;
                string mimeType;
                // Renders the property rows through the rptHR report under dataset name DSetHr;
                // the bytes and MIME type come back through out parameters.
                _global.GenerarPdf("DSetHr", pu, Server.MapPath("~/Reports/rptHR.rdlc"), out bytes, out mimeType);

                return File(bytes, mimeType);
            }
            else
            {
                return RedirectToAction("Index", "DJ");
            }
        }
    }
}
