/*
 * Puts the token handler in front of every request, then maps api/{controller}/{action}/{id}, so
 * each URL names its action and may omit the id.
 */
using System.Web.Http;

namespace tellera.buyer
{
    public static class WebApiConfig
    {
        public static void Register(HttpConfiguration config)
        {
            config.MessageHandlers.Add(new TokenAuthenticationHandler());

            config.Routes.MapHttpRoute(
                name: "DefaultApi",
                routeTemplate: "api/{controller}/{action}/{id}",
                defaults: new { id = RouteParameter.Optional }
            );
        }
    }
}
