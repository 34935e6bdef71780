namespace BrareVan.LorbeRel.Infrastructure.Http.Models.Request.Body;

/// <summary>
/// A request body; an IHttpContentBuildStrategy turns it into HTTP content.
/// </summary>
public interface IHttpRequestBody
{
}
