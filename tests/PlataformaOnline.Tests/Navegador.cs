/*
 * Drives the running site over HTTP like one browser. The handler's cookie container carries the
 * session cookie from request to request. Redirects are not followed, so tests can read the 302
 * status and its Location header.
 */
using System.Collections.Generic;
using System.Configuration;
using System.Net;
using System.Net.Http;

namespace PlataformaOnline.Tests
{
    /// <summary>
    /// A browser session against the running site: keeps its cookies and does not follow redirects.
    /// </summary>
    public class Navegador
    {
        private readonly HttpClient cliente;

        public Navegador()
        {
            var handler = new HttpClientHandler { AllowAutoRedirect = false, CookieContainer = new CookieContainer() };
            cliente = new HttpClient(handler) { BaseAddress = new System.Uri(ConfigurationManager.AppSettings["sitio"]) };
        }

        public HttpResponseMessage Get(string ruta)
        {
            // .Result blocks until the response arrives, which keeps every test synchronous.
            return cliente.GetAsync(ruta).Result;
        }

        public HttpResponseMessage Post(string ruta, params string[] campos)
        {
            var valores = new List<KeyValuePair<string, string>>();
            // campos is read as name/value pairs; an odd count makes campos[i + 1] throw
            // IndexOutOfRangeException.
            for (int i = 0; i < campos.Length; i += 2)
            {
                valores.Add(new KeyValuePair<string, string>(campos[i], campos[i + 1]));
            }
            return cliente.PostAsync(ruta, new FormUrlEncodedContent(valores)).Result;
        }

        public string Texto(HttpResponseMessage respuesta)
        {
            // Decoding entities lets assertions match accented text such as "información", however
            // the page encodes it.
            return WebUtility.HtmlDecode(respuesta.Content.ReadAsStringAsync().Result);
        }

        public static string Destino(HttpResponseMessage respuesta)
        {
            return respuesta.Headers.Location == null ? null : respuesta.Headers.Location.OriginalString;
        }

        public HttpResponseMessage Ingresar(string usuario, string clave)
        {
            return Post("/Home/Login", "USUARIO", usuario, "PASSWORD", clave);
        }

        public static Navegador Conectado(string usuario = "1001", string clave = "clave123")
        {
            var navegador = new Navegador();
            // The login response is not checked, so a failed login still returns a browser, just
            // without a session.
            navegador.Ingresar(usuario, clave);
            return navegador;
        }
    }
}
