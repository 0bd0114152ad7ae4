/*
 * Defines the data shapes for a buyer's invoice screen. MdlBuyMstInvoice carries tag, supplier,
 * institution and buyer gids, integer counts for approved, held and sent invoices, and amounts and
 * address or contact details held as strings. It also holds lists of institutions, buyer and
 * supplier pairings and invoice report rows. The row types derive from result, so each row carries
 * its own message and status, while MdlBuyMstInvoice declares its own status and has no message
 * field.
 */
using tellera.scf.Models;
using System.Collections.Generic;
using System.Web;

namespace tellera.buyer.Models
{
    public class MdlBuyMstInvoice
    {
        public List<anchorrsupplierinvoice> anchorrsupplierinvoice { get; set; }
        public List<institutionlist> institutionlist { get; set; }
        public List<buyerlist> buyerlist { get; set; }
        public List<buyerinvoicereport> buyerinvoicereport { get; set; }
        public bool status { get; set; }
        public string anchorsupplier2tag_gid { get; set; }
        public string anchorsupplier_gid { get; set; }
        public string institution_gid { get; set; }
        public string buyer_gid { get; set; }
        /// <summary>
        /// These counts are integers, while the amount fields below are strings, so callers format
        /// or parse amounts themselves.
        /// </summary>
        public int count_approved { get; set; }
        public int count_hold { get; set; }
        public int count_send { get; set; }

        public string longitude { get; set; }
        public string latitude { get; set; }
        public string District { get; set; }
        public string LandMark { get; set; }
        public string Taluk { get; set; }
        public string country_name { get; set; }
        public string available_amount { get; set; }
        public string totalinvoiceamount { get; set; }
        public string contact_type { get; set; }
        public string postal_code { get; set; }
        public string state { get; set; }
        public string city { get; set; }
        public string address2 { get; set; }
        public string address1 { get; set; }
        public string sub_limit { get; set; }
        public string address_type { get; set; }
        public string contact_person_name { get; set; }
        public string mobile_no { get; set; }


    }
    public class institutionlist : result
    {
        public string institution_name { get; set; }
        public string institution_gid { get; set; }
        public string Status { get; set; }
    }
    public class buyerinvoicereport : result
    {
        public string invoice_gid { get; set; }
        public string anchorsupplier_name { get; set; }
        public string institution_name { get; set; }
        public string Status { get; set; }
        public string supplierinvoice_amount { get; set; }
        public string supplierinvoice_date { get; set; }
        public string supplierinvoice_refno { get; set; }
        public string disbursementflag { get; set; }

    }
    public class buyerlist : result
    {
        public string anchorsupplier_name { get; set; }
        public string anchorsupplier_gid { get; set; }
        public string buyer_name { get; set; }
        public string buyer_gid { get; set; }
        public string Status { get; set; }

        /// <summary>
        /// The tag gid identifies the buyer, supplier and institution link that dashboard queries
        /// filter invoices by.
        /// </summary>
        public string anchorsupplier2tag_gid { get; set; }
    }
}
