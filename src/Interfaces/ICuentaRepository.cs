/*
 * Declares reads of Cuenta lists keyed by cod_per, a date string and a year range, two of them
 * also filtered by est_cta and cod_tri, plus one check that returns an untyped DataTable.
 */
using PlataformaOnline.Models;
using System.Collections.Generic;
using System.Data;

namespace PlataformaOnline.Interfaces
{
    public interface ICuentaRepository
    {
        List<Cuenta> ObtenerCuenta(int cod_per, string fec_pro, int est_cta, int ano_ini, int ano_fin, string cod_tri);
        List<Cuenta> ObtenerCuentaResumen(int cod_per, string fec_pro, int est_cta, int ano_ini, int ano_fin, string cod_tri);
        /// <summary>
        /// Callers that omit amnistia, prontopago or PagoSemestral pass the string "0" for each.
        /// </summary>
        List<Cuenta> ObtenerCuentaCaja(int cod_per, string fec_pro, int ano_ini, int ano_fin, string amnistia = "0", string prontopago = "0", string PagoSemestral = "0");
        DataTable ValidacionContribuyenteCoactivo(int cod_per);
    }
}
