/*
 * At startup hands the Web API setup to WebApiConfig.Register, which adds authentication and
 * routes.
 */
using System.Web;
using System.Web.Http;

namespace tellera.buyer
{
    public class WebApiApplication : HttpApplication
    {
        protected void Application_Start()
        {
            GlobalConfiguration.Configure(WebApiConfig.Register);
        }
    }
}
