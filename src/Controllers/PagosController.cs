/*
 * Runs a two-step card payment against a configured gateway and keeps what the second step needs
 * in the user's Session. Index gets a security token with Basic credentials, then uses it to ask
 * for a session token for the checkout button. It fills ViewBag for the view and saves the token,
 * order and operation flag in Session. Respuesta receives the form post carrying transactionToken,
 * rebuilds the order from Session and posts an authorization request with the same security token,
 * so Index must run earlier in the same session.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security;
using System.Text;
using System.Web;
using System.Web.Mvc;
using PlataformaOnline.Helpers;
using PlataformaOnline.ModelsVisa;
using Newtonsoft.Json;
using System.Net;
using System.Runtime.Serialization.Json;
using Newtonsoft.Json.Linq;
using System.Web.Configuration;

namespace PlataformaOnline.Controllers
{
    public class PagosController : Controller
    {
        /// <summary>
        /// Per-request working values; MVC builds a new controller for each request, so these are
        /// not shared between users.
        /// </summary>
        public string url;
        public double amountPay;
        public string credentials;
        public string purchasenumber;
        /// <summary>
        /// Static, so it is shared by every request in the application domain and seeded once:
        /// DateTime ticks give milliseconds since year one, and % 1000000000000 keeps the last
        /// twelve digits, e.g. 63850000000123 becomes 850000000123.
        /// </summary>
        private static long ultimoPurchaseNumber = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond % 1000000000000;

        private Helpers.Global _global = new Helpers.Global();
        private ConfiguracionVisa configuracionVisa = new ConfiguracionVisa();

        public PagosController()
        {
            // Runs on every request, because each request constructs the controller.
            _global.ValidarSesion();
        }

        public ActionResult Index()
        {
            GenerarBoton();
            return View();
        }

        private void GenerarBoton()
        {
            var preClient = new HttpClient();
            
            // Basic auth value is the Base64 of "user:password" built from the configuration.
            credentials = Convert.ToBase64String(Encoding.ASCII.GetBytes(configuracionVisa.user + ":" + configuracionVisa.password));
            amountPay = 99.45;
            // These ServicePointManager settings are process-wide and apply to every outgoing
            // connection from that point on, not only to this client.
            ServicePointManager.Expect100Continue = true;
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            ServicePointManager.DefaultConnectionLimit = 9999;

            url = "https://" + configuracionVisa.endpointurl + "/api.security/v1/security";
            preClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", credentials);

            // .Result blocks the request thread until the gateway answers.
            var response = preClient.GetAsync(url).Result;

            var responseMessage = response.Content.ReadAsStringAsync().Result;
            // The raw response body is used as the token, without parsing, and is sent back
            // unchanged as the Authorization header below and in Respuesta.
            var tokensession = responseMessage;
            try
            {
                // Respuesta reads this key back, so it must be written before the view can post
                // there.
                Session["sesionPay"] = tokensession;

                //Iniciando Sesion
                var merchantDefineData = new MerchantDefineData();
                merchantDefineData.MDD4 = "accept@cybersource.com";
                merchantDefineData.MDD21 = '1';
                merchantDefineData.MDD32 = "2234";
                merchantDefineData.MDD75 = "Registrado";
                merchantDefineData.MDD77 = 234;

                var antifraud = new Antifraud();
                var IP4Address = _global.GetIP4Address();
                Session["IP4Address"] = IP4Address;
                antifraud.clientIp = IP4Address;
                antifraud.merchantDefineData = merchantDefineData;

                var jsonReq = new SesionTokenRequest();
                jsonReq.channel = configuracionVisa.channel;
                jsonReq.amount = amountPay;
                jsonReq.recurrenceMaxAmount = 0;
                jsonReq.antifraud = antifraud;

                //Serializar objeto
                var serializedRequest = JsonConvert.SerializeObject(jsonReq);

                //URL LLAMADA
                url = "https://" + configuracionVisa.endpointurl + "/api.ecommerce/v2/ecommerce/token/session/" + configuracionVisa.merchantId;
                preClient = new HttpClient();
                // The header carries the token on its own, with no scheme prefix, which is why Add
                // is used instead of AuthenticationHeaderValue.
                preClient.DefaultRequestHeaders.Add("Authorization", tokensession);

                var content = new StringContent(serializedRequest, Encoding.UTF8, "application/json");


                response = preClient.PostAsync(url, content).Result;
                responseMessage = response.Content.ReadAsStringAsync().Result;
                try
                {
                    var model = JsonConvert.DeserializeObject<SesionTokenResponse>(responseMessage);

                    // sessionKey from the gateway is what the view's button needs to open the
                    // payment form.
                    ViewBag.sessionToken = model.sessionKey;
                    ViewBag.merchantId = configuracionVisa.merchantId;
                    ViewBag.channel = configuracionVisa.channel;
                    ViewBag.buttonSize = configuracionVisa.buttonSize;
                    ViewBag.buttonColor = configuracionVisa.buttonColor;
                    
                    ViewBag.merchantLogo = configuracionVisa.merchantLogo;
                    ViewBag.merchantName = configuracionVisa.merchantName;
                    ViewBag.formButtonColor = configuracionVisa.formButtonColor;

                    // One number after another from the site's start time in milliseconds (twelve
                    // digits at most), so each payment gets its own, also after a restart.
                    purchasenumber = System.Threading.Interlocked.Increment(ref ultimoPurchaseNumber).ToString();

                    ViewBag.purchasenumber = purchasenumber;
                    // double.ToString() follows the thread culture, giving "99.45" or "99,45"
                    // depending on it.
                    ViewBag.amount = amountPay.ToString();
                    ViewBag.recurrence = configuracionVisa.recurrence;
                    ViewBag.expirationminutes = configuracionVisa.expirationminutes;
                    ViewBag.timeouturl = configuracionVisa.timeouturl;
                    ViewBag.cardholdername = "Prueba";
                    ViewBag.cardholderlastname = "Demo";
                    ViewBag.cardholderemail = "accept@cybersource.com";
                    ViewBag.showamount = configuracionVisa.showamount;
                    ViewBag.usertoken = "";
                    ViewBag.operacion = configuracionVisa.operacion;
                
                    var order = new Order();
                    order.purchaseNumber = purchasenumber;
                    order.amount = amountPay;
                    order.currency = configuracionVisa.currency;
                    var objOrder = JsonConvert.SerializeObject(order);
                    
                    // The order is stored as JSON text; Respuesta deserializes it and adds the
                    // transaction token.
                    Session["_order"] = objOrder;
                    Session["_operacion"] = configuracionVisa.operacion;
                    Session["_merchantId"] = configuracionVisa.merchantId;
                }
                catch (WebException ex)
                {
                    var Message = ex.Message;
                }
            }
            catch (WebException ex)
            {
                var Message = ex.Message;
            }
        }   
        
        [HttpPost]
        public ActionResult Respuesta()
        {

            if (HttpContext.Request.HttpMethod == "POST")
            {
                // These Session values come from GenerarBoton; if Index never ran, order is null
                // and DeserializeObject throws.
                var tokensession = (string)Session["sesionPay"];
                var transactionToken = Request.Form["transactionToken"];
                var channel = configuracionVisa.channel;
                var order = (string)Session["_order"];
                var operacion = (string)Session["_operacion"];

                var objOrder = JsonConvert.DeserializeObject<Order>(order);
                // A fresh Order gets the stored fields plus tokenId, the token the payment form
                // posted back.
                var obj = new Order();

                obj.tokenId = transactionToken;
                obj.purchaseNumber = objOrder.purchaseNumber;
                obj.amount = objOrder.amount;
                obj.currency = objOrder.currency;

                var sponsored = new Sponsored();

                sponsored.merchantId = "555555555";
                sponsored.name = "VisaNet Peru";
                sponsored.mcci = "5211";
                sponsored.address = "Lima Peru";
                sponsored.phoneNumber = "99490070";

                var jsonReq = new AuthorizationRequest();
                jsonReq.channel = channel;
                jsonReq.captureType = "manual";
                // Exact, case-sensitive string match, so only "true" sets countable.
                jsonReq.countable = operacion == "true";
                jsonReq.order = obj;

                //Serializar objeto
                var serializedRequest = JsonConvert.SerializeObject(jsonReq);

                //URL LLAMADA
                url = "https://" + configuracionVisa.endpointurl + "/api.authorization/v3/authorization/ecommerce/" + configuracionVisa.merchantId;
                HttpClient preClient = new HttpClient();
                // Reuses the security token saved by GenerarBoton rather than requesting a new
                // one.
                preClient.DefaultRequestHeaders.Add("Authorization", tokensession);

                var content = new StringContent(serializedRequest, Encoding.UTF8, "application/json");


                var response = preClient.PostAsync(url, content).Result;
                var responseMessage = response.Content.ReadAsStringAsync().Result;
                var response1 = JsonConvert.DeserializeObject(responseMessage);
                // Json() serializes the string itself, so the client receives the gateway's JSON
                // text wrapped as a JSON string literal and must parse it again.
                return Json(responseMessage);
            }else
            {
                return HttpNotFound();
            }
        }
    }
}
