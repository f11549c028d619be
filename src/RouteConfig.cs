/*
 * Maps incoming URLs to controller actions, leaving .axd handler requests alone.
 */
using System;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;

namespace PlataformaOnline
{
    public class RouteConfig
    {
        public static void RegisterRoutes(RouteCollection routes)
        {
            routes.IgnoreRoute("{resource}.axd/{*pathInfo}");

            // With these defaults a bare "/" resolves to Home/Index, and id may be left off.
            routes.MapRoute(
                "Default", // Route name
                "{controller}/{action}/{id}", // URL with parameters
                new { controller = "Home", action = "Index", id = UrlParameter.Optional } // Parameter defaults
            );
        }
    }
}
