/*
 * Implements IHomeRepository but declares no methods; its only member is a DatabaseRepository
 * field, as in the other repositories.
 */
using PlataformaOnline.Interfaces;
using PlataformaOnline.Models;
using System.Web;
using System.Data.SqlClient;
using System.Web.UI.WebControls;

namespace PlataformaOnline.Repositories
{
    public class HomeRepository : IHomeRepository
    {
        protected DatabaseRepository DB = new DatabaseRepository();

    }
}
