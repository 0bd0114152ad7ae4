/*
 * Holds the output of DaBuyerDashboard: institution and anchor supplier lists, invoice status
 * counts as strings, and the disbursed, repaid, sub-limit and available amounts, with status
 * inherited from result.
 */
using System.Collections.Generic;
using System.Web;

namespace tellera.buyer.Models
{
    public class MdlBuyerDashboard : result
    {
        public List<buyer_list> buyer_list { get; set; }
        public List<anchorsupplier> anchorsupplier { get; set; }
        public string inspending { get; set; }
        public string insApproved { get; set; }
        public string insHold { get; set; }
        public string insRejected { get; set; }
        public string ancApproved { get; set; }
        public string ancpending { get; set; }
        public string totaldisbursementamount { get; set; }
        public string totalrepaymentamount { get; set; }
        public string sub_limit { get; set; }
        /// <summary>
        /// Holds the sub-limit minus net disbursements minus committed invoices, stored as text.
        /// </summary>
        public string available_amount { get; set; }
    }
    public class buyer_list : result
    {
        public string lgltrade_name { get; set; }
        public string status { get; set; }
        public string institution_gid { get; set; }
    }

    public class anchorsupplier : result
    {
        public string anchorsupplier_gid { get; set; }
        public string lgltrade_name { get; set; }
        public string supplierinvoice_refno { get; set; }
    }
}
