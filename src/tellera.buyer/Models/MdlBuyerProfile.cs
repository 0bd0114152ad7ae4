/*
 * Holds a buyer's identity, contact type and menu list, with its own status and message rather
 * than inheriting result.
 */
using System.Collections.Generic;

namespace tellera.buyer.Models
{
    public class MdlBuyerProfile
    {
        public string buyer_gid { get; set; }
        public string contact_type { get; set; }
        public string buyer_name { get; set; }

        public bool status { get; set; }
        public string message { get; set; }
        public List<sys_menu> menu_list { get; set; }
    }
}
