/*
 * Base for request builders: a subclass fills the shared HttpRequest in BuildRequest, and Build
 * runs that step and keeps the returned request, so a second Build call starts from the request
 * the first one produced.
 */
using BrareVan.BrazeWrapper.Http.Models;
using BrareVan.BrazeWrapper.Sdk.Configuration.Internal;

namespace BrareVan.BrazeWrapper.Http.Builders.Abstract;

internal abstract class BaseRequestBuilder
{
    private HttpRequest _request;

    protected BaseRequestBuilder(HttpRequest request)
    {
        _request = request;
    }
    
    protected abstract HttpRequest BuildRequest(HttpRequest request);

    protected BrazeConfiguration Config => _request.Config;

    public HttpRequest Build()
    {
        return _request = BuildRequest(_request);
    }
}
