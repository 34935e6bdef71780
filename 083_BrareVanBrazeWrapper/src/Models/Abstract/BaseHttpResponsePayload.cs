namespace BrareVan.BrazeWrapper.Models.Abstract
{
    /// <summary>
    /// Defines object that contains http response data.
    /// </summary>
    internal abstract record BaseHttpResponsePayload
    {
    }
}
