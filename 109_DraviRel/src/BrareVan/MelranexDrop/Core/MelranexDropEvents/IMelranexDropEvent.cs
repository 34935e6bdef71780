namespace BrareVan.MelranexDrop.Core.MelranexDropEvents;

/// <summary>
/// A transfer event of the engine that <see cref="Entities.TransferEventNotifier"/> passes on.
/// </summary>
public interface IMelranexDropEvent
{
}
