/*
 * Serves buyer profile data under api/BuyerProfile. Two actions resolve the caller's token to a
 * buyer_gid and have DaBuyerProfile fill an MdlBuyerProfile, which is returned with 200 OK, while
 * the top-menu action is keyed by a user_gid from the query string.
 */
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using tellera.utilities.Functions;
using tellera.utilities;
using tellera.utilities.Models;
using Newtonsoft.Json.Linq;
using tellera.buyer.DataAccess;
using tellera.buyer.Models;

namespace tellera.buyer.Controllers
{
    [RoutePrefix("api/BuyerProfile")]
    [Authorize]
    public class BuyerProfileController : ApiController
    {
        DaBuyerProfile objBuyer = new DaBuyerProfile();
        session_values Objgetgid = new session_values();
        /// <summary>
        /// Reassigned by the token lookup in GetEmployeename and profilecheck before it is read.
        /// </summary>
        logintoken getsessionvalues = new logintoken();

        [ActionName("GetEmployeename")]
        [HttpGet]
        public HttpResponseMessage GetEmployeename()
        {
            string bearer_token = Request.Headers.GetValues("Authorization").FirstOrDefault();
            MdlBuyerProfile values = new MdlBuyerProfile();

            getsessionvalues = Objgetgid.gettokenvalueactualbuyer(bearer_token);
            // The model is filled in place and returned as is.
            objBuyer.DaGetEmployeename(getsessionvalues.buyer_gid, values);
            return Request.CreateResponse(System.Net.HttpStatusCode.OK, values);
        }

        [ActionName("ActualBuyertopmenu")]
        [HttpGet]
        public HttpResponseMessage ActualBuyertopmenu(string user_gid)
        {
            // Unlike the other actions, this one reads no Authorization header; the menu is loaded
            // for whatever user_gid the query string supplies.
            MdlBuyerProfile values = new MdlBuyerProfile();

            objBuyer.ActualBuyertopmenu(user_gid, values);
            
            return Request.CreateResponse(System.Net.HttpStatusCode.OK, values);
        }

        [ActionName("profilecheck")]
        [HttpGet]
        public HttpResponseMessage profilecheck()

        {
            string bearer_token = Request.Headers.GetValues("Authorization").FirstOrDefault();

            MdlBuyerProfile values = new MdlBuyerProfile();

            getsessionvalues = Objgetgid.gettokenvalueactualbuyer(bearer_token);

            // Takes the model first and buyer_gid second, the reverse of the DaGetEmployeename
            // call above.
            objBuyer.Daprofilecheck(values, getsessionvalues.buyer_gid);
            return Request.CreateResponse(System.Net.HttpStatusCode.OK, values);


                }
    }
}
