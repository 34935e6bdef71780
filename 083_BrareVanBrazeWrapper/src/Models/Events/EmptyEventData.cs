namespace BrareVan.BrazeWrapper.Models.Events
{
    using BrareVan.BrazeWrapper.Models.Abstract;

    /// <summary>
    /// Data of an event that carries none (session start).
    /// </summary>
    internal record EmptyEventData : BaseEventData;
}
