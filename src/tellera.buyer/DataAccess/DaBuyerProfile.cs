/*
 * Reads buyer data from the database through dbconn: a buyer's name, a contact type for the
 * profile check, and a navigation menu of up to four levels built from one module table. Each
 * public method fills a MdlBuyerProfile supplied by the caller. On success it sets status to true.
 * On an exception it logs the SQL text and the message through LogForAudit and sets status to
 * false. Queries are built by joining strings, with caller values passed through EscapeSqlValue.
 * The msSQL and table fields live on the instance, so each call overwrites what the previous one
 * left there.
 */
using tellera.utilities.Functions;
using System;
using System.Data;
using System.Data.Odbc;
using System.Web;
using System.Collections.Generic;
using System.Linq;
using tellera.buyer.Models;
using System.Web.UI;
using System.Net.Mail;
using System.Web.UI.WebControls;
using System.Net.Http.Headers;
using System.Data.SqlClient;
using System.CodeDom;
using System.Security.Policy;

namespace tellera.buyer.DataAccess
{
    public class DaBuyerProfile
    {
        dbconn objdbconn = new dbconn();
        string msSQL = string.Empty;
        cmnfunctions objcmnfunctions = new cmnfunctions();
        string menu_ind_up_first = string.Empty;
        string menu_ind_down_first = string.Empty;
        string menu_ind_up_second = string.Empty;
        string menu_ind_down_second = string.Empty;
        Fnazurestorage objcmnstorage = new Fnazurestorage();
        HttpPostedFile httpPostedFile;
        string lsmaster_value;
        string lschecklist_name;

        string lsdocumentgid;
        OdbcDataReader objODBCDatareader;
        Dictionary<string, object> objGetReaderScalar;
        string lssalutation_gid;
        string lssalutation_code, msGetGid, msGetCode;
        DataTable dt_datatable;
        DataTable dt_levelone;
        int mnResult; int mnResult1; string lspath, msGetGID;

        /// <summary>
        /// Null becomes an empty string, so a missing id matches rows whose key is ''. Backslashes
        /// are doubled and single quotes doubled for a quoted SQL literal, so "O'Neil" becomes
        /// "O''Neil" and "a\b" becomes "a\\b".
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return (value ?? string.Empty).Replace("\\", "\\\\").Replace("'", "''");
        }

        //Employee name
        public void DaGetEmployeename(string buyer_gid, MdlBuyerProfile values)
        {
            try
            {
                // The lookup is by buyer_gid on the tagged-buyer table, and the value is escaped
                // before it is placed inside the quotes.
                msSQL = "select buyer_name from bsb_mst_tanchorsuppliertagbuyer where buyer_gid ='" + EscapeSqlValue(buyer_gid) + "'";
                dt_datatable = objdbconn.GetDataTable(msSQL);
                objODBCDatareader = objdbconn.GetDataReader(msSQL);

                // When no row matches, buyer_name keeps whatever value the caller's model already
                // had, and status is still set to true.
                if (objODBCDatareader.HasRows == true)
                {
                    values.buyer_name = objODBCDatareader["buyer_name"].ToString();
                }
                objODBCDatareader.Close();
                values.status = true;
            }
            catch (Exception ex)
            {
                // The audit line joins a timestamp, the method name found through reflection, the
                // last SQL text and the exception message, and is tagged with the "BUY" module
                // code.
                string strline = "*******Date*****" + DateTime.Now.ToString("yyyy - MM - dd HH:mm:ss") + " ***********DataAccess: " + System.Reflection.MethodBase.GetCurrentMethod().Name + " *********** ******** " + msSQL + " ******** " + ex.Message.ToString() + " ***********";
                objdbconn.LogForAudit(strline, "BUY");
                ex.StackTrace.ToString();
                values.status = false;
            }

        }


        //Actual_Menu part
        public void ActualBuyertopmenu(string user_gid, MdlBuyerProfile values)
        {
            // templist gathers the top-level entries; each entry holds its own nested submenu
            // lists.
            List<sys_menu> templist = new List<sys_menu>();
            List<mdlMenuData> filterData = new List<mdlMenuData>();
            // Every module row is loaded in one query and the tree is built in memory, so the
            // user_gid argument has no effect on which rows are returned.
            msSQL = "SELECT module_gid, module_name, sref,  menu_level, module_gid_parent, display_order " +
                    " FROM adm_mst_tactualbuyermodule ";
            dt_levelone = objdbconn.GetDataTable(msSQL);
            // A null table skips the whole build, sets only the message, and leaves status and
            // menu_list unchanged.
            if (dt_levelone != null)
            {
                filterData = cmnfunctions.ConvertDataTable<mdlMenuData>(dt_levelone);
                try
                {
                    // menu_level is compared as a string, so only rows whose value is exactly "1"
                    // become top entries.
                    List<mdlMenuData> First_level = filterData.Where(a => a.menu_level == "1").ToList();
                    // With no level-1 rows, menu_list is never assigned, yet status still ends up
                    // true.
                    if (First_level.Count != 0)
                    {
                        foreach (var fst in First_level)
                        {
                            // Children are matched on module_gid_parent equal to the parent's
                            // module_gid and ordered by display_order. Grouping by module_gid then
                            // collapses duplicate rows: if two rows share module_gid "M5", only
                            // the first in display order is kept.
                            List<mdlMenuData> second_level = filterData.Where(a => a.menu_level == "2" && a.module_gid_parent == fst.module_gid).OrderBy(a => a.display_order).GroupBy(a => a.module_gid).Select(group => new mdlMenuData
                            {
                                module_gid = group.Key,
                                module_name = group.First().module_name,
                                sref = group.First().sref,
                                menu_level = group.First().menu_level,
                                module_gid_parent = group.First().module_gid_parent,
                                display_order = group.First().display_order
                            }).ToList();
                            List<sys_submenu> submenu_list = new List<sys_submenu>();
                            if (second_level != null)
                            {
                                foreach (var sec in second_level)
                                {
                                    // Third-level items are chosen the same way as the second
                                    // level, with their parent being the current second-level
                                    // module.
                                    List<mdlMenuData> third_level = filterData.Where(a => a.menu_level == "3" && a.module_gid_parent == sec.module_gid).OrderBy(a => a.display_order).GroupBy(a => a.module_gid).Select(group => new mdlMenuData
                                    {
                                        module_gid = group.Key,
                                        module_name = group.First().module_name,
                                        sref = group.First().sref,
                                        menu_level = group.First().menu_level,
                                        module_gid_parent = group.First().module_gid_parent,
                                        display_order = group.First().display_order
                                    }).ToList();

                                    List<sys_sub1menu> sub1menu_list = new List<sys_sub1menu>();
                                    if (third_level != null)
                                    {
                                        foreach (var third in third_level)
                                        {
                                            // Fourth-level rows are grouped but not collapsed. The
                                            // SelectMany call below flattens every row of every
                                            // group, so two rows sharing one module_gid give two
                                            // leaf entries.
                                            List<IGrouping<string, mdlMenuData>> fourth_level = filterData.Where(a => a.menu_level == "4" && a.module_gid_parent == third.module_gid).OrderBy(a => a.display_order).GroupBy(a => a.module_gid).ToList();
                                            List<sys_sub2menu> sub2menu_list = new List<sys_sub2menu>();
                                            if (fourth_level != null)
                                            {
                                                menu_ind_up_second = "fa fa-angle-up";
                                                menu_ind_down_second = "fa fa-angle-down";
                                                sub2menu_list = fourth_level.SelectMany(group => group).Select(row => new sys_sub2menu { text = row.module_name, sref = row.sref }).ToList();
                                            }

                                            // The third-level item is added even when it has no
                                            // children, in which case its sub2menu list is empty.
                                            sub1menu_list.Add(new sys_sub1menu
                                            {
                                                text = third.module_name,
                                                sref = third.sref,
                                                sub2menu = sub2menu_list
                                            });

                                        }
                                    }



                                    // Each second-level entry carries the third-level list built
                                    // for it in the loop above.
                                    submenu_list.Add(new sys_submenu
                                    {
                                        text = sec.module_name,
                                        sref = sec.sref,
                                        sub1menu = sub1menu_list
                                    });

                                }
                            }
                            else
                            {
                                menu_ind_up_first = "";
                                menu_ind_down_first = "";
                            }

                            // menu_indication and menu_indication1 come from instance fields that
                            // this method sets only to empty strings.
                            templist.Add(new sys_menu
                            {
                                text = fst.module_name,
                                sref = fst.sref,
                                menu_indication = menu_ind_up_first,
                                menu_indication1 = menu_ind_down_first,
                                label = "label label-success",
                                submenu = submenu_list

                            });
                            // The same templist reference is assigned on every pass, so after the
                            // loop menu_list holds every top-level entry in table order.
                            values.menu_list = templist;
                        }
                    }

                    values.status = true;

                }
                catch (Exception ex)
                {
                    string strline = "*******Date*****" + DateTime.Now.ToString("yyyy - MM - dd HH:mm:ss") + " ***********DataAccess: " + System.Reflection.MethodBase.GetCurrentMethod().Name + " *********** ******** " + msSQL + " ******** " + ex.Message.ToString() + " ***********";
                    objdbconn.LogForAudit(strline, "BUY");
                    ex.StackTrace.ToString();
                    values.status = false;
                }
                // Reached both after success and after a caught exception, so the table is
                // released on either path.
                dt_levelone.Dispose();
            }
            else
            {
                values.message = "No data Found";
                dt_levelone?.Dispose();
            }
        }

        // buyer profile check
        public void Daprofilecheck(MdlBuyerProfile values, string buyer_gid)
        {
            try
            {
                // The buyer_gid argument is compared against contact_gid, so the buyer id is
                // expected to be a contact key. Unlike the other methods, this one takes the model
                // as its first parameter.
                msSQL = "select contact_type from bsb_mst_tcontact where contact_gid='" + EscapeSqlValue(buyer_gid) + "'";
                // contact_type receives whatever GetExecuteScalar returns for the first column of
                // the result.
                values.contact_type = objdbconn.GetExecuteScalar(msSQL, "");
                values.status = true;

            }
            catch (Exception ex)
            {
                string strline = "*******Date*****" + DateTime.Now.ToString("yyyy - MM - dd HH:mm:ss") + " ***********DataAccess: " + System.Reflection.MethodBase.GetCurrentMethod().Name + " *********** ******** " + msSQL + " ******** " + ex.Message.ToString() + " ***********";
                objdbconn.LogForAudit(strline, "BUY");
                ex.StackTrace.ToString();
                values.status = false;
            }
        }


    }
}
