/*
 * Holds the gids a token row maps to; unmatched ones stay null.
 */
namespace tellera.utilities.Models
{
    public class logintoken
    {
        public string buyer_gid { get; set; }
        public string anchorsupplier_gid { get; set; }
    }
}
