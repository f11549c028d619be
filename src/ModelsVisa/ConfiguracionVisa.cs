/*
 * Each instance reads the gateway settings once, through field initializers run at construction; a
 * key missing from appSettings leaves its field null, and every value, numbers and flags included,
 * stays a string for the caller to parse.
 */
using System.Web.Configuration;

namespace PlataformaOnline.ModelsVisa
{
    /// <summary>
    /// The card payment gateway's settings, each read from the appSettings key of its name.
    /// </summary>
    public class ConfiguracionVisa
    {
        public string user = WebConfigurationManager.AppSettings["user"];
        public string password = WebConfigurationManager.AppSettings["password"];
        public string endpointurl = WebConfigurationManager.AppSettings["endpointurl"];
        public string merchantId = WebConfigurationManager.AppSettings["merchantId"];
        public string channel = WebConfigurationManager.AppSettings["channel"];
        public string buttonSize = WebConfigurationManager.AppSettings["buttonSize"];
        public string buttonColor = WebConfigurationManager.AppSettings["buttonColor"];
        public string merchantLogo = WebConfigurationManager.AppSettings["merchantLogo"];
        public string merchantName = WebConfigurationManager.AppSettings["merchantName"];
        public string formButtonColor = WebConfigurationManager.AppSettings["formButtonColor"];
        public string recurrence = WebConfigurationManager.AppSettings["recurrence"];
        /// <summary>
        /// expirationminutes is text; turning it into a number is up to the caller, and a missing
        /// or non-numeric value is not caught here.
        /// </summary>
        public string expirationminutes = WebConfigurationManager.AppSettings["expirationminutes"];
        public string timeouturl = WebConfigurationManager.AppSettings["timeouturl"];
        /// <summary>
        /// showamount, like recurrence, stays a string rather than a bool.
        /// </summary>
        public string showamount = WebConfigurationManager.AppSettings["showamount"];
        public string operacion = WebConfigurationManager.AppSettings["operacion"];
        /// <summary>
        /// This is only the setting; Order.currency is a separate property that callers must fill
        /// themselves.
        /// </summary>
        public string currency = WebConfigurationManager.AppSettings["currency"];
    }
}
