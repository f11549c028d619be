/*
 * Searches Tupa rows by text and office, gets detail rows by code, lists offices.
 */
using PlataformaOnline.Models;
using System.Collections.Generic;

namespace PlataformaOnline.Interfaces
{
    public interface ITupaRepository
    {
        List<Tupa> ConsultarTupa(string Tupa, string AreaOficina);
        List<Tupa> ConsultarTupaDetalle(int Codigo);
        List<TupaOficina> Oficinas();
    }
}
