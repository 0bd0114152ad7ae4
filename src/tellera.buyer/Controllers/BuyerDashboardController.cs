/*
 * Serves the buyer dashboard under api/buyerdashboard: an institution list, invoice counts for a
 * donut chart, the anchor suppliers under an institution, and queries raised from an institution.
 * Every action resolves the Authorization header through gettokenvalueactualbuyer and passes the
 * resulting buyer_gid to DaBuyerDashboard. It also passes any query-string gids and a new
 * MdlBuyerDashboard, then returns that filled model with 200 OK.
 */
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using tellera.buyer.DataAccess;
using tellera.buyer.Models;
using tellera.utilities.Functions;
using tellera.utilities.Models;
using Newtonsoft.Json;

namespace tellera.buyer.Controllers
{
    [RoutePrefix("api/buyerdashboard")]
    [Authorize]
    public class BuyerDashboardController : ApiController
    {
        /// <summary>
        /// Each call to this object takes buyer_gid first and the model last.
        /// </summary>
        DaBuyerDashboard objbuyerdashboard = new DaBuyerDashboard();
        session_values Objgetgid = new session_values();
        /// <summary>
        /// Every action replaces this with the result of the token lookup before using it.
        /// </summary>
        logintoken getsessionvalues = new logintoken();

        [ActionName("Getinstitutionlist")]
        [HttpGet]
        public HttpResponseMessage Getinstitutionlist()
        {
            // Throws if no Authorization header is present, since GetValues raises an exception
            // for a missing header instead of returning null.
            string bearer_token = Request.Headers.GetValues("Authorization").FirstOrDefault();
            MdlBuyerDashboard values = new MdlBuyerDashboard();

            getsessionvalues = Objgetgid.gettokenvalueactualbuyer(bearer_token);
            objbuyerdashboard.DaGetinstitutionlist(getsessionvalues.buyer_gid, values);

            return Request.CreateResponse(System.Net.HttpStatusCode.OK, values);
        }

        //Get count for invoices
        [ActionName("GetDonuChartCount")]
        [HttpGet]
        public HttpResponseMessage GetDonuChartCount(string institution_gid, string anchorsupplier_gid)
        {
            string bearer_token = Request.Headers.GetValues("Authorization").FirstOrDefault();
            MdlBuyerDashboard values = new MdlBuyerDashboard();

            getsessionvalues = Objgetgid.gettokenvalueactualbuyer(bearer_token);
            // The institution and anchor supplier gids come from the query string as given; the
            // buyer scope always comes from the token.
            objbuyerdashboard.DaGetDonuChartCount(getsessionvalues.buyer_gid, institution_gid, anchorsupplier_gid, values);

            return Request.CreateResponse(System.Net.HttpStatusCode.OK, values);
        }

        [ActionName("Getanchorsupplier")]
        [HttpGet]
        public HttpResponseMessage Getanchorsupplier(string institution_gid)
        {
            string bearer_token = Request.Headers.GetValues("Authorization").FirstOrDefault();
            MdlBuyerDashboard values = new MdlBuyerDashboard();

            getsessionvalues = Objgetgid.gettokenvalueactualbuyer(bearer_token);
            // The institution gid narrows the supplier list; the buyer_gid from the token limits
            // it to the caller.
            objbuyerdashboard.DaGetanchorsupplier(getsessionvalues.buyer_gid, institution_gid, values);

            return Request.CreateResponse(System.Net.HttpStatusCode.OK, values);
        }
       

        [ActionName("Getanchorsupplierqueryfrominstitution")]
        [HttpGet]
        public HttpResponseMessage Getanchorsupplierqueryfrominstitution(string institution_gid,string anchorsupplier_gid)
        {
            string bearer_token = Request.Headers.GetValues("Authorization").FirstOrDefault();
            MdlBuyerDashboard values = new MdlBuyerDashboard();

            getsessionvalues = Objgetgid.gettokenvalueactualbuyer(bearer_token);
            // This data-access method has no Da prefix, unlike the other DaBuyerDashboard calls;
            // search for it by this exact name.
            objbuyerdashboard.Getanchorsupplierqueryfrominstitution(getsessionvalues.buyer_gid, institution_gid, anchorsupplier_gid, values);

            return Request.CreateResponse(System.Net.HttpStatusCode.OK, values);
        }
    }
}
