/*
 * Class with only an empty default constructor and no state or behaviour.
 */
namespace UsProtection
{
    public class SoftProt
    {
        // Methods
        public SoftProt()
        {
        }
    }
}
