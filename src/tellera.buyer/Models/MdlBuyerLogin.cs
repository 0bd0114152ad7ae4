/*
 * Base shape giving models and rows a message and success flag.
 */
namespace tellera.buyer.Models
{   
public class result
    {
        public string message { get; set; }
        public bool status { get; set; }
    }
}
