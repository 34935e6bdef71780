/*
 * Wraps any object that JsonHttpContentBuildStrategy serializes as the request's JSON body.
 */
namespace BrareVan.LorbeRel.Infrastructure.Http.Models.Request.Body
{
    internal class JsonHttpRequestBody : IHttpRequestBody
    {
        public object Value { get; }

        public JsonHttpRequestBody(object value)
        {
            Value = value;
        }
    }
}
