/*
 * Static helpers test whether a value lies in an inclusive range or equals any listed item.
 */
namespace AccWin.AccTools
{
    public static class Extensions
    {
        public static bool Between<T>(T value, T minValue, T maxValue)
            where T : System.IComparable
        {

            // Both bounds are inclusive, so Between(5, 1, 5) is true.
            return (value.CompareTo(minValue) >= 0)
                   && (!(value.CompareTo(maxValue) > 0));
        }

        public static bool Contains<T>(T value, params T[] items)
        {
            // A null items array yields false instead of throwing.
            return items != null && System.Linq.Enumerable.Contains(items, value);
        }
    }
}
