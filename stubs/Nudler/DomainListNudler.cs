// Stand-in for the vendor's native `nudler` library (API domain generation) behind its uniffi INudler
// interface, used when the native library can't be loaded. The domains come from the
// LORBEREL_API_DOMAINS setting (comma-separated host[:port] values; this machine when unset):
// AllDomains lists them (the first is the main one), NextDomain hands out the others in turn and
// then starts again.
// Compiled into BrareVan.LibNudler (090) as a linked file.
using System;
using System.Collections.Generic;
using System.Threading;
using uniffi.nudler;

namespace BrareVan.LibNudler
{
    internal sealed class DomainListNudler : INudler
    {
        private readonly string[] _domains =
            (Environment.GetEnvironmentVariable("LORBEREL_API_DOMAINS") ?? "localhost")
            .Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);

        private int _next;

        public List<string> AllDomains() => [.. _domains];

        public string NextDomain() => _domains[Interlocked.Increment(ref _next) % _domains.Length];
    }
}
