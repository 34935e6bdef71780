using System.Runtime.InteropServices;
using uniffi.nudler;

namespace BrareVan.LibNudler
{
    /// <summary>
    /// The API domains: Url is the main one, GenerateNewDomain gives the next alternative.
    /// </summary>
    public interface INudlerUrlGenerator
    {
        string GenerateNewDomain();

        string Url { get; }
    }

    /// <summary>
    /// Domains from the native nudler library; when it can't be loaded, from the domain list stand-in.
    /// </summary>
    public sealed class NudlerUrlGenerator : INudlerUrlGenerator
    {
        private readonly INudler _nudler = NativeLibrary.TryLoad("nudler", typeof(Nudler).Assembly, null, out _)
            ? new Nudler()
            : new DomainListNudler();

        public string GenerateNewDomain() => _nudler.NextDomain();

        public string Url => _nudler.AllDomains()[0];
    }
}
