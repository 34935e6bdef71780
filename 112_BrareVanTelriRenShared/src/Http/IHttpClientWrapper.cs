using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.TelriRen.Shared.Http;

public interface IHttpClientWrapper
{
    Task<HttpResponseMessage> GetAsync(ResourceUri uri, HttpCompletionOption option = HttpCompletionOption.ResponseContentRead, CancellationToken cancellationToken = default);

    Task<HttpResponseMessage> GetAsyncWithUrlRotation(ResourceUri uri, HttpCompletionOption option = HttpCompletionOption.ResponseContentRead, CancellationToken cancellationToken = default);
}
