/*
 * Splits a sequence into consecutive pages of aPageSize items, the last possibly shorter, by
 * repeated Take and Skip.
 */
using System.Collections.Generic;
using System.Linq;

namespace Common.sftp.connector
{
    public static class EnumerableExtensions
    {
        public static IEnumerable<IEnumerable<T>> Pages<T>(this IEnumerable<T> aEnumerable, int aPageSize)
        {
            while (aEnumerable.Any())
            {
                yield return aEnumerable.Take(aPageSize);
                aEnumerable = aEnumerable.Skip(aPageSize);
            }
        }
    }
}
