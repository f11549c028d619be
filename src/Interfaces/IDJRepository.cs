/*
 * Reads a person's HojaResu sheets, then PredioUnico rows for one sheet code.
 */
using PlataformaOnline.Models;
using System.Collections.Generic;

namespace PlataformaOnline.Interfaces
{
    public interface IDJRepository
    {
        List<HojaResu> ObtenerHojaResu(int cod_per);
        List<PredioUnico> ObtenerPUHR(int cod_hojaresu);
    }
}
