/*
 * Holds a message and success flag, a separate type from result.
 */
using System.Web;

namespace tellera.buyer.Models
{
    public class result1
    {
        public string message { get; set; }
        public bool status { get; set; }
    }
}
