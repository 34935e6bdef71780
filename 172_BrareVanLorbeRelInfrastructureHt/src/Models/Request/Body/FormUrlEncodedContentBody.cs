/*
 * Collects the form fields of a form-encoded request body.
 */
using System.Collections.Generic;

namespace BrareVan.LorbeRel.Infrastructure.Http.Models.Request.Body
{
    public class FormUrlEncodedContentBody : IHttpRequestBody
    {
        public IDictionary<string, string> Values { get; } = new Dictionary<string, string>();

        /// <summary>
        /// The indexer overwrites an existing key, so adding the same key twice keeps the last
        /// value.
        /// </summary>
        public void AddParameter(string key, string value) => Values[key] = value;
    }
}
