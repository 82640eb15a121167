/*
 * Holds result codes: zero for success, one for false.
 */
namespace Meltazo
{
    public class MalConst
    {
        public const int S_OK = 0;
        public const uint S_FALSE = 1;
    }
}
