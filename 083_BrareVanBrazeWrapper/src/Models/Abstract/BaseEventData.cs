namespace BrareVan.BrazeWrapper.Models.Abstract
{
    /// <summary>
    /// Defines object that contains event data.
    /// </summary>
    internal abstract record BaseEventData
    {
    }
}
