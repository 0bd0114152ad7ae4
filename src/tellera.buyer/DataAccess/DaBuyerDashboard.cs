/*
 * Reads buyer dashboard data over ODBC and writes it into a MdlBuyerDashboard that the caller
 * passes in. It covers four views: the institutions tagged to a buyer, the anchor suppliers under
 * one institution, the invoice reference numbers with open institution queries, and the invoice
 * counts plus remaining credit for one buyer, supplier and institution tag. Each method builds SQL
 * with escaped values inlined, runs it through dbconn, copies rows or scalars into the model and
 * sets values.status. The methods share the msSQL, dt_datatable and reader fields, so one instance
 * should serve one call at a time.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.Linq;
using System.Security.Cryptography;
using System.Web;
using System.Web.Http;
using System.Web.UI.WebControls;
using tellera.buyer.Models;
using tellera.utilities;
using tellera.utilities.Functions;

namespace tellera.buyer.DataAccess
{
    public class DaBuyerDashboard
    {
        /// <summary>
        /// Holds the query text most recently built; every catch block puts it in the audit line,
        /// so each query is assigned here before it runs.
        /// </summary>
        string msSQL = string.Empty;
        HttpPostedFile httpPostedFile; string lsmaster_value;
        OdbcDataReader objODBCDatareader;
        string lschecklist_name; string lsdocumentgid;
        private dbconn objdbconn = new dbconn();
        private Dictionary<string, object> objGetReaderScalar;
        DataTable dt_datatable;

        /// <summary>
        /// Doubles backslashes and single quotes so a value can sit inside a single-quoted SQL
        /// literal, for example O'Neil becomes O''Neil; null passes through as null.
        /// </summary>
        private static string SqlEscape(string value)
        {
            return value == null ? null : value.Replace("\\", "\\\\").Replace("'", "''");
        }

        public void DaGetinstitutionlist(string buyer_gid, MdlBuyerDashboard values)
        {
            try
            {
                // Distinct collapses the repeated rows a buyer gets when it is tagged to one
                // institution through several anchor suppliers. The left join keeps tags whose
                // institution row is missing, and DBNull.ToString turns those columns into empty
                // strings.
                msSQL = "select distinct a.institution_gid,b.lgltrade_name,b.status  from bsb_mst_tanchorsuppliertagbuyer a left join bsb_mst_tinstitution b on b.institution_gid=a.institution_gid where a.buyer_gid='" + SqlEscape(buyer_gid) + "' ";
                dt_datatable = objdbconn.GetDataTable(msSQL);
                List<buyer_list> result = new List<buyer_list>();
                // With no rows buyer_list keeps its previous value and status still becomes true,
                // so an empty result is not reported as a failure.
                if (dt_datatable != null && dt_datatable.Rows.Count != 0)
                {
                    foreach (DataRow dr in dt_datatable.Rows)
                    {
                        result.Add(new buyer_list
                        {
                            lgltrade_name = dr["lgltrade_name"].ToString(),
                            institution_gid = dr["institution_gid"].ToString(),
                            status = dr["status"].ToString()
                        });
                    }
                    values.buyer_list = result;
                }
                dt_datatable.Dispose();
                values.status = true;
            }
            catch (Exception ex)
            {
                // Builds one audit line from a timestamp, the method name, the last query in msSQL
                // and the exception message, and logs it under the BUY category before status is
                // set to false.
                string strline = "*******Date*****" + DateTime.Now.ToString("yyyy - MM - dd HH:mm:ss") + " ***********" + "DataAccess: "
                               + System.Reflection.MethodBase.GetCurrentMethod().Name + " *********** " + "******** " + msSQL + " ******** " + ex.Message.ToString() + " ***********";
                objdbconn.LogForAudit(strline, "BUY");
                ex.StackTrace.ToString();
                values.status = false;
            }
        }
        public void DaGetDonuChartCount(string buyer_gid, string institution_gid, string anchorsupplier_gid, MdlBuyerDashboard values)
        {
            try
            {
                // Looks up the tag gid that links this buyer, supplier and institution. The gid is
                // escaped because it is inlined into every later query in this method.
                msSQL = "select anchorsupplier2tag_gid from bsb_mst_tanchorsuppliertagbuyer where institution_gid='" + SqlEscape(institution_gid) + "'  and anchorsupplier_gid='" + SqlEscape(anchorsupplier_gid) + "' and buyer_gid='" + SqlEscape(buyer_gid) + "' ";
                string gid = SqlEscape(objdbconn.GetExecuteScalar(msSQL));

                // Returns one row of four invoice counts for the tag. Pending, Approved and
                // Rejected only count rows with institution_flag 'N', while Hold counts rows
                // whatever their institution_flag.
                msSQL = "select  ( select count(*) from asm_trn_tsupplierinvoice where status='Pending'  and institution_flag ='N' and  anchorsupplier2tag_gid='" + gid + "') as Pending, ( select count(*) from asm_trn_tsupplierinvoice where status='Approved' and  institution_flag ='N' and anchorsupplier2tag_gid='" + gid + "') as Approved, ( select count(*) from asm_trn_tsupplierinvoice where status='Rejected' and   institution_flag ='N' and anchorsupplier2tag_gid='" + gid + "') as Rejected,( select count(*) from asm_trn_tsupplierinvoice where status='Hold' and anchorsupplier2tag_gid='" + gid + "') as Hold ";
                objODBCDatareader = objdbconn.GetDataReader(msSQL);
                // When the reader reports no rows, the four ins counts stay unset.
                if (objODBCDatareader.HasRows == true)
                {
                    values.inspending = objODBCDatareader["Pending"].ToString();
                    values.insApproved = objODBCDatareader["Approved"].ToString();
                    values.insRejected = objODBCDatareader["Rejected"].ToString();
                    values.insHold = objODBCDatareader["Hold"].ToString();

                }
                objODBCDatareader.Close();

                // Counts the anchor supplier's own approval column, anchorsupplierapprove, which
                // is separate from the institution status counted above.
                msSQL = "select  ( select count(*) from asm_trn_tsupplierinvoice where anchorsupplierapprove='Pending'   and  anchorsupplier2tag_gid='" + gid + "') as Pending, ( select count(*) from asm_trn_tsupplierinvoice where anchorsupplierapprove='Approved'  and anchorsupplier2tag_gid='" + gid + "') as Approved ";
                objODBCDatareader = objdbconn.GetDataReader(msSQL);
                if (objODBCDatareader.HasRows == true)
                {
                    values.ancpending = objODBCDatareader["Pending"].ToString();
                    values.ancApproved = objODBCDatareader["Approved"].ToString();

                }
                objODBCDatareader.Close();


                // COALESCE returns 0 instead of NULL when nothing matches, so Double.Parse below
                // still gets a number.
                msSQL = " select COALESCE(sum(disbursement_amount),0) from  " +
                        " ins_trn_disbursementdetailsforbuyer where institution_gid='" + SqlEscape(institution_gid) + "'  and anchorsupplier_gid='" + SqlEscape(anchorsupplier_gid) + "' and buyer_gid='" + SqlEscape(buyer_gid) + "'";
                values.totaldisbursementamount = objdbconn.GetExecuteScalar(msSQL);

                msSQL = " select COALESCE(sum(principleamount),0) from ins_trn_trepaymentdetailsforbuyer where institution_gid='" + SqlEscape(institution_gid) + "'  and anchorsupplier_gid='" + SqlEscape(anchorsupplier_gid) + "' and buyer_gid='" + SqlEscape(buyer_gid) + "'";
                values.totalrepaymentamount = objdbconn.GetExecuteScalar(msSQL);

                msSQL = "select sub_limit from bsb_mst_tanchorsuppliertagbuyer where  anchorsupplier2tag_gid='" + gid + "'";
                values.sub_limit = objdbconn.GetExecuteScalar(msSQL);

                // Sums invoices that are still open, meaning neither Rejected nor Approved.
                // Together with the next query, this gives the amount already committed against
                // the limit.
                msSQL = " select COALESCE(sum(supplierinvoice_amount),0) as totalamount from asm_trn_tsupplierinvoice where anchorsupplier2tag_gid='" + gid + "' and status <> 'Rejected' and status <> 'Approved'";
                string suppliertotalamount = objdbconn.GetExecuteScalar(msSQL);


                // Adds approved invoices that have not yet been disbursed; once disbursementflag
                // is set, they count under disbursements instead.
                msSQL = " select COALESCE(sum(supplierinvoice_amount),0) as totalamount from asm_trn_tsupplierinvoice where anchorsupplier2tag_gid='" + gid + "' and  status='Approved' and disbursementflag is null";
                string approvedtotalamount = objdbconn.GetExecuteScalar(msSQL);


                suppliertotalamount = ((Double.Parse(suppliertotalamount)) + (Double.Parse(approvedtotalamount))).ToString();


                // The remaining limit is sub_limit minus disbursed plus repaid. For example,
                // 100000 - 60000 + 20000 = 60000. If any scalar is not numeric, Double.Parse
                // throws and the catch sets status to false.
                double sublimit = Double.Parse(values.sub_limit) - Double.Parse(values.totaldisbursementamount) + Double.Parse(values.totalrepaymentamount);

                // Available credit is the remaining limit minus the committed invoices. Continuing
                // the example, 15000 open plus 5000 approved and undisbursed gives 60000 - 20000 =
                // 40000, returned as a string.
                values.available_amount = (sublimit - (Double.Parse(suppliertotalamount))).ToString();
                values.status = true;
            }


            catch (Exception ex)
            {
                string strline = "*******Date*****" + DateTime.Now.ToString("yyyy - MM - dd HH:mm:ss") + " ***********" + "DataAccess: "
                               + System.Reflection.MethodBase.GetCurrentMethod().Name + " *********** " + "******** " + msSQL + " ******** " + ex.Message.ToString() + " ***********";
                objdbconn.LogForAudit(strline, "BUY");
                ex.StackTrace.ToString();
                values.status = false;
            }
        }

        public void DaGetanchorsupplier(string buyer_gid, string institution_gid, MdlBuyerDashboard values)
        {
            try
            {
                // Requiring lgltrade_name to be non-null drops the tag rows that the left join
                // could not match to a supplier.
                msSQL = " select distinct b.lgltrade_name,a.anchorsupplier_gid from bsb_mst_tanchorsuppliertagbuyer a " +
                    "  left join bsb_mst_tanchorsupplier b on a.anchorsupplier_gid=b.anchorsupplier_gid  where a.institution_gid='" + SqlEscape(institution_gid) + "' and a.buyer_gid='" + SqlEscape(buyer_gid) + "' and b.lgltrade_name is not null";
                dt_datatable = objdbconn.GetDataTable(msSQL);
                List<anchorsupplier> result = new List<anchorsupplier>();
                if (dt_datatable != null && dt_datatable.Rows.Count != 0)
                {
                    foreach (DataRow dr in dt_datatable.Rows)
                    {
                        result.Add(new anchorsupplier
                        {
                            lgltrade_name = dr["lgltrade_name"].ToString(),
                            anchorsupplier_gid = dr["anchorsupplier_gid"].ToString()
                        });
                    }
                    // Writes the same anchorsupplier property as
                    // Getanchorsupplierqueryfrominstitution, so the later call on one model
                    // replaces the earlier list.
                    values.anchorsupplier = result;
                }
                dt_datatable.Dispose();
                values.status = true;
            }
            catch (Exception ex)
            {
                string strline = "*******Date*****" + DateTime.Now.ToString("yyyy - MM - dd HH:mm:ss") + " ***********" + "DataAccess: "
                               + System.Reflection.MethodBase.GetCurrentMethod().Name + " *********** " + "******** " + msSQL + " ******** " + ex.Message.ToString() + " ***********";
                objdbconn.LogForAudit(strline, "BUY");
                ex.StackTrace.ToString();
                values.status = false;
            }
        }

        public void Getanchorsupplierqueryfrominstitution(string buyer_gid, string institution_gid, string anchorsupplier_gid, MdlBuyerDashboard values)
        {
            try
            {
                // Finds invoices of this buyer, supplier and institution that have query rows with
                // status 'Y'. Grouping by invoiceapproval_gid returns each invoice once even when
                // it has several queries.
                msSQL = " SELECT b.supplierinvoice_refno " +
                    " FROM asm_trn_tanchorsupplierinstitutionquery a" +
                    "   LEFT JOIN asm_trn_tsupplierinvoice b" +
                    "    ON b.invoice_gid = a.invoiceapproval_gid" +
                    "   WHERE a.status = 'Y'" +
                    "  AND b.supplierinvoice_refno IS NOT NULL" +
                    "   AND b.anchorsupplier_gid = '" + SqlEscape(anchorsupplier_gid) + "'" +
                    "   AND b.institution_gid = '" + SqlEscape(institution_gid) + "'" +
                    "  AND b.buyer_gid = '" + SqlEscape(buyer_gid) + "' " +
                    "GROUP BY a.invoiceapproval_gid";
                dt_datatable = objdbconn.GetDataTable(msSQL);
                List<anchorsupplier> result = new List<anchorsupplier>();
                if (dt_datatable != null && dt_datatable.Rows.Count != 0)
                {
                    foreach (DataRow dr in dt_datatable.Rows)
                    {
                        // Only the reference number is filled; the gid and name on these entries
                        // stay null.
                        result.Add(new anchorsupplier
                        {
                            supplierinvoice_refno = dr["supplierinvoice_refno"].ToString(),
                        });
                    }
                    values.anchorsupplier = result;
                }
                dt_datatable.Dispose();
                values.status = true;
            }
            catch (Exception ex)
            {
                string strline = "*******Date*****" + DateTime.Now.ToString("yyyy - MM - dd HH:mm:ss") + " ***********" + "DataAccess: "
                               + System.Reflection.MethodBase.GetCurrentMethod().Name + " *********** " + "******** " + msSQL + " ******** " + ex.Message.ToString() + " ***********";
                objdbconn.LogForAudit(strline, "BUY");
                ex.StackTrace.ToString();
                values.status = false;
            }
        }


    }
}
