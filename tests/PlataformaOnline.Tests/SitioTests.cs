/*
 * Checks the site end to end over HTTP through Navegador, against the same known rows the data
 * tests use. The tests cover the home page, the redirect of protected pages to /Home/Login without
 * a session, login outcomes, logout, the declaration page and its PDF sheet, file lookup, the
 * card-payment reply and receipts. Each test builds its own browsers, so no session carries over
 * from another test. A second Navegador is used wherever a check needs a browser with no session
 * or with another taxpayer's.
 */
using System;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace PlataformaOnline.Tests
{
    /// <summary>
    /// The site's jobs over HTTP, as a taxpayer's browser uses them, with the rows of Datos.sql.
    /// </summary>
    public class SitioTests
    {
        /// <summary>
        /// Refusal text the login page is expected to show for a wrong password or an unknown user.
        /// </summary>
        private const string Rechazo = "La información de inicio de sesión es incorrecta.";

        [Fact]
        public void PortadaSeMuestra()
        {
            var navegador = new Navegador();
            var respuesta = navegador.Get("/");
            Assert.Equal(HttpStatusCode.OK, respuesta.StatusCode);
            Assert.Contains("Plataforma Online", navegador.Texto(respuesta));
        }

        [Fact]
        public void SinSesionLasPaginasProtegidasVanAlLogin()
        {
            var navegador = new Navegador();
            foreach (var ruta in new[] { "/DJ/Index", "/Reportes/Index", "/Pagos/Index", "/Rentas/Index" })
            {
                var respuesta = navegador.Get(ruta);
                Assert.Equal(HttpStatusCode.Found, respuesta.StatusCode);
                // EndsWith accepts a relative or an absolute Location alike.
                Assert.EndsWith("/Home/Login", Navegador.Destino(respuesta));
            }
        }

        [Fact]
        public void IngresoConClaveCorrectaIncorrectaOVacia()
        {
            var navegador = new Navegador();
            var ahora = DateTime.Now;
            var correcta = navegador.Ingresar("1001", "clave123");
            // After 23:40 even the correct password is expected to be refused, so only the refusal
            // is checked then.
            if (ahora.Hour == 23 && ahora.Minute > 40)
            {
                Assert.Contains(Rechazo, navegador.Texto(correcta));
                return;
            }
            Assert.Equal(HttpStatusCode.Found, correcta.StatusCode);
            // A successful login answers 302 to /Rentas, and the session cookie it sets is what
            // lets /Home/Home show the name.
            Assert.EndsWith("/Rentas", Navegador.Destino(correcta));
            Assert.Contains("JUAN PEREZ", navegador.Texto(navegador.Get("/Home/Home")));

            // A fresh browser, so the earlier session cookie cannot mask a refusal.
            var otro = new Navegador();
            Assert.Contains(Rechazo, otro.Texto(otro.Ingresar("1001", "equivocada")));
            Assert.Contains(Rechazo, otro.Texto(otro.Ingresar("abc", "clave123")));
            // An empty password gets a validation message and the login form back, with the
            // USUARIO field present.
            var vacia = otro.Texto(otro.Ingresar("1001", ""));
            Assert.Contains("Ingrese su contraseña.", vacia);
            Assert.Contains("name=\"USUARIO\"", vacia);
            // None of the failed attempts left a session, so a protected page still redirects.
            Assert.Equal(HttpStatusCode.Found, otro.Get("/DJ/Index").StatusCode);
        }

        [Fact]
        public void RentasSaludaAlContribuyente()
        {
            var navegador = Navegador.Conectado();
            var respuesta = navegador.Get("/Rentas/Index");
            Assert.Equal(HttpStatusCode.OK, respuesta.StatusCode);
            Assert.Contains("JUAN PEREZ", navegador.Texto(respuesta));
        }

        [Fact]
        public void CerrarSesionVuelveAlLogin()
        {
            var navegador = Navegador.Conectado();
            var salida = navegador.Get("/Home/Logout");
            Assert.EndsWith("/Home/Login", Navegador.Destino(salida));
            Assert.EndsWith("/Home/Login", Navegador.Destino(navegador.Get("/DJ/Index")));
        }

        [Fact]
        public void DeclaracionMuestraHojaYPredios()
        {
            var navegador = Navegador.Conectado();
            var texto = navegador.Texto(navegador.Get("/DJ/Index"));
            // 1001's page links sheet 501 and lists both property addresses. 1002 has no
            // declaration but still gets 200, with no sheet link.
            Assert.Contains("/DJ/HR/501", texto);
            Assert.Contains("AV. LOS PINOS 123", texto);
            Assert.Contains("JR. LIMA 456", texto);

            var sinDeclaracion = Navegador.Conectado("1002", "otra456");
            var vacia = sinDeclaracion.Get("/DJ/Index");
            Assert.Equal(HttpStatusCode.OK, vacia.StatusCode);
            Assert.DoesNotContain("/DJ/HR/", sinDeclaracion.Texto(vacia));
        }

        [Fact]
        public void HojaResumenSoloDeLaPrimeraDeclaracion()
        {
            var navegador = Navegador.Conectado();
            var sinDeclaracion = Navegador.Conectado("1002", "otra456");
            foreach (var controlador in new[] { "DJ", "Tramite" })
            {
                // Both DJ and Tramite serve the sheet at HR/{id}. For its owner, 501 is a PDF.
                // 502, and 501 requested by another taxpayer, both redirect to /DJ.
                var pdf = navegador.Get("/" + controlador + "/HR/501");
                Assert.Equal("application/pdf", pdf.Content.Headers.ContentType.MediaType);
                // The address is expected to appear as plain text in the PDF bytes, so reading the
                // body as a string is enough to find it.
                var contenido = pdf.Content.ReadAsStringAsync().Result;
                Assert.StartsWith("%PDF", contenido);
                Assert.Contains("AV. LOS PINOS 123", contenido);
                Assert.EndsWith("/DJ", Navegador.Destino(navegador.Get("/" + controlador + "/HR/502")));
                Assert.EndsWith("/DJ", Navegador.Destino(sinDeclaracion.Get("/" + controlador + "/HR/501")));
            }
        }

        [Fact]
        public void ExpedienteConYSinCoincidencia()
        {
            var navegador = new Navegador();
            // The lookup needs no login, and the empty tipodoc is sent as a field rather than left
            // out.
            var hallado = navegador.Texto(navegador.Post("/Tramite/GetData", "expediente", "00123", "anio", "2024", "tipodoc", ""));
            Assert.Contains("MARIA LOPEZ", hallado);
            Assert.Contains("05/03/2024", hallado);
            Assert.Contains("SUBGERENCIA DE FISCALIZACION", hallado);
            // The date must not fall back to DateTime's default, which would print as 01/01/0001.
            Assert.DoesNotContain("01/01/0001", hallado);

            var vacio = navegador.Post("/Tramite/GetData", "expediente", "99999", "anio", "", "tipodoc", "");
            Assert.Equal(HttpStatusCode.OK, vacio.StatusCode);
            // With no match, the page still renders with an empty Remitente value instead of an
            // error.
            Assert.Contains("Remitente: </p>", navegador.Texto(vacio));
        }

        [Fact]
        public void PagoConTarjetaNoAutorizadoPorLaPasarela()
        {
            var navegador = Navegador.Conectado();
            var boton = navegador.Texto(navegador.Get("/Pagos/Index"));
            // Groups[1].Value is an empty string when the pattern misses, which is why the
            // NotEqual checks below are needed.
            var sesion = Regex.Match(boton, "data-sessiontoken=\"([^\"]+)\"").Groups[1].Value;
            var pedido = Regex.Match(boton, "data-purchasenumber=\"(\\d+)\"").Groups[1].Value;
            Assert.NotEqual("", sesion);
            Assert.NotEqual("", pedido);

            // The token TK-PRUEBA is expected to be declined. The reply must show the purchase
            // number taken from the button, the amount 99.45 and the Not Authorized text.
            var respuesta = navegador.Texto(navegador.Post("/Pagos/Respuesta", "transactionToken", "TK-PRUEBA"));
            Assert.Contains(pedido, respuesta);
            Assert.Contains("99.45", respuesta);
            Assert.Contains("Not Authorized", respuesta);
        }

        [Fact]
        public void RecibosSoloDeCajaOnlineYSuDetalle()
        {
            var navegador = Navegador.Conectado();
            var lista = navegador.Texto(navegador.Get("/Reportes/Index"));
            var enlaces = Regex.Matches(lista, "Recibo\\?idPago=(\\d+)");
            // Exactly one receipt link is expected on 1001's list.
            Assert.Single(enlaces);

            var recibo = navegador.Texto(navegador.Get("/Reportes/Recibo?idPago=" + enlaces[0].Groups[1].Value));
            // The two discount lines, 1.50 and 2.25, add up to the 3.75 total shown.
            Assert.Contains("1.50", recibo);
            Assert.Contains("2.25", recibo);
            Assert.Contains("Descuento total: 3.75", recibo);
            // An unknown payment id answers 404, and so does 1001's receipt when requested by
            // 1002.
            Assert.Equal(HttpStatusCode.NotFound, navegador.Get("/Reportes/Recibo?idPago=987654").StatusCode);
            var otro = Navegador.Conectado("1002", "otra456");
            Assert.Equal(HttpStatusCode.NotFound, otro.Get("/Reportes/Recibo?idPago=" + enlaces[0].Groups[1].Value).StatusCode);
        }
    }
}
