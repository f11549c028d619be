/*
 * Returns Expediente rows for a number, a year (both strings) and TipoDoc.
 */
using PlataformaOnline.Models;
using System.Collections.Generic;

namespace PlataformaOnline.Interfaces
{
    public interface IExpedienteRepository
    {
        List<Expediente> ConsultarExpediente(string NroExpediente, string AnioExpediente, int TipoDoc);
    }
}
