/*
 * Plain data shapes for the buyer menu. mdlMenuData holds one flat module row with its parent gid,
 * level and display order. sys_menu, sys_submenu, sys_sub1menu and sys_sub2menu form a tree of at
 * most four levels, each node holding its text and sref and a list of the next level's nodes.
 */
using System.Collections.Generic;

namespace tellera.buyer.Models
{
    public class mdlMenuData
    {
        public string module_gid { get; set; }
        public string module_name { get; set; }
        public string sref { get; set; }
        public string menu_level { get; set; }
        public string module_gid_parent { get; set; }
        public int display_order { get; set; }
    }
    public class sys_menu
    {
        public string text { get; set; }
        public string sref { get; set; }
        public string menu_indication { get; set; }
        public string menu_indication1 { get; set; }
        public string label { get; set; }
        public List<sys_submenu> submenu { get; set; }
    }
    public class sys_submenu
    {
        public string text { get; set; }
        public string sref { get; set; }
        public List<sys_sub1menu> sub1menu { get; set; }
    }
    public class sys_sub1menu
    {
        public string text { get; set; }
        public string sref { get; set; }
        public List<sys_sub2menu> sub2menu { get; set; }
    }
    public class sys_sub2menu
    {
        public string text { get; set; }
        public string sref { get; set; }
    }
}
