/*
 * Wraps a list of anchor supplier invoices with an approved count and a status flag; each entry
 * holds an invoice's parties, amount, dates and creator as text.
 */
using System.Collections.Generic;

namespace tellera.scf.Models
{
    public class MdlBsbTrnAnchorsupplierinvoice
    {
        public List<anchorrsupplierinvoice> anchorrsupplierinvoice { get; set; }
        public int count_approved { get; set; }
        public bool status { get; set; }
    }
    /// <summary>
    /// Every property is a string, so cmnfunctions.ConvertDataTable can fill it from same-named
    /// columns of nearly any type.
    /// </summary>
    public class anchorrsupplierinvoice
    {
        public string anchorsupplier2tag_gid { get; set; }
        public string invoice_gid { get; set; }
        public string institution_gid { get; set; }
        public string institution_name { get; set; }
        public string buyer_name { get; set; }
        public string buyer_gid { get; set; }
        public string anchorsupplier_name { get; set; }
        public string anchorsupplier_gid { get; set; }
        public string supplierinvoice_date { get; set; }
        public string sub_limit { get; set; }
        public string supplierinvoice_amount { get; set; }
        public string supplierinvoice_refno { get; set; }
        public string created_date { get; set; }
        public string created_by { get; set; }
        /// <summary>
        /// Unlike the wrapper's bool status, this one is text and capitalised.
        /// </summary>
        public string Status { get; set; }
        public string inticateflag { get; set; }
    }
}
