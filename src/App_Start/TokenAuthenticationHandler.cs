/*
 * Reads each request's Authorization header, looks its bearer token up through session_values, and
 * on a match attaches a principal named by the stored gids before passing the request on.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using tellera.utilities.Functions;
using tellera.utilities.Models;

namespace tellera.buyer
{
    // Marks the request signed in when its bearer token stands in the token table; [Authorize] refuses the rest.
    public class TokenAuthenticationHandler : DelegatingHandler
    {
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            AuthenticationHeaderValue authorization = request.Headers.Authorization;
            // The scheme must read "Bearer" exactly, with that case; any other scheme or a missing
            // token leaves the request unauthenticated.
            if (authorization != null && authorization.Scheme == "Bearer" && authorization.Parameter != null)
            {
                logintoken getsessionvalues = new session_values().gettokenvalue(authorization.Parameter);
                // Concatenating two null gids gives "", so a token with no row yields no
                // principal.
                string user_gid = getsessionvalues.buyer_gid + getsessionvalues.anchorsupplier_gid;
                if (user_gid != "")
                {
                    request.GetRequestContext().Principal = new GenericPrincipal(new GenericIdentity(user_gid, "Bearer"), null);
                }
            }
            return base.SendAsync(request, cancellationToken);
        }
    }
}
