/*
 * Serves pages listing and showing cash payment receipts for the contributor whose code is stored
 * in Session["Usuario"]. The constructor calls ValidarSesion before any action runs. Index lists
 * only receipts recorded under user "CAJAONLINE". Recibo loads one payment's detail rows, checks
 * that they belong to the contributor and passes them to the view through ViewBag. Any exception
 * in either action returns a 404.
 */
using Microsoft.Reporting.WebForms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PlataformaOnline.Helpers;
using PlataformaOnline.Models;
using PlataformaOnline.Repositories;
using System;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.Mvc;

namespace PlataformaOnline.Controllers
{
    public class ReportesController : Controller
    {
        Global _global = new Global();

        public ReportesController()
        {
            _global.ValidarSesion();
        }
        // GET: Reportes
        public ActionResult Index()
        {
            try
            {

                var _reporteRepository = new ReporteRepository();

                // A missing or non-numeric session value throws here, which the catch turns into a
                // 404.
                int codigoContribuyente = int.Parse(Session["Usuario"].ToString());


                ViewBag.ReporteRecibos = _reporteRepository.ListarReciboCaja(codigoContribuyente).Where(w => w.USUARI_T_CODUSU == "CAJAONLINE");

                return View();
            }
            catch (Exception)
            {
                return HttpNotFound();
            }
        }
        
        public ActionResult Recibo(int idPago)
        {
            try
            {
                int codigoContribuyente = int.Parse(Session["Usuario"].ToString());

                var _cajaRepository = new CajaRepository();

                var detalle = _cajaRepository.ReporteCaja(idPago);
                // One row owned by another contributor rejects the whole receipt. An empty result
                // passes this check, but the FirstOrDefault dereferences below then throw, which
                // also gives a 404.
                if (detalle.Any(s => s.CONTRI_N_CONSIS != codigoContribuyente))
                {
                    return HttpNotFound();
                }

                ViewBag.CodigoContribuyente = codigoContribuyente;
                ViewBag.DatosDetalle = detalle;
                // Discounts are summed over all rows, so rows with 2.50 and 1.00 give 3.50.
                ViewBag.Descuento = detalle.Sum(s => s.CUEDET_D_DESCUE);
                // Header fields come from the first row only.
                ViewBag.NumMovimiento = detalle.FirstOrDefault().PAGO_T_NUMCOM;
                ViewBag.Tarjeta = detalle.FirstOrDefault().PAGO_T_NUMDOC;
                ViewBag.NumOperacion = detalle.FirstOrDefault().PAGO_N_NUMOPE.ToString();
                ViewBag.Contribuyente = detalle.FirstOrDefault().CONTRI_T_NOMCOM;
                ViewBag.Fecha = detalle.FirstOrDefault().PAGO_T_FECPAG;
                ViewBag.CodigoPago = idPago;

                return View();
            }
            catch (Exception)
            {
                return HttpNotFound();
            }
        }
    }
}
