/*
 * Tree groups have a key and expansion state; transfer groups add a Default or Incoming type.
 */
namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing.Helpers;

internal interface ITransferGroup : ITreeGroup
{
    TransferGroupType Type { get; }
}

internal interface ITreeGroup
{
    string Key { get; }

    bool IsExpanded { get; set; }

    bool IsExpandable { get; }
}

internal enum TransferGroupType
{
    Default,
    Incoming
}
