using BrareVan.Communication.InProcess;

namespace BrareVan.LorbeRel.Meshnet.App.Messages.Meshnet;

/// <summary>The invitation lists changed: screens reload them from the service.</summary>
internal readonly struct MeshnetUpdateInvitations : IBaseEvent;

/// <summary>Asks the linked-devices service to fetch the invitations again.</summary>
internal readonly struct RefreshMeshnetInvitationList : IBaseEvent;

/// <summary>The meshnet API asks to turn meshnet on.</summary>
internal readonly struct MeshnetEnableFromApi : IBaseEvent;

/// <summary>The meshnet API refused this machine (removed or unauthorized): turn meshnet off.</summary>
internal readonly struct MeshnetDisableFromApi : IBaseEvent;
