/*
 * Keeps the last two dot-separated labels of a host, e.g. a.b.c becomes b.c; a host with fewer
 * labels is returned as is.
 */
using System;
using System.Linq;

namespace BrareVan.LorbeRel.Infrastructure.Http.HttpRequest.Extensions
{
    internal static class StringExtensions
    {
        public static string ParseBaseDomain(this string host)
        {
            return string.Join('.', host.Split('.').TakeLast(2));
        }
    }
}
