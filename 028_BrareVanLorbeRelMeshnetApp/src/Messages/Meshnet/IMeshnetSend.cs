using CommunityToolkit.Mvvm.Messaging.Messages;

namespace BrareVan.LorbeRel.Meshnet.App.Messages.Meshnet;

/// <summary>
/// Common ancestor for messages triggered by taking an extra action with a processed send addition, for example,
/// clicking a button to accept it. Contains data common for most of these actions.
/// </summary>
internal interface IMeshnetSend
{
    /// <summary>
    /// The one value every send action needs, the path of the item acted on.
    /// </summary>
    string FullPath { get; }
}
