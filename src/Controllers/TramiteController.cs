/*
 * Looks up case files from posted search fields and renders the first match as a partial view, and
 * also serves the same sheet PDF download as the DJ controller. GetData fills defaults for blank
 * fields before querying. HR checks the requested sheet against the first declaration of the
 * session user.
 */
using PlataformaOnline.Helpers;
using PlataformaOnline.Models;
using PlataformaOnline.Repositories;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace PlataformaOnline.Controllers
{
    public class TramiteController : Controller
    {
        private Global _global = new Global();

        // GET: Tramite
        public ActionResult Index()
        {
            return View();
        }

        [HttpPost]
        public ActionResult GetData()
        {
            ExpedienteRepository obj = new ExpedienteRepository();

            // A field counts as blank when absent or empty; whitespace alone is not treated as
            // blank.
            var tipodocVacio = Request.Form["tipodoc"] == null || Request.Form["tipodoc"] == "";

            var anioVacio = Request.Form["anio"] == null || Request.Form["anio"] == "";

            var expedienteVacio = Request.Form["expediente"] == null || Request.Form["expediente"] == "";

            // Blank fields default to an empty case number, the current year and document type 1.
            // For example, posting only expediente=123 queries ("123", current year, 1). A
            // non-numeric tipodoc makes int.Parse throw.
            List<Expediente> expedienteList = obj.ConsultarExpediente(!expedienteVacio ? Request.Form["expediente"] : "", !anioVacio ? Request.Form["anio"] : DateTime.Now.Year.ToString(), int.Parse(!tipodocVacio ? Request.Form["tipodoc"] : "1"));

            // The full list goes to the view, while the single fields set below describe only the
            // first result.
            ViewBag.Expedientes = expedienteList;

            if (expedienteList.Count == 0 || expedienteList == null)
            {
                // Empty strings let the partial view render when nothing matched.
                ViewBag.Remitente = "";
                ViewBag.Expediente = "";
                ViewBag.Tipo = "";
                ViewBag.FechaRecepcion = "";
                ViewBag.Asunto = "";
            }
            else 
            {

                ViewBag.Remitente = expedienteList.FirstOrDefault().REMITENTE;
                ViewBag.Expediente = expedienteList.FirstOrDefault().EXPEDIENTE;
                ViewBag.Tipo = expedienteList.FirstOrDefault().TIPO_DOCUMENTO;
                // The reception date is nullable; a missing date shows as an empty string,
                // otherwise as day/month/year.
                ViewBag.FechaRecepcion = expedienteList.FirstOrDefault().FEC_RECEPCION == null ? "" : expedienteList.FirstOrDefault().FEC_RECEPCION.Value.ToString("dd/MM/yyyy");
                ViewBag.Asunto = expedienteList.FirstOrDefault().ASUNTO;
            }

           

            // Returns only the Expediente partial, not a full layout page.
            return PartialView("Expediente");
        }

        public ActionResult HR(int id = 0)
        {
            DJRepository obj = new DJRepository();
            int Usuario = Convert.ToInt32(Session["Usuario"]);

            List<HojaResu> dj = obj.ObtenerHojaResu(Usuario);
            // Same ownership rule as in DJController: only the id of the user's first sheet yields
            // a PDF.
            if (dj.Count > 0 && dj[0].HORE_P_inCODHOJ == id)
            {
                List<PredioUnico> pu = obj.ObtenerPUHR(id);

                Byte[] bytes;
                string mimeType;
                _global.GenerarPdf("DSetHr", pu, Server.MapPath("~/Reports/rptHR.rdlc"), out bytes, out mimeType);

                return File(bytes, mimeType);
            }
            else
            {
                // The fallback goes to the DJ controller's Index, not to this controller.
                return RedirectToAction("Index", "DJ");
            }
        }

    }
}
