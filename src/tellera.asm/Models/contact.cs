/*
 * Carries one invoice with its buyer, anchor supplier and institution, both approval fields, and a
 * status and message for answering the caller.
 */
namespace tellera.asm.Models
{
    public class contact
    {
        public string invoicetype { get; set; }
        public string approveby { get; set; }
        public string invoice_gid { get; set; }
        /// <summary>
        /// Amounts, dates and the sub limit are kept as text, so any arithmetic or comparison needs
        /// parsing first.
        /// </summary>
        public string invoice_amount { get; set; }
        public string invoice_date { get; set; }
        public string invoiceref_no { get; set; }
        public string remarks { get; set; }
        public string destination { get; set; }
        public string dispatched { get; set; }
        public string termsofdelivery { get; set; }
        public string buyer_gid { get; set; }
        public string buyer_name { get; set; }
        public string anchorsupplier_gid { get; set; }
        public string anchorsupplier_name { get; set; }
        public string institution_gid { get; set; }
        public string institution_name { get; set; }
        public string anchorsupplier2tag_gid { get; set; }
        public string sub_limit { get; set; }
        public string buyerapprove { get; set; }
        public string anchorsupplierapprove { get; set; }
        /// <summary>
        /// status and message are the only members that do not describe the invoice itself.
        /// </summary>
        public bool status { get; set; }
        public string message { get; set; }
    }
}
