/*
 * Generates ever-increasing gids under a shared lock, and copies DataTable rows into typed lists
 * by matching column names to property names.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;

namespace tellera.utilities.Functions
{
    public class cmnfunctions
    {
        private static readonly object objgidlock = new object();
        private static long lastticks;

        // A new gid: the code, then the time in ticks, so that later gids sort after earlier ones.
        public string GetMasterGID(string code)
        {
            lock (objgidlock)
            {
                // Taking the larger of last+1 and now keeps gids strictly rising within one tick:
                // last 100, now 100, gives 101.
                lastticks = Math.Max(lastticks + 1, DateTime.UtcNow.Ticks);
                // D19 pads to a fixed width, so text order matches numeric order.
                return code + lastticks.ToString("D19");
            }
        }

        public static List<T> ConvertDataTable<T>(DataTable dt_datatable) where T : new()
        {
            List<T> result = new List<T>();
            foreach (DataRow dr in dt_datatable.Rows)
            {
                T item = new T();
                foreach (PropertyInfo property in typeof(T).GetProperties())
                {
                    // Properties without a matching column or holding a DB null keep their
                    // defaults; an empty table returns an empty list.
                    if (dt_datatable.Columns.Contains(property.Name) && dr[property.Name] != DBNull.Value)
                    {
                        property.SetValue(item, Convert.ChangeType(dr[property.Name], property.PropertyType));
                    }
                }
                result.Add(item);
            }
            return result;
        }
    }
}
