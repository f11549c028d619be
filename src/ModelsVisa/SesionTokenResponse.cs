/*
 * Reply of the session token call, holding only sessionKey.
 */
namespace PlataformaOnline.ModelsVisa
{
    public class SesionTokenResponse
    {
        public string sessionKey { get; set; }
    }
}
