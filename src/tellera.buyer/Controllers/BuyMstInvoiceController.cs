/*
 * Exposes the buyer's invoice endpoints under api/BuyMstInvoice, each a thin wrapper over one
 * DaBuyMstInvoice method. The GET actions read the Authorization header and resolve it through
 * gettokenvalueactualbuyer into a logintoken. They pass its buyer_gid and a fresh model to the
 * data-access call, which fills that model, and return the same model with 200 OK. The two POST
 * actions skip the token lookup: they hand the raw header value and the posted contact to the
 * data-access layer and return that contact. No action sets any status other than OK itself.
 */
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using tellera.asm.Models;
using tellera.buyer.DataAccess;
using tellera.buyer.Models;
using tellera.scf.Models;
using tellera.utilities.Functions;
using tellera.utilities.Models;
using Newtonsoft.Json;

namespace tellera.buyer.Controllers
{
    [RoutePrefix("api/BuyMstInvoice")]
    [Authorize]
    public class BuyMstInvoiceController : ApiController
    {
        /// <summary>
        /// Shared data-access object; every action in this controller delegates its work here.
        /// </summary>
        DaBuyMstInvoice objBuyMstInvoice = new DaBuyMstInvoice();
        /// <summary>
        /// Turns the bearer token into session values; used by every GET action to find the buyer
        /// scope.
        /// </summary>
        session_values Objgetgid = new session_values();
        /// <summary>
        /// Each GET action overwrites this before reading it, so the initial empty instance is
        /// never read by those actions.
        /// </summary>
        logintoken getsessionvalues = new logintoken();
        cmnfunctions objcmnfunctions = new cmnfunctions();

        //To Get anchor supplier list on grid for approval summary
        [ActionName("AnchorSupplierApprovalSummary")]
        [HttpGet]
        public HttpResponseMessage AnchorSupplierApprovalSummary()
        {
            // GetValues throws InvalidOperationException when the header is absent, so a request
            // without Authorization fails here rather than passing on a null token.
            string bearer_token = Request.Headers.GetValues("Authorization").FirstOrDefault();
            MdlBsbTrnAnchorsupplierinvoice values = new MdlBsbTrnAnchorsupplierinvoice();

            getsessionvalues = Objgetgid.gettokenvalueactualbuyer(bearer_token);

            // The data-access call fills values in place; the action returns that same instance.
            objBuyMstInvoice.DaAnchorSupplierApprovalSummary(values, getsessionvalues.buyer_gid);
            return Request.CreateResponse(System.Net.HttpStatusCode.OK, values);
        }

        //To get approval values
        [ActionName("Buyerapprovalsummary")]
        [HttpGet]
        public HttpResponseMessage Buyerapprovalsummary()
        {
            string bearer_token = Request.Headers.GetValues("Authorization").FirstOrDefault();

            MdlBsbTrnAnchorsupplierinvoice values = new MdlBsbTrnAnchorsupplierinvoice();

            getsessionvalues = Objgetgid.gettokenvalueactualbuyer(bearer_token);

            objBuyMstInvoice.DaBuyerapprovalsummary(values, getsessionvalues.buyer_gid);
            return Request.CreateResponse(System.Net.HttpStatusCode.OK, values);
        }

        [ActionName("sendtoinstitution")]
        [HttpGet]
        public HttpResponseMessage sendtoinstitution()
        {
            string bearer_token = Request.Headers.GetValues("Authorization").FirstOrDefault();

            MdlBsbTrnAnchorsupplierinvoice values = new MdlBsbTrnAnchorsupplierinvoice();

            getsessionvalues = Objgetgid.gettokenvalueactualbuyer(bearer_token);

            objBuyMstInvoice.Dasendtoinstitution(values, getsessionvalues.buyer_gid);

            return Request.CreateResponse(System.Net.HttpStatusCode.OK, values);
        }

        [ActionName("GetInstitution")]
        [HttpGet]
          public HttpResponseMessage GetInstitution()
        {
            string bearer_token = Request.Headers.GetValues("Authorization").FirstOrDefault();


            MdlBuyMstInvoice values = new MdlBuyMstInvoice();

            getsessionvalues = Objgetgid.gettokenvalueactualbuyer(bearer_token);

            // Argument order here is buyer_gid then model, the reverse of most other
            // DaBuyMstInvoice calls in this controller; keep it when editing.
            objBuyMstInvoice.DaGetInstitution(getsessionvalues.buyer_gid, values);
            return Request.CreateResponse(System.Net.HttpStatusCode.OK, values);
        }

        /// <summary>
        /// ActionName routes this as GetBuyer even though the method is named GetSupplier, so
        /// clients must call GetBuyer.
        /// </summary>
        [ActionName("GetBuyer")]
        [HttpGet]
        public HttpResponseMessage GetSupplier(string institution_gid)
        {
            string bearer_token = Request.Headers.GetValues("Authorization").FirstOrDefault();

            MdlBuyMstInvoice values = new MdlBuyMstInvoice();

            getsessionvalues = Objgetgid.gettokenvalueactualbuyer(bearer_token);

            objBuyMstInvoice.DaGetBuyer(values, institution_gid, getsessionvalues.buyer_gid);
            return Request.CreateResponse(System.Net.HttpStatusCode.OK, values);
        }


        //To get anchorsupplier and institution based details and buyer gid
        [ActionName("Getdetails")]
        [HttpGet]
        public HttpResponseMessage Getdetails(string anchorsupplier_gid, string institution_gid)
        {
            string bearer_token = Request.Headers.GetValues("Authorization").FirstOrDefault();

            MdlBuyMstInvoice values = new MdlBuyMstInvoice();

            getsessionvalues = Objgetgid.gettokenvalueactualbuyer(bearer_token);

            // Both query-string gids are passed as given; only the buyer gid comes from the token,
            // not from the request.
            objBuyMstInvoice.DaGetdetails(values, anchorsupplier_gid, institution_gid, getsessionvalues.buyer_gid);

            return Request.CreateResponse(System.Net.HttpStatusCode.OK, values);
        }

        [ActionName("Addbuyerinvoice")]
        [HttpPost]
        public HttpResponseMessage Addbuyerinvoice(contact values)
        {
            // Kept as the raw header value, because DaAddbuyerinvoice takes the token itself
            // rather than a resolved buyer_gid.
            string bearer_token = Request.Headers.GetValues("Authorization").FirstOrDefault();

            objBuyMstInvoice.DaAddbuyerinvoice(values, bearer_token);

            // Responds with the posted contact object, so any fields the data-access call set on
            // it go back to the client.
            return Request.CreateResponse(System.Net.HttpStatusCode.OK, values);
        }

        //Invoice Approval
        [ActionName("invoiceapproval")]
        [HttpPost]
        public HttpResponseMessage invoiceapproval(contact values)
        {
            string bearer_token = Request.Headers.GetValues("Authorization").FirstOrDefault();

            // Like Addbuyerinvoice, the buyer scope is worked out inside the data-access layer
            // from the token, not here.
            objBuyMstInvoice.Dainvoiceapproval(values, bearer_token);

            return Request.CreateResponse(System.Net.HttpStatusCode.OK, values);
        }
        
        [ActionName("BuyerReport")]
        [HttpGet]
        public HttpResponseMessage BuyerReport()
        {
            string bearer_token = Request.Headers.GetValues("Authorization").FirstOrDefault();

            MdlBuyMstInvoice values = new MdlBuyMstInvoice();
            getsessionvalues = Objgetgid.gettokenvalueactualbuyer(bearer_token);
            // Uses the same buyer_gid-first order as DaGetInstitution.
            objBuyMstInvoice.DaBuyerReport(getsessionvalues.buyer_gid, values);
            return Request.CreateResponse(System.Net.HttpStatusCode.OK, values);
        }
    }
}
