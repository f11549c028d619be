/*
 * Runs sign-in and sign-out against ASP.NET session state, where a non-null Session["Usuario"]
 * marks a signed-in user. The POST Login first checks the clock, then validates the model and asks
 * LoginRepository for matching rows. On a match it fills several session keys and redirects to
 * Rentas/Index. Failed credentials, the late-evening window and any exception all add the same
 * generic model error and redisplay the form. Logout drops the session and returns to the login
 * page.
 */
using PlataformaOnline.Models;
using PlataformaOnline.Repositories;
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.Mvc;

namespace PlataformaOnline.Controllers
{
    public class HomeController : Controller
    {
        public ActionResult Index()
        {
            return View();
        }

        public ActionResult Home()
        {
            // Of the actions here, only Home sends anonymous users to Login.
            if (Session["Usuario"] == null)
            { return RedirectToAction("Login", "Home"); }
            else
            {
                return View();
            }
        }

        [HttpGet]
        public ActionResult Login()
        {
            if (Session["Usuario"] == null)
            {
                return View();
            }
            else
            {
                // A user who is already signed in is sent to Index instead of the form.
                return RedirectToAction("Index", "Home");
            }
        }
        

        [HttpPost]
        public ActionResult Login(Login Login)
        {
            try{
                // "HH" is the 24-hour clock, 0 to 23. At 23:45, hora is 23 and minuto is 45, so
                // sign-in is refused. At 23:40, minuto is not above 40, so sign-in proceeds.
                int hora = int.Parse(DateTime.Now.ToString("HH"));
                int minuto = int.Parse(DateTime.Now.ToString("mm"));

                if (hora == 23)
                {
                    if (minuto > 40 && minuto < 60)
                    {
                        ModelState.AddModelError("", "La información de inicio de sesión es incorrecta.");
                    }
                    else
                    {
                        if (ModelState.IsValid)
                        {
                            LoginRepository objOper = new LoginRepository();
                            // The password is upper-cased first, so the comparison only matches
                            // upper-case stored values. A null PASSWORD throws here, and the catch
                            // below turns that into the generic error.
                            using (SqlDataReader reader = objOper.IsValid(Login.USUARIO, Login.PASSWORD.ToUpper()))
                            {
                                if (reader.HasRows)
                                {
                                    // If several rows match, each one overwrites the session keys,
                                    // so the last row wins.
                                    while (reader.Read())
                                    {
                                        Session["Usuario"] = reader["Codigo"].ToString().ToUpper();
                                        Session["NombresC"] = reader["Nombre"].ToString().ToUpper();
                                        Session["Coactivo"] = reader["CONTRI_T_COACTIVO"].ToString().ToUpper();
                                        Session["Antiguedad"] = 1;
                                        // The email is built from the user code plus a fixed
                                        // domain suffix, not read from the database.
                                        Session["Email"] = reader["Codigo"].ToString() + "@gmail.com";
                                        Session["TIPO_DOC"] = reader["TIPO_DOC"].ToString().ToUpper();
                                    }
                                    // Timeout is in minutes, so the session expires after 10 idle
                                    // minutes.
                                    Session.Timeout = 10;
                                    return RedirectToAction("Index", "Rentas");
                                }
                                else
                                {
                                    ModelState.AddModelError("", "La información de inicio de sesión es incorrecta.");
                                }

                            }
                        }
                    }
                }
                else
                {
                    // Same lookup as the 23:00 branch, used for every other hour.
                    if (ModelState.IsValid)
                    {
                        LoginRepository objOper = new LoginRepository();
                        using (SqlDataReader reader = objOper.IsValid(Login.USUARIO, Login.PASSWORD.ToUpper()))
                        {
                            if (reader.HasRows)
                            {
                                while (reader.Read())
                                {
                                    Session["Usuario"] = reader["Codigo"].ToString().ToUpper();
                                    Session["NombresC"] = reader["Nombre"].ToString().ToUpper();
                                    Session["Coactivo"] = reader["CONTRI_T_COACTIVO"].ToString().ToUpper();
                                    Session["Antiguedad"] = 1;
                                    Session["Email"] = reader["Codigo"].ToString() + "@gmail.com";
                                    Session["TIPO_DOC"] = reader["TIPO_DOC"].ToString().ToUpper();
                                }
                                Session.Timeout = 10;
                                return RedirectToAction("Index", "Rentas");
                            }
                            else
                            {
                                ModelState.AddModelError("", "La información de inicio de sesión es incorrecta.");
                            }

                        }
                    }
                }
            }
            catch(Exception)
            {
                // Database or parsing failures are shown to the user as wrong credentials.
                ModelState.AddModelError("", "La información de inicio de sesión es incorrecta.");
            }
            
            // Reached on every failure path; passing the model back refills the form.
            return View(Login);
        }

        public ActionResult Logout()
        {
            // Abandon only ends the session after this request, so Clear also empties the values
            // immediately.
            Session.Abandon();
            Session.Clear();
            return RedirectToAction("Login");
        }
    }
}
