/*
 * Runs once at application start, registering MVC areas and then the URL routes that RouteConfig
 * defines.
 */
using System;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;

namespace PlataformaOnline
{
    public class MvcApplication : System.Web.HttpApplication
    {
        protected void Application_Start()
        {
            AreaRegistration.RegisterAllAreas();
            RouteConfig.RegisterRoutes(RouteTable.Routes);
        }

        void Session_start(object sender, EventArgs e)
        {
        }
    }
}
