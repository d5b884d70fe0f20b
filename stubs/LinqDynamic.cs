// Stands in for System.Linq.Dynamic: OrderBy with an ordering string ("UserName asc, Email desc"),
// handed on to the served System.Linq.Dynamic.Core.
using System.Collections.Generic;

namespace System.Linq.Dynamic
{
    public static class DynamicQueryable
    {
        public static IQueryable<T> OrderBy<T>(this IEnumerable<T> source, string ordering, params object[] values) =>
            Core.DynamicQueryableExtensions.OrderBy(source.AsQueryable(), ordering, values);
    }
}
