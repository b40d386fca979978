using System.Collections.Generic;

namespace Mimenia.SDK
{
    /// <summary>
    /// ToList for any sequence, for code of the Mimenia.SDK namespaces without System.Linq (inside
    /// them it is found before Linq's, so the two do not clash).
    /// </summary>
    public static class EnumerableHelper
    {
        public static List<T> ToList<T>(this IEnumerable<T> items)
        {
            return items == null ? new List<T>() : new List<T>(items);
        }
    }
}
