/*
 * Checks a user and password, returning a SqlDataReader the caller reads.
 */
using System.Data.SqlClient;

namespace PlataformaOnline.Interfaces
{
    public interface ILoginRepository
    {
        SqlDataReader IsValid(string _username, string _password);
    }
}
