/*
 * Empty class: it declares no members and holds no data.
 */
using System.Web;

namespace PlataformaOnline.Models
{
    public class Contribuyentes
    {
    }
}
