/*
 * Reads and writes supplier invoices and the buyer, anchor-supplier and institution tag rows
 * behind them, filling model objects that callers pass in instead of returning values. The listing
 * methods run one SELECT, turn each row's columns into strings, and assign the finished list to
 * the model. DaGetdetails chains several lookups keyed on a tag gid to work out an available
 * amount. DaAddbuyerinvoice inserts an invoice and then stamps the approval date for the side that
 * created it, and Dainvoiceapproval marks the other side approved. The fields msSQL, dt_datatable,
 * objODBCDatareader, mnResult and created_by are scratch state shared by every method, so one
 * instance must not run two methods concurrently.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.Net.Http;
using System.Web;
using tellera.asm.Models;
using tellera.buyer.Models;
using tellera.scf.Models;
using tellera.utilities.Functions;
using tellera.utilities.Models;

namespace tellera.buyer.DataAccess
{
    /// <summary>
    /// Every public method wraps its work in a catch-all handler. On failure it passes a line
    /// holding the last SQL text to LogForAudit and sets the model's status to false, so callers
    /// must check status rather than expect an exception.
    /// </summary>
    public class DaBuyMstInvoice
    {
        /// <summary>
        /// Connection helper that every query, reader, scalar lookup and audit log call here goes
        /// through.
        /// </summary>
        private dbconn objdbconn = new dbconn();
        private ToasterMessage toaster = new ToasterMessage();
        /// <summary>
        /// Holds the statement most recently built. Each method overwrites it, and the catch blocks
        /// put it in the log line, so a failure log shows the last SQL text reached, not
        /// necessarily the one that failed.
        /// </summary>
        string msSQL = string.Empty;
        cmnfunctions objcmnfunctions = new cmnfunctions();
        HttpPostedFile httpPostedFile;
        string lsmaster_value, lschecklist_name, lsdocumentgid;
        OdbcDataReader objODBCDatareader;
        Dictionary<string, object> objGetReaderScalar;
        DataTable dt_datatable;
        string msGetGid;
        /// <summary>
        /// Set only by DaAddbuyerinvoice to the session gid of whichever side created the invoice,
        /// then written into the insert's created_by column.
        /// </summary>
        string created_by;
        /// <summary>
        /// Row count returned by ExecuteNonQuerySQL. Zero is treated as "nothing written or
        /// updated" by both methods that read it.
        /// </summary>
        int mnResult;
        /// <summary>
        /// Resolves a request token into session values; DaAddbuyerinvoice uses it to find the
        /// buyer or anchor-supplier gid of the caller.
        /// </summary>
        session_values Objgetgid = new session_values();
        logintoken getsessionvalues = new logintoken();

        /// <summary>
        /// Prepares text for splicing inside single-quoted SQL literals by doubling each backslash
        /// and then each single quote, so O'Neil\x becomes O''Neil\\x. A null input returns null,
        /// and string concatenation then puts nothing between the quotes. Only the values wrapped
        /// in this call are treated this way; gids read back from earlier queries are concatenated
        /// as they are.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Lists one buyer's invoices whose anchor-supplier approval is still Pending, newest
        /// invoice gid first, into objcontact.anchorrsupplierinvoice.
        /// </summary>
        public void DaAnchorSupplierApprovalSummary(MdlBsbTrnAnchorsupplierinvoice objcontact, string buyer_gid)
        {
            try
            {
                // created_by is rebuilt as "trade name,supplier code" from the supplier whose gid
                // is stored in the invoice's created_by column. Invoices created by a buyer find
                // no supplier row, MySQL CONCAT yields NULL, and the string conversion below turns
                // that into an empty string.
                msSQL = " Select a.anchorsupplier2tag_gid,a.invoice_gid,a.institution_name,a.institution_gid,a.buyer_name,a.buyer_gid,a.supplierinvoice_refno,a.anchorsupplier_name,a.anchorsupplier_gid,a.sub_limit, " +
                " DATE_FORMAT(a.created_date, '%d-%m-%Y') AS created_date," +
                "CONCAT(c.lgltrade_name, ',', c.anchorsupplier_code) AS created_by, " +
                " DATE_FORMAT(a.supplierinvoice_date, '%d-%m-%Y') AS supplierinvoice_date," +
                "a.supplierinvoice_amount,a.sub_limit,a.status " +
                "from asm_trn_tsupplierinvoice a " +
                " left join bsb_mst_tanchorsupplier c on c.anchorsupplier_gid=a.created_by" +
                " where anchorsupplierapprove='Pending' " +
                " and a.buyer_gid='" + SqlText(buyer_gid) + "' order by a.invoice_gid desc ";
                dt_datatable = objdbconn.GetDataTable(msSQL);
                // count_approved receives the number of rows returned, which is the pending count
                // for this query.
                objcontact.count_approved = dt_datatable.Rows.Count;
                List<anchorrsupplierinvoice> result = new List<anchorrsupplierinvoice>();
                // When nothing matches, an empty list is still assigned below, so callers never
                // receive a null list on success.
                if ((dt_datatable != null) && (dt_datatable.Rows.Count != 0))
                {
                    foreach (DataRow dr in dt_datatable.Rows)
                    {

                        result.Add(new anchorrsupplierinvoice()
                        {
                            anchorsupplier2tag_gid = dr["anchorsupplier2tag_gid"].ToString(),
                            invoice_gid = dr["invoice_gid"].ToString(),
                            institution_gid = dr["institution_gid"].ToString(),
                            institution_name = dr["institution_name"].ToString(),
                            buyer_name = dr["buyer_name"].ToString(),
                            buyer_gid = dr["buyer_gid"].ToString(),
                            anchorsupplier_name = dr["anchorsupplier_name"].ToString(),
                            anchorsupplier_gid = dr["anchorsupplier_gid"].ToString(),
                            supplierinvoice_date = dr["supplierinvoice_date"].ToString(),
                            sub_limit = dr["sub_limit"].ToString(),
                            supplierinvoice_amount = dr["supplierinvoice_amount"].ToString(),
                            supplierinvoice_refno = dr["supplierinvoice_refno"].ToString(),
                            created_date = dr["created_date"].ToString(),
                            created_by = dr["created_by"].ToString(),
                            Status = dr["status"].ToString()
                        });

                    }
                }
                objcontact.anchorrsupplierinvoice = result;
                dt_datatable.Dispose();
            }
            catch (Exception objException)
            {
                // Log line layout: timestamp, method name from reflection, the last SQL text, then
                // the exception message.
                string strline = "*******Date*****" + DateTime.Now.ToString("yyyy - MM - dd HH:mm:ss") + " ***********DataAccess: " + System.Reflection.MethodBase.GetCurrentMethod().Name + " *********** ******** " + msSQL + " ******** " + objException.Message.ToString() + " ***********";
                objdbconn.LogForAudit(strline, "BUY");
                objException.StackTrace.ToString();
                // On failure the model's invoice list is not assigned, so it keeps whatever value
                // the caller gave it.
                objcontact.status = false;
            }
        }
        /// <summary>
        /// Same query and mapping as DaAnchorSupplierApprovalSummary, but it selects invoices still
        /// waiting on the buyer's approval instead of the anchor supplier's.
        /// </summary>
        public void DaBuyerapprovalsummary(MdlBsbTrnAnchorsupplierinvoice objcontact, string buyer_gid)
        {
            try
            {
                msSQL = " Select a.anchorsupplier2tag_gid,a.invoice_gid,a.institution_name,a.institution_gid,a.buyer_name,a.buyer_gid,a.supplierinvoice_refno,a.anchorsupplier_name,a.anchorsupplier_gid,a.sub_limit, " +
                " DATE_FORMAT(a.created_date, '%d-%m-%Y') AS created_date," +
                "CONCAT(c.lgltrade_name, ',', c.anchorsupplier_code) AS created_by, " +
                " DATE_FORMAT(a.supplierinvoice_date, '%d-%m-%Y') AS supplierinvoice_date," +
                "a.supplierinvoice_amount,a.sub_limit,a.status " +
                "from asm_trn_tsupplierinvoice a " +
                " left join bsb_mst_tanchorsupplier c on c.anchorsupplier_gid=a.created_by" +
                " where buyerapprove='Pending' " +
                " and a.buyer_gid='" + SqlText(buyer_gid) + "' order by a.invoice_gid desc ";
                dt_datatable = objdbconn.GetDataTable(msSQL);
                // Again the count of pending rows, stored in the same field the anchor-supplier
                // list uses.
                objcontact.count_approved = dt_datatable.Rows.Count;
                List<anchorrsupplierinvoice> result = new List<anchorrsupplierinvoice>();
                if ((dt_datatable != null) && (dt_datatable.Rows.Count != 0))
                {
                    foreach (DataRow dr in dt_datatable.Rows)
                    {
                        result.Add(new anchorrsupplierinvoice()
                        {
                            anchorsupplier2tag_gid = dr["anchorsupplier2tag_gid"].ToString(),
                            invoice_gid = dr["invoice_gid"].ToString(),
                            institution_gid = dr["institution_gid"].ToString(),
                            institution_name = dr["institution_name"].ToString(),
                            buyer_name = dr["buyer_name"].ToString(),
                            buyer_gid = dr["buyer_gid"].ToString(),
                            anchorsupplier_name = dr["anchorsupplier_name"].ToString(),
                            anchorsupplier_gid = dr["anchorsupplier_gid"].ToString(),
                            supplierinvoice_date = dr["supplierinvoice_date"].ToString(),
                            sub_limit = dr["sub_limit"].ToString(),
                            supplierinvoice_amount = dr["supplierinvoice_amount"].ToString(),
                            supplierinvoice_refno = dr["supplierinvoice_refno"].ToString(),
                            created_date = dr["created_date"].ToString(),
                            created_by = dr["created_by"].ToString(),
                            Status = dr["status"].ToString()
                        });

                    }
                }
                objcontact.anchorrsupplierinvoice = result;
                dt_datatable.Dispose();
            }
            catch (Exception objException)
            {
                string strline = "*******Date*****" + DateTime.Now.ToString("yyyy - MM - dd HH:mm:ss") + " ***********DataAccess: " + System.Reflection.MethodBase.GetCurrentMethod().Name + " *********** ******** " + msSQL + " ******** " + objException.Message.ToString() + " ***********";
                objdbconn.LogForAudit(strline, "BUY");
                objException.StackTrace.ToString();
                objcontact.status = false;
            }
        }
        /// <summary>
        /// Lists one buyer's invoices whose institution_flag is 'N' and marks each with
        /// inticateflag. Dainvoiceapproval sets that flag to 'N' whenever either side approves,
        /// which is how invoices enter this list.
        /// </summary>
        public void Dasendtoinstitution(MdlBsbTrnAnchorsupplierinvoice objcontact, string buyer_gid)
        {
            try
            {
                // The derived table q collapses all institution query rows for an invoice into one
                // value per invoice: 1 when any of them has status 'Y', else 0. For query rows
                // with statuses N and Y, MAX gives 1 and inticateflag is 'Y'. An invoice with no
                // query rows gets NULL, the CASE test fails, and it shows 'N'.
                msSQL = "Select a.anchorsupplier2tag_gid,a.invoice_gid,a.anchorsupplier_name,a.anchorsupplier_gid, " +
                       "CASE WHEN q.inticateflag_count > 0 THEN 'Y' ELSE 'N' END AS inticateflag,a.institution_name,a.buyer_name,a.buyer_gid,a.supplierinvoice_refno, " +
                            "DATE_FORMAT(a.created_date, '%d-%m-%Y') AS created_date, " +
                            "DATE_FORMAT(a.supplierinvoice_date, '%d-%m-%Y') AS supplierinvoice_date, " +
                            "a.supplierinvoice_amount,a.sub_limit,a.status from asm_trn_tsupplierinvoice a " +
                                 "left join bsb_mst_tanchorsupplier c on c.anchorsupplier_gid = a.anchorsupplier_gid " +
                                 "LEFT JOIN(SELECT invoiceapproval_gid, MAX(CASE WHEN status = 'Y' THEN 1 ELSE 0 END) AS inticateflag_count FROM asm_trn_tanchorsupplierinstitutionquery GROUP BY invoiceapproval_gid) q " +
                                 "ON q.invoiceapproval_gid = a.invoice_gid  " +
                                 "where institution_flag = 'N' and a.buyer_gid = '" + SqlText(buyer_gid) + "  '" +
                                "order by a.invoice_gid desc";
                dt_datatable = objdbconn.GetDataTable(msSQL);
                // Number of invoices returned for sending, stored in the same count field as the
                // approval summaries.
                objcontact.count_approved = dt_datatable.Rows.Count;
                List<anchorrsupplierinvoice> result = new List<anchorrsupplierinvoice>();
                if ((dt_datatable != null) && (dt_datatable.Rows.Count != 0))
                {
                    foreach (DataRow dr in dt_datatable.Rows)
                    {

                        result.Add(new anchorrsupplierinvoice()
                        {
                            anchorsupplier2tag_gid = dr["anchorsupplier2tag_gid"].ToString(),
                            inticateflag = dr["inticateflag"].ToString(),
                            invoice_gid = dr["invoice_gid"].ToString(),
                            institution_name = dr["institution_name"].ToString(),
                            buyer_name = dr["buyer_name"].ToString(),
                            buyer_gid = dr["buyer_gid"].ToString(),
                            anchorsupplier_name = dr["anchorsupplier_name"].ToString(),
                            anchorsupplier_gid = dr["anchorsupplier_gid"].ToString(),
                            supplierinvoice_date = dr["supplierinvoice_date"].ToString(),
                            sub_limit = dr["sub_limit"].ToString(),
                            supplierinvoice_amount = dr["supplierinvoice_amount"].ToString(),
                            supplierinvoice_refno = dr["supplierinvoice_refno"].ToString(),
                            created_date = dr["created_date"].ToString(),
                            Status = dr["status"].ToString()
                        });

                    }
                }
                objcontact.anchorrsupplierinvoice = result;
                dt_datatable.Dispose();
            }
            catch (Exception objException)
            {
                string strline = "*******Date*****" + DateTime.Now.ToString("yyyy - MM - dd HH:mm:ss") + " ***********DataAccess: " + System.Reflection.MethodBase.GetCurrentMethod().Name + " *********** ******** " + msSQL + " ******** " + objException.Message.ToString() + " ***********";
                // This method logs under "BSB" while the others in this class use "BUY".
                objdbconn.LogForAudit(strline, "BSB");
                objException.StackTrace.ToString();
                objcontact.status = false;
            }
        }

        /// <summary>
        /// Lists the institutions a buyer is tagged to through bsb_mst_tanchorsuppliertagbuyer into
        /// objcontact.institutionlist.
        /// </summary>
        public void DaGetInstitution(string buyer_gid, MdlBuyMstInvoice objcontact)
        {
            try
            {
                // DISTINCT collapses the many tag rows a buyer can have with one institution into
                // one entry. Because of the left join, a tag whose institution row is missing
                // still produces a row, with empty name, gid and status after the string
                // conversion.
                msSQL = "select distinct b.lgltrade_name,b.institution_gid,b.status from bsb_mst_tanchorsuppliertagbuyer a " +
                             "left join bsb_mst_tinstitution b on b.institution_gid=a.institution_gid " +
                             "where a.buyer_gid='" + SqlText(buyer_gid) + "'";
                dt_datatable = objdbconn.GetDataTable(msSQL);
                List<institutionlist> result = new List<institutionlist>();
                if ((dt_datatable != null) && (dt_datatable.Rows.Count != 0))
                {
                    foreach (DataRow dr in dt_datatable.Rows)
                    {
                        result.Add(new institutionlist()
                        {
                            institution_name = dr["lgltrade_name"].ToString(),
                            institution_gid = dr["institution_gid"].ToString(),
                            Status = dr["status"].ToString(),
                        });
                    }
                }
                objcontact.institutionlist = result;
                dt_datatable.Dispose();
            }
            catch (Exception objException)
            {
                string strline = "*******Date*****" + DateTime.Now.ToString("yyyy - MM - dd HH:mm:ss") + " ***********DataAccess: " + System.Reflection.MethodBase.GetCurrentMethod().Name + " *********** ******** " + msSQL + " ******** " + objException.Message.ToString() + " ***********";
                objdbconn.LogForAudit(strline, "BUY");
                objException.StackTrace.ToString();
                objcontact.status = false;
            }
        }

        /// <summary>
        /// Lists the anchor suppliers tagged to one buyer under one institution, ordered by trade
        /// name, into objcontact.buyerlist.
        /// </summary>
        public void DaGetBuyer(MdlBuyMstInvoice objcontact, string institution_gid, string buyer_gid)
        {
            try
            {
                // The "lgltrade_name is not null" filter drops tags whose supplier row is missing,
                // so the left join acts like an inner join here. Status comes from the tag row,
                // not from the supplier master.
                msSQL = "select b.lgltrade_name,b.anchorsupplier_gid,a.status,a.anchorsupplier2tag_gid from bsb_mst_tanchorsuppliertagbuyer a " +
                        " left join bsb_mst_tanchorsupplier b on b.anchorsupplier_gid=a.anchorsupplier_gid " +
                        "where a.buyer_gid='" + SqlText(buyer_gid) + "'" +
                        " and a.institution_gid='" + SqlText(institution_gid) + "' and b.lgltrade_name is not null order by b.lgltrade_name ";
                dt_datatable = objdbconn.GetDataTable(msSQL);
                List<buyerlist> result = new List<buyerlist>();
                if ((dt_datatable != null) && (dt_datatable.Rows.Count != 0))
                {
                    foreach (DataRow dr in dt_datatable.Rows)
                    {
                        result.Add(new buyerlist()
                        {
                            Status = dr["status"].ToString(),
                            anchorsupplier_name = dr["lgltrade_name"].ToString(),
                            anchorsupplier_gid = dr["anchorsupplier_gid"].ToString(),
                            anchorsupplier2tag_gid = dr["anchorsupplier2tag_gid"].ToString(),
                        });
                    }
                }
                objcontact.buyerlist = result;
                dt_datatable.Dispose();
            }
            catch (Exception objException)
            {
                string strline = "*******Date*****" + DateTime.Now.ToString("yyyy - MM - dd HH:mm:ss") + " ***********DataAccess: " + System.Reflection.MethodBase.GetCurrentMethod().Name + " *********** ******** " + msSQL + " ******** " + objException.Message.ToString() + " ***********";
                objdbconn.LogForAudit(strline, "BUY");
                objException.StackTrace.ToString();
                objcontact.status = false;
            }
        }

        /// <summary>
        /// Fills one buyer–supplier–institution tag's contact details and computes
        /// available_amount. The flow is: find the tag and its contact type, load address and
        /// contact fields, total the open invoices, then subtract disbursements net of repayments
        /// from the tag's sub-limit.
        /// </summary>
        public void DaGetdetails(MdlBuyMstInvoice objcontact, string anchorsupplier_gid, string institution_gid, string buyer_gid)
        {
            try
            {
                // Both scalar lookups use the same three-part key, so they read contact_type and
                // the tag gid from the same tag row when that row is unique.
                string contact_type = objdbconn.GetExecuteScalar("select contact_type from bsb_mst_tanchorsuppliertagbuyer where anchorsupplier_gid='" + SqlText(anchorsupplier_gid) + "' " +
                                                                 " and institution_gid='" + SqlText(institution_gid) + "' and buyer_gid='" + SqlText(buyer_gid) + "'");
                string anchorsupplier2tag_gid = objdbconn.GetExecuteScalar("select anchorsupplier2tag_gid from bsb_mst_tanchorsuppliertagbuyer where anchorsupplier_gid='" + SqlText(anchorsupplier_gid) + "' " +
                                                               " and institution_gid='" + SqlText(institution_gid) + "' and buyer_gid='" + SqlText(buyer_gid) + "'");
                // Every later query in this method is keyed on this tag gid, which is concatenated
                // without SqlText.
                objcontact.anchorsupplier2tag_gid = anchorsupplier2tag_gid;

                // Institution contacts take their address from bsb_mst_tcontact2address; any other
                // contact type reads name and address straight from bsb_mst_tcontact in the else
                // branch.
                if (contact_type == "Institution")
                {
                    msSQL = "select b.buyer_gid,b.contact_type,b.sub_limit,a.address_type,a.address1 ,a.address2,a.city,a.state,a.postal_code,a.country_name,a.Taluk," +
                " a.LandMark,a.District,a.latitude,a.longitude " +
                " from bsb_mst_tcontact2address a left join bsb_mst_tanchorsuppliertagbuyer b on b.buyer_gid=a.contact_gid " +
                " where  b.anchorsupplier2tag_gid='" + anchorsupplier2tag_gid + "'";
                    objODBCDatareader = objdbconn.GetDataReader(msSQL);
                    // Fields are copied only when the reader reports rows. Otherwise the model
                    // keeps its earlier values, including buyer_gid, which the next query uses as
                    // its key.
                    if (objODBCDatareader.HasRows == true)
                    {
                        objcontact.sub_limit = objODBCDatareader["sub_limit"].ToString();
                        objcontact.address_type = objODBCDatareader["address_type"].ToString();
                        objcontact.address1 = objODBCDatareader["address1"].ToString();
                        objcontact.address2 = objODBCDatareader["address2"].ToString();
                        objcontact.city = objODBCDatareader["city"].ToString();
                        objcontact.state = objODBCDatareader["state"].ToString();
                        objcontact.postal_code = objODBCDatareader["postal_code"].ToString();
                        objcontact.country_name = objODBCDatareader["country_name"].ToString();
                        objcontact.LandMark = objODBCDatareader["LandMark"].ToString();
                        objcontact.Taluk = objODBCDatareader["Taluk"].ToString();
                        objcontact.longitude = objODBCDatareader["longitude"].ToString();
                        objcontact.latitude = objODBCDatareader["latitude"].ToString();
                        objcontact.District = objODBCDatareader["District"].ToString();
                        objcontact.contact_type = objODBCDatareader["contact_type"].ToString();
                        objcontact.buyer_gid = objODBCDatareader["buyer_gid"].ToString();

                    }
                    objODBCDatareader.Close();
                    // The contact person and mobile number are looked up using the buyer_gid that
                    // the address query just wrote into the model.
                    msSQL = "select contact_person_name,mobile_no from bsb_mst_tcontact where contact_gid='" + objcontact.buyer_gid + "'";
                    objODBCDatareader = objdbconn.GetDataReader(msSQL);
                    if (objODBCDatareader.HasRows == true)
                    {
                        objcontact.contact_person_name = objODBCDatareader["contact_person_name"].ToString();
                        objcontact.mobile_no = objODBCDatareader["mobile_no"].ToString();
                    }
                    objODBCDatareader.Close();
                }
                else
                {
                    // Each CASE turns an empty string into '-' for display, while a NULL column
                    // fails the comparison and passes through as NULL. CONCAT of the three name
                    // parts gives NULL when any part is NULL. The mobile-number join can return
                    // several rows for one contact.
                    msSQL = "select c.buyer_gid,c.sub_limit,b.mobile_no,CONCAT(a.first_name, ' ', a.middle_name, ' ', a.last_name) AS contact_person_name," +
                            "CASE WHEN a.address1 = '' THEN '-' ELSE address1 END AS address1, " +
                            "CASE " +
                            "WHEN a.address2 = '' THEN '-' ELSE address2 END AS address2," +
                            "CASE WHEN a.city = '' THEN '-' " +
                                " ELSE city " +
                                " END AS city,CASE " +
                                    " WHEN a.state = '' THEN '-' " +
                                    " ELSE state " +
                                " END AS state,CASE " +
                                    " WHEN a.country_name = '' THEN '-' " +
                                    " ELSE country_name " +
                                " END AS country_name,CASE " +
                                " WHEN a.postal_code = '' THEN '-' " +
                                " ELSE postal_code " +
                                " END AS postal_code from bsb_mst_tcontact a " +
                                "left join bsb_mst_tcontact2mobileno b on b.contact_gid=a.contact_gid " +
                                "left join bsb_mst_tanchorsuppliertagbuyer c on c.buyer_gid = a.contact_gid " +
                                "where  c.anchorsupplier2tag_gid='" + anchorsupplier2tag_gid + "'";
                    objODBCDatareader = objdbconn.GetDataReader(msSQL);
                    if (objODBCDatareader.HasRows == true)
                    {
                        objcontact.address1 = objODBCDatareader["address1"].ToString();
                        objcontact.address2 = objODBCDatareader["address2"].ToString();
                        objcontact.city = objODBCDatareader["city"].ToString();
                        objcontact.state = objODBCDatareader["state"].ToString();
                        objcontact.postal_code = objODBCDatareader["postal_code"].ToString();
                        objcontact.country_name = objODBCDatareader["country_name"].ToString();
                        objcontact.contact_person_name = objODBCDatareader["contact_person_name"].ToString();
                        objcontact.mobile_no = objODBCDatareader["mobile_no"].ToString();
                        objcontact.buyer_gid = objODBCDatareader["buyer_gid"].ToString();
                        objcontact.sub_limit = objODBCDatareader["sub_limit"].ToString();
                    }
                    objODBCDatareader.Close();
                }
                // First part of the committed amount: every invoice under this tag that is neither
                // Rejected nor Approved. COALESCE makes an empty set sum to 0 instead of NULL, so
                // the parse below doesn't fail.
                msSQL = " select COALESCE(sum(supplierinvoice_amount),0) as totalamount from asm_trn_tsupplierinvoice where anchorsupplier2tag_gid='" + anchorsupplier2tag_gid + "' and status <> 'Rejected' and status <> 'Approved'";
                string suppliertotalamount = objdbconn.GetExecuteScalar(msSQL);

                // Second part: Approved invoices with no disbursementflag yet, meaning approved
                // but not yet disbursed.
                msSQL = " select COALESCE(sum(supplierinvoice_amount),0) as totalamount from asm_trn_tsupplierinvoice where anchorsupplier2tag_gid='" + anchorsupplier2tag_gid + "' and  status='Approved' and disbursementflag is null";
                string approvedtotalamount = objdbconn.GetExecuteScalar(msSQL);

                // Both totals are parsed with Double.Parse, which uses the current culture and
                // throws on text that isn't a number; a throw sends control to the catch block.
                suppliertotalamount = (Double.Parse(suppliertotalamount) + Double.Parse(approvedtotalamount)).ToString();

                // Reads the three gids back from the tag row itself, overwriting the buyer_gid set
                // by the address query, so the disbursement and repayment sums use the tag's own
                // key values.
                msSQL = " select anchorsupplier_gid,buyer_gid,institution_gid from  bsb_mst_tanchorsuppliertagbuyer  where anchorsupplier2tag_gid='" + anchorsupplier2tag_gid + "'";
                objODBCDatareader = objdbconn.GetDataReader(msSQL);


                if (objODBCDatareader.HasRows == true)
                {
                    objcontact.anchorsupplier_gid = objODBCDatareader["anchorsupplier_gid"].ToString();
                    objcontact.buyer_gid = objODBCDatareader["buyer_gid"].ToString();
                    objcontact.institution_gid = objODBCDatareader["institution_gid"].ToString();
                }
                objODBCDatareader.Close();

                // Total disbursed to this buyer for this supplier and institution; COALESCE gives
                // 0 when there are none.
                msSQL = " select COALESCE(sum(disbursement_amount),0) from   ins_trn_disbursementdetailsforbuyer where institution_gid='" + objcontact.institution_gid + "' " +
                 " and anchorsupplier_gid='" + objcontact.anchorsupplier_gid + "' and buyer_gid='" + objcontact.buyer_gid + "'";
                string disbursement_amount = objdbconn.GetExecuteScalar(msSQL);

                // Total principal repaid on the same key; repayments raise the available amount.
                msSQL = " select COALESCE(sum(principleamount),0) from ins_trn_trepaymentdetailsforbuyer where institution_gid='" + objcontact.institution_gid + "' " +
                " and anchorsupplier_gid='" + objcontact.anchorsupplier_gid + "' and buyer_gid='" + objcontact.buyer_gid + "'";
                string repayment_amount = objdbconn.GetExecuteScalar(msSQL);

                // Sub-limit minus disbursed plus repaid, then the committed invoice total below.
                // For example, a sub_limit of 100000 with 40000 disbursed and 10000 repaid leaves
                // 70000. With 15000 in pending invoices and 5000 approved but undisbursed,
                // available_amount is 50000. An empty sub_limit makes Double.Parse throw, and the
                // method ends with status false.
                Double subLimit = Double.Parse(objcontact.sub_limit) - Double.Parse(disbursement_amount) + Double.Parse(repayment_amount);
                objcontact.available_amount = (subLimit - Double.Parse(suppliertotalamount)).ToString();

            }
            catch (Exception objException)
            {
                string strline = "*******Date*****" + DateTime.Now.ToString("yyyy - MM - dd HH:mm:ss") + " ***********DataAccess: " + System.Reflection.MethodBase.GetCurrentMethod().Name + " *********** ******** " + msSQL + " ******** " + objException.Message.ToString() + " ***********";
                objdbconn.LogForAudit(strline, "BUY");
                objException.StackTrace.ToString();
                objcontact.status = false;
            }
        }
        /// <summary>
        /// Inserts a new supplier invoice for the side named by values.invoicetype and reports the
        /// new invoice gid in values.message. The side that creates the invoice is recorded as
        /// Approved and the other side as Pending.
        /// </summary>
        public void DaAddbuyerinvoice(contact values, string token)
        {
            try
            {

                // Buyer path: the buyer gid comes from the session token, not from the request,
                // and that side is pre-approved.
                if (values.invoicetype == "Buyer")
                {
                    getsessionvalues = Objgetgid.gettokenvalueactualbuyer(token);
                    values.buyer_gid = getsessionvalues.buyer_gid;
                    created_by = values.buyer_gid;
                    // The display name is the trade name for Institution contacts, otherwise
                    // first, middle and last name joined with spaces.
                    msSQL = " SELECT  CASE WHEN contact_type = 'Institution' THEN lgltrade_name" +
                        " ELSE CONCAT(first_name, ' ', middle_name, ' ', last_name)" +
                        "    END AS buyer_name FROM bsb_mst_tcontact where contact_gid='" + SqlText(values.buyer_gid) + "'";
                    values.buyer_name = objdbconn.GetExecuteScalar(msSQL);
                    values.buyerapprove = "Approved";
                    values.anchorsupplierapprove = "Pending";
                }
                // Anchor-supplier path: the supplier gid comes from the token, and its name is
                // looked up in the same contact table by that gid.
                if (values.invoicetype == "Anchorsupplier")
                {
                    getsessionvalues = Objgetgid.gettokenvaluesupplier(token);
                    values.anchorsupplier_gid = getsessionvalues.anchorsupplier_gid;
                    created_by = values.anchorsupplier_gid;
                    msSQL = " SELECT  CASE WHEN contact_type = 'Institution' THEN lgltrade_name" +
                      " ELSE CONCAT(first_name, ' ', middle_name, ' ', last_name)" +
                      "    END AS buyer_name FROM bsb_mst_tcontact where contact_gid='" + SqlText(values.anchorsupplier_gid) + "'";
                    values.anchorsupplier_name = objdbconn.GetExecuteScalar(msSQL);
                    values.buyerapprove = "Pending";
                    values.anchorsupplierapprove = "Approved";
                }
                // Generates the new invoice gid from the "ADSU" sequence. The same value is used
                // in the insert, the follow-up update and the returned message.
                msGetGid = objcmnfunctions.GetMasterGID("ADSU");
                // Strips digit-group commas before the amount is bound, so "1,25,000.50" is stored
                // as "125000.50".
                var lsinvoice_amount = values.invoice_amount.Replace(",", "");
                // The statement mixes concatenated literals with nine ? placeholders. The invoice
                // date must arrive as day-month-four-digit-year with dashes to match STR_TO_DATE's
                // '%d-%m-%Y' pattern. status starts as Pending whichever side creates the invoice.
                msSQL = "insert into asm_trn_tsupplierinvoice( invoice_gid, institution_gid, institution_name, anchorsupplier_name, anchorsupplier_gid, buyer_name, buyer_gid, sub_limit ,supplierinvoice_refno,anchorsupplier2tag_gid," +
                "supplierinvoice_amount, supplierinvoice_date,invoiceuploadedby,status,anchorsupplierapprove,buyerapprove,destination,dispatched,termsofdelivery,created_by, created_date) " +
                 " values('" + msGetGid + "','" + SqlText(values.institution_gid) + "',?,?,'" + SqlText(values.anchorsupplier_gid) + "'," +
                 "?,'" + SqlText(values.buyer_gid) + "','" + SqlText(values.sub_limit) + "',?,'" + SqlText(values.anchorsupplier2tag_gid) + "'," +
                 "?, STR_TO_DATE(?, '%d-%m-%Y')," +
                 "'" + SqlText(values.invoicetype) + "','Pending','" + values.anchorsupplierapprove + "','" + values.buyerapprove + "',?," +
                 "?,?,'" + SqlText(created_by) + "', '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "')";
                // The nine arguments bind to the placeholders by position: institution name,
                // supplier name, buyer name, reference number, amount, date, destination,
                // dispatched, terms of delivery. Reordering either the SQL or this list shifts
                // values into the wrong columns.
                mnResult = objdbconn.ExecuteNonQuerySQL(msSQL, values.institution_name, values.anchorsupplier_name, values.buyer_name, values.invoiceref_no,
                    lsinvoice_amount, values.invoice_date, values.destination, values.dispatched, values.termsofdelivery);
                // Only after a successful insert is the creator's approval timestamp written,
                // using the same gid, to either buyerapprovaldate or anchorsupplierapproval_date
                // depending on the side.
                if (mnResult != 0)
                {
                    if (values.invoicetype == "Buyer")
                    {
                        msSQL = "update asm_trn_tsupplierinvoice set buyerapprovaldate='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "' where   invoice_gid='" + msGetGid + "'";
                    }
                    if (values.invoicetype == "Anchorsupplier")
                    {
                        msSQL = "update asm_trn_tsupplierinvoice set anchorsupplierapproval_date='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "' where  invoice_gid='" + msGetGid + "'";
                    }
                    // The update is run through GetExecuteScalar, and its return value is stored
                    // back into msSQL.
                    msSQL = objdbconn.GetExecuteScalar(msSQL);
                    values.status = true;
                    // On success the caller gets the new invoice gid in message rather than a
                    // toaster text.
                    values.message = msGetGid;
                }
                else
                {
                    values.status = false;

                }
            }
            catch (Exception objException)
            {
                string strline = "*******Date*****" + DateTime.Now.ToString("yyyy - MM - dd HH:mm:ss") + " ***********DataAccess: " + System.Reflection.MethodBase.GetCurrentMethod().Name + " *********** ******** " + msSQL + " ******** " + objException.Message.ToString() + " ***********";
                objdbconn.LogForAudit(strline, "BUY");
                objException.StackTrace.ToString();
                values.status = false;
            }
        }
        /// <summary>
        /// Approves an existing invoice for the side named in values.approveby. It stores the
        /// remark and the approval time and resets institution_flag to 'N', which puts the invoice
        /// into the Dasendtoinstitution list.
        /// </summary>
        public void Dainvoiceapproval(contact values, string token)
        {
            try
            {
                if (values.approveby == "Buyer")
                {
                    // The two branches differ only in which approval, date and remark columns they
                    // set; the invoice gid and remark pass through SqlText.
                    msSQL = "update asm_trn_tsupplierinvoice set buyerapprove='Approved',  buyerapprovaldate='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "', institution_flag='N', buyerapproveremark= '" + SqlText(values.remarks) + "' where invoice_gid='" + SqlText(values.invoice_gid) + "'";
                }
                if (values.approveby == "Anchorsupplier")
                {
                    msSQL = "update asm_trn_tsupplierinvoice set anchorsupplierapprove='Approved',  anchorsupplierapproval_date='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "', institution_flag='N', anchorsupplierapproveremark= '" + SqlText(values.remarks) + "' where invoice_gid='" + SqlText(values.invoice_gid) + "'";
                }
                mnResult = objdbconn.ExecuteNonQuerySQL(msSQL);
                // A zero row count, for example when no invoice has the given gid, is reported as
                // failure with the ASMBUYIAER002 message; otherwise the ASMBUYIAPP002 message is
                // returned.
                if (mnResult != 0)
                {

                    values.status = true;
                    values.message = toaster.ASMBUYIAPP002;
                }
                else
                {
                    values.status = false;
                    values.message = toaster.ASMBUYIAER002;
                }
            }
            catch (Exception objException)
            {
                string strline = "*******Date*****" + DateTime.Now.ToString("yyyy - MM - dd HH:mm:ss") + " ***********DataAccess: " + System.Reflection.MethodBase.GetCurrentMethod().Name + " *********** ******** " + msSQL + " ******** " + objException.Message.ToString() + " ***********";
                objdbconn.LogForAudit(strline, "BUY");
                objException.StackTrace.ToString();
                values.status = false;
            }
        }

        /// <summary>
        /// Lists every invoice for one buyer, of any status, newest gid first, into
        /// objcontact.buyerinvoicereport.
        /// </summary>
        public void DaBuyerReport(string buyer_gid, MdlBuyMstInvoice objcontact)
        {
            try
            {
                // disbursementflag is shown as Yes only when the stored value compares equal to
                // 'y'; NULL and anything else show No.
                msSQL = " select invoice_gid,supplierinvoice_refno,institution_name,status," +
                " CASE WHEN disbursementflag = 'y' THEN 'Yes'" +
                "ELSE 'No'" +
                "END AS disbursementflag," +
                "DATE_FORMAT(supplierinvoice_date, '%d-%m-%Y') AS supplierinvoice_date," +
                " supplierinvoice_amount, anchorsupplier_name, status from asm_trn_tsupplierinvoice  " +
                " where buyer_gid ='" + SqlText(buyer_gid) + "'" +
                "order by  invoice_gid desc";
                dt_datatable = objdbconn.GetDataTable(msSQL);
                List<buyerinvoicereport> result = new List<buyerinvoicereport>();
                if ((dt_datatable != null) && (dt_datatable.Rows.Count != 0))
                {
                    foreach (DataRow dr in dt_datatable.Rows)
                    {
                        result.Add(new buyerinvoicereport()
                        {
                            invoice_gid = dr["invoice_gid"].ToString(),
                            anchorsupplier_name = dr["anchorsupplier_name"].ToString(),
                            institution_name = dr["institution_name"].ToString(),
                            Status = dr["status"].ToString(),
                            supplierinvoice_amount = dr["supplierinvoice_amount"].ToString(),
                            supplierinvoice_date = dr["supplierinvoice_date"].ToString(),
                            supplierinvoice_refno = dr["supplierinvoice_refno"].ToString(),
                            disbursementflag = dr["disbursementflag"].ToString(),
                        });

                    }
                }
                // As in the other listings, an empty result still assigns an empty list on
                // success.
                objcontact.buyerinvoicereport = result;
                dt_datatable.Dispose();
            }
            catch (Exception objException)
            {
                string strline = "*******Date*****" + DateTime.Now.ToString("yyyy - MM - dd HH:mm:ss") + " ***********DataAccess: " + System.Reflection.MethodBase.GetCurrentMethod().Name + " *********** ******** " + msSQL + " ******** " + objException.Message.ToString() + " ***********";
                objdbconn.LogForAudit(strline, "BUY");
                objException.StackTrace.ToString();
                // The report list is left unassigned on failure, so callers should check status
                // before reading it.
                objcontact.status = false;
            }
        }
    }
}
