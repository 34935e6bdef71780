namespace BrareVan.BrazeWrapper.Models.Abstract
{
    /// <summary>
    /// Defines object that contains http request data.
    /// </summary>
    internal abstract record BaseHttpRequestPayload
    {
    }
}
