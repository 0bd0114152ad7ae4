/*
 * Runs the buyer Web API end to end through one shared HttpClient, built on first use after
 * seed.sql has been replayed statement by statement into the database. Every test talks to it
 * through Send, Get or Post with a bearer token. Get insists on a 200 answer, while Post returns
 * the JSON body whatever the status, so the failure tests use Post or Send. Seeded rows with fixed
 * gids such as TINV1 to TINV3, TANC1, TANC2 and TINS1 are shared by all tests. Invoices added by
 * one test stay visible to the rest, so assertions pick rows by gid instead of counting whole
 * lists.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Web.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using tellera.utilities.Functions;
using tellera.utilities.Models;
using Xunit;

namespace tellera.buyer.tests
{
    // Every call goes through WebApiConfig.Register in memory, against the MariaDB database that run.sh sets up.
    public class BuyerApiTests
    {
        /// <summary>
        /// A static initializer runs once, so the seed is applied once for the class and every test
        /// sees the same database, including rows other tests have added.
        /// </summary>
        static readonly HttpClient client = CreateClient();

        static HttpClient CreateClient()
        {
            dbconn objdbconn = new dbconn();
            // Splitting on ';' leaves a blank piece after the last statement. The check below
            // skips whitespace-only pieces, and each statement runs with no parameters.
            foreach (string msSQL in File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "seed.sql")).Split(';'))
            {
                if (msSQL.Trim() != "") objdbconn.ExecuteNonQuerySQL(msSQL);
            }
            HttpConfiguration config = new HttpConfiguration();
            WebApiConfig.Register(config);
            // HttpServer acts as the client's handler, so requests pass through the registered
            // routes and handlers in memory without opening a socket.
            return new HttpClient(new HttpServer(config));
        }

        static HttpResponseMessage Send(HttpMethod method, string path, string token, object body = null)
        {
            HttpRequestMessage request = new HttpRequestMessage(method, "http://localhost/api/" + path);
            // A null token sends no Authorization header at all, which the refusal test relies on.
            // TryAddWithoutValidation sets the header without parsing it.
            if (token != null) request.Headers.TryAddWithoutValidation("Authorization", "Bearer " + token);
            if (body != null) request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            // Blocks on the task so the tests can stay synchronous.
            return client.SendAsync(request).Result;
        }

        static JObject Get(string path, string token = "buyertoken")
        {
            HttpResponseMessage response = Send(HttpMethod.Get, path, token);
            // Checking the status before parsing makes a refused or failing call fail here, with
            // the status in the message, rather than at JSON parsing.
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return JObject.Parse(response.Content.ReadAsStringAsync().Result);
        }

        static JObject Post(string path, object body, string token = "buyertoken")
        {
            // The status is not checked, so callers read the status and message fields of the body
            // to tell success from failure.
            return JObject.Parse(Send(HttpMethod.Post, path, token, body).Content.ReadAsStringAsync().Result);
        }

        // Added invoices go to a tag of their own, so that the seeded tag's amounts stay as seeded.
        static JObject AddInvoice(string invoicetype, string token, string destination = "Chennai")
        {
            // A fresh Guid in format "N" (32 hex digits, no hyphens) keeps each reference number
            // unique across calls. The amount is posted with a thousands separator, and the
            // summary test expects it back as "1500.00".
            return Post("BuyMstInvoice/Addbuyerinvoice", new
            {
                invoicetype,
                buyer_gid = "TBUY1", buyer_name = "Bharat Traders", anchorsupplier_name = "Acme Supplies", anchorsupplier_gid = "TANC1",
                institution_gid = "TINS1", institution_name = "First Bank", anchorsupplier2tag_gid = "TTAGX", sub_limit = "100000",
                invoiceref_no = "REF-" + Guid.NewGuid().ToString("N"), invoice_amount = "1,500", invoice_date = "05-12-2026",
                destination, dispatched = "Road", termsofdelivery = "FOB"
            }, token);
        }

        static string[] Values(JToken list, string name)
        {
            // A row without the named field yields null in its slot rather than throwing.
            return list.Select(item => (string)item[name]).ToArray();
        }

        [Fact]
        public void BuyerInvoiceWaitsForAnchorSupplierApproval()
        {
            // The destination ends in a backslash, so the database read below checks that it is
            // stored unchanged.
            JObject added = AddInvoice("Buyer", "buyertoken", @"Gate 3\");
            Assert.True((bool)added["status"]);
            // The expected name differs from the posted buyer_name, so the test checks that the
            // response does not simply echo the request.
            Assert.Equal("Bharat K Traders", (string)added["buyer_name"]);
            Assert.Equal(@"Gate 3\", new dbconn().GetExecuteScalar("select destination from asm_trn_tsupplierinvoice where invoice_gid='" + added["message"] + "'"));

            JObject values = Get("BuyMstInvoice/AnchorSupplierApprovalSummary");
            // Single fails if the new invoice is missing or listed twice.
            JToken invoice = values["anchorrsupplierinvoice"].Single(item => (string)item["invoice_gid"] == (string)added["message"]);
            Assert.Equal("1500.00", (string)invoice["supplierinvoice_amount"]);
            Assert.Equal("05-12-2026", (string)invoice["supplierinvoice_date"]);
            // count_approved is expected to equal the number of rows in the same answer, whatever
            // other tests have added.
            Assert.Equal(values["anchorrsupplierinvoice"].Count(), (int)values["count_approved"]);
        }

        [Fact]
        public void AnchorSupplierInvoiceWaitsForBuyerApproval()
        {
            // Posted with the supplier's token and type, so the invoice should wait in the buyer's
            // approval list rather than the supplier's.
            JObject added = AddInvoice("Anchorsupplier", "suppliertoken");
            Assert.True((bool)added["status"]);

            JToken invoice = Get("BuyMstInvoice/Buyerapprovalsummary")["anchorrsupplierinvoice"]
                .Single(item => (string)item["invoice_gid"] == (string)added["message"]);
            Assert.Equal("TANC1", (string)invoice["anchorsupplier_gid"]);
            Assert.Equal("Acme Supplies,AS001", (string)invoice["created_by"]);
        }

        [Fact]
        public void ApprovedInvoiceIsSentToInstitution()
        {
            string invoice_gid = (string)AddInvoice("Anchorsupplier", "suppliertoken")["message"];
            // Before approval, the new invoice must not be among those sent to the institution.
            Assert.DoesNotContain(invoice_gid, Values(Get("BuyMstInvoice/sendtoinstitution")["anchorrsupplierinvoice"], "invoice_gid"));

            JObject approved = Post("BuyMstInvoice/invoiceapproval", new { approveby = "Buyer", invoice_gid, remarks = "ok" });
            Assert.True((bool)approved["status"]);
            // The message is compared with the ToasterMessage property, so a change to that text
            // does not break the test.
            Assert.Equal(new ToasterMessage().ASMBUYIAPP002, (string)approved["message"]);

            JToken sent = Get("BuyMstInvoice/sendtoinstitution")["anchorrsupplierinvoice"];
            // A newly approved invoice shows flag "N", while seeded TINV1 shows "Y" and seeded
            // TINV2 is not listed at all.
            Assert.Equal("N", (string)sent.Single(item => (string)item["invoice_gid"] == invoice_gid)["inticateflag"]);
            Assert.Equal("Y", (string)sent.Single(item => (string)item["invoice_gid"] == "TINV1")["inticateflag"]);
            Assert.DoesNotContain("TINV2", Values(sent, "invoice_gid"));
        }

        [Fact]
        public void GetInstitutionListsTheBuyersInstitutions()
        {
            // Single requires exactly one institution for the buyer behind the token.
            JToken institution = Get("BuyMstInvoice/GetInstitution")["institutionlist"].Single();
            Assert.Equal("TINS1", (string)institution["institution_gid"]);
            Assert.Equal("First Bank", (string)institution["institution_name"]);
        }

        [Fact]
        public void GetBuyerListsTheAnchorSuppliersUnderTheInstitution()
        {
            JToken list = Get("BuyMstInvoice/GetBuyer?institution_gid=TINS1")["buyerlist"];
            // The order is asserted as returned here, whereas the anchor supplier test sorts
            // before comparing.
            Assert.Equal(new[] { "Acme Supplies", "Zenith Metals" }, Values(list, "anchorsupplier_name"));
            Assert.Equal(new[] { "TTAG1", "TTAG2" }, Values(list, "anchorsupplier2tag_gid"));
        }

        [Fact]
        public void GetdetailsGivesContactAddressAndAvailableAmount()
        {
            JObject individual = Get("BuyMstInvoice/Getdetails?anchorsupplier_gid=TANC1&institution_gid=TINS1");
            Assert.Equal("Bharat K Traders", (string)individual["contact_person_name"]);
            Assert.Equal("9876543210", (string)individual["mobile_no"]);
            Assert.Equal("-", (string)individual["address2"]);
            Assert.Equal("100000.00", (string)individual["sub_limit"]);
            // 100000 - 30000 disbursed + 10000 repaid - (5000 open + 2000 approved, not disbursed)
            Assert.Equal("73000", (string)individual["available_amount"]);

            // The second anchor supplier is expected to answer with institution contact details
            // instead of an individual's.
            JObject institution = Get("BuyMstInvoice/Getdetails?anchorsupplier_gid=TANC2&institution_gid=TINS1");
            Assert.Equal("Institution", (string)institution["contact_type"]);
            Assert.Equal("7 Harbour Street", (string)institution["address1"]);
            Assert.Equal("Meena Rao", (string)institution["contact_person_name"]);
            Assert.Equal("50000", (string)institution["available_amount"]);
        }

        [Fact]
        public void BuyerReportListsNewestFirstWithDisbursementFlag()
        {
            JToken report = Get("BuyMstInvoice/BuyerReport")["buyerinvoicereport"];
            // Only the seeded gids are kept, because invoices added by other tests also appear in
            // the report; the expected order is newest first.
            string[] seeded = Values(report, "invoice_gid").Where(gid => gid.StartsWith("TINV")).ToArray();
            Assert.Equal(new[] { "TINV3", "TINV2", "TINV1" }, seeded);
            Assert.Equal("Yes", (string)report.Single(item => (string)item["invoice_gid"] == "TINV3")["disbursementflag"]);
            Assert.Equal("No", (string)report.Single(item => (string)item["invoice_gid"] == "TINV2")["disbursementflag"]);
        }

        [Fact]
        public void GetinstitutionlistListsTheBuyersInstitutions()
        {
            JToken institution = Get("buyerdashboard/Getinstitutionlist")["buyer_list"].Single();
            Assert.Equal("First Bank", (string)institution["lgltrade_name"]);
        }

        [Fact]
        public void GetDonuChartCountCountsInvoicesAndAvailableAmount()
        {
            JObject values = Get("buyerdashboard/GetDonuChartCount?institution_gid=TINS1&anchorsupplier_gid=TANC1");
            Assert.True((bool)values["status"]);
            // Counts come back as strings: one pending invoice and none approved for this
            // institution and supplier.
            Assert.Equal("1", (string)values["inspending"]);
            Assert.Equal("0", (string)values["insApproved"]);
            Assert.Equal("30000.00", (string)values["totaldisbursementamount"]);
            Assert.Equal("10000.00", (string)values["totalrepaymentamount"]);
            Assert.Equal("73000", (string)values["available_amount"]);
        }

        [Fact]
        public void GetanchorsupplierListsTheAnchorSuppliers()
        {
            JToken list = Get("buyerdashboard/Getanchorsupplier?institution_gid=TINS1")["anchorsupplier"];
            // Sorting first means the endpoint may return the names in any order.
            Assert.Equal(new[] { "Acme Supplies", "Zenith Metals" }, Values(list, "lgltrade_name").OrderBy(name => name));
        }

        [Fact]
        public void GetanchorsupplierqueryfrominstitutionListsQueriedInvoices()
        {
            JToken list = Get("buyerdashboard/Getanchorsupplierqueryfrominstitution?institution_gid=TINS1&anchorsupplier_gid=TANC1")["anchorsupplier"];
            // Only the seeded invoice under query is expected for this pair.
            Assert.Equal(new[] { "REF-OPEN" }, Values(list, "supplierinvoice_refno"));
        }

        [Fact]
        public void GetEmployeenameGivesTheBuyersName()
        {
            JObject values = Get("BuyerProfile/GetEmployeename");
            Assert.True((bool)values["status"]);
            Assert.Equal("Bharat Traders", (string)values["buyer_name"]);
        }

        [Fact]
        public void ActualBuyertopmenuNestsModulesUnderTheirParent()
        {
            // The menu item is picked by its text, so other top-level items may exist alongside
            // it.
            JToken menu = Get("BuyerProfile/ActualBuyertopmenu?user_gid=TBUY1")["menu_list"].Single(item => (string)item["text"] == "Invoices");
            Assert.Equal("app.invoice", (string)menu["sref"]);
            // Single requires the parent to hold exactly one child module.
            Assert.Equal("Approval summary", (string)menu["submenu"].Single()["text"]);
        }

        [Fact]
        public void ProfilecheckGivesTheContactType()
        {
            Assert.Equal("Individual", (string)Get("BuyerProfile/profilecheck")["contact_type"]);
        }

        [Fact]
        public void CallsWithoutAKnownTokenAreRefused()
        {
            // Send is used directly because Get would assert a 200 answer. Both a missing header
            // and an unknown token must give 401.
            Assert.Equal(HttpStatusCode.Unauthorized, Send(HttpMethod.Get, "buyerdashboard/Getinstitutionlist", null).StatusCode);
            Assert.Equal(HttpStatusCode.Unauthorized, Send(HttpMethod.Get, "buyerdashboard/Getinstitutionlist", "unknowntoken").StatusCode);
        }

        [Fact]
        public void ApprovingAnUnknownInvoiceFails()
        {
            // Post is used here because its status is not checked and the failure is read from the
            // body.
            JObject values = Post("BuyMstInvoice/invoiceapproval", new { approveby = "Buyer", invoice_gid = "NOSUCHINVOICE", remarks = "ok" });
            Assert.False((bool)values["status"]);
            Assert.Equal(new ToasterMessage().ASMBUYIAER002, (string)values["message"]);
        }

        [Fact]
        public void InvoiceWithoutDestinationIsNotAdded()
        {
            string count = "select count(*) from asm_trn_tsupplierinvoice where buyer_gid='TBUY1'";
            string before = new dbconn().GetExecuteScalar(count);
            JObject values = AddInvoice("Buyer", "buyertoken", destination: null);
            Assert.False((bool)values["status"]);
            // An unchanged count shows that the rejected add left no row behind.
            Assert.Equal(before, new dbconn().GetExecuteScalar(count));
        }
    }
}
