using Microsoft.Reporting.WebForms;
using System;
using System.Net;
using System.Net.Sockets;
using System.Web;

namespace PlataformaOnline.Helpers
{
    public class Global
    {
        /// <summary>
        /// Without a signed-in user the browser is sent to the sign-in page and the request ends
        /// here, so no action of the calling controller runs. The redirect is flushed, and nothing
        /// after it sent, before the request ends: under Mono, MVC can wrap the end of the request,
        /// raised in a controller's constructor, into an error page that would replace it.
        /// </summary>
        public void ValidarSesion()
        {
            HttpContext context = HttpContext.Current;
            if (context.Session["Usuario"] == null)
            {
                context.Response.Redirect("~/Home/Login", false);
                context.Response.Flush();
                context.Response.SuppressContent = true;
                context.Response.End();
            }
        }

        /// <summary>
        /// The client's IPv4 address, or an empty string when it has none.
        /// </summary>
        public string GetIP4Address()
        {
            foreach (IPAddress IPA in Dns.GetHostAddresses(HttpContext.Current.Request.UserHostAddress))
            {
                if (IPA.AddressFamily == AddressFamily.InterNetwork)
                {
                    return IPA.ToString();
                }
            }
            return String.Empty;
        }

        /// <summary>
        /// Renders the .rdlc at reportPath as PDF with data as its data set dataSetName.
        /// </summary>
        public void GenerarPdf(string dataSetName, object data, string reportPath, out Byte[] bytes, out string mimeType)
        {
            LocalReport localReport = new LocalReport();
            localReport.ReportPath = reportPath;
            localReport.DataSources.Add(new ReportDataSource(dataSetName, data));
            bytes = localReport.Render("PDF");
            mimeType = "application/pdf";
        }
    }
}
