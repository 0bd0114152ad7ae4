/*
 * Fixed read-only texts reporting success or failure of approving an invoice.
 */
namespace tellera.utilities.Models
{
    public class ToasterMessage
    {
        public string ASMBUYIAPP002 { get; } = "Invoice Approved Successfully";
        public string ASMBUYIAER002 { get; } = "Error Occurred While Approving Invoice";
    }
}
