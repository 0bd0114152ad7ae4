namespace tellera.utilities.Functions
{
    // File storage of the larger tellera program; the buyer API only constructs it.
    public class Fnazurestorage
    {
    }
}
