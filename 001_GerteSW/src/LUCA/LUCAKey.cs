/*
 * Defines a sealed class whose ToString always returns one fixed text.
 */
namespace LUCA
{
    public sealed class LUCAKey
    {
        public override string ToString()
        {
            return "LICENSE-KEY-PLACEHOLDER";
        }
    }
}
