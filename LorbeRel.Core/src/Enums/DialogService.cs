namespace LorbeRel.Core.Enums;

/// <summary>
/// Which modal dialog a dialog show request asks for.
/// </summary>
public enum DialogService
{
    AppDeprecatedDialog,
    NotSubscribedTpStandaloneUserDialog,
    NoAssignedDedicatedIpDialog,
    DedicatedIpExpiredDialog,
    DedicatedServerExpiredDialog,
    DedicatedIpAssign,
    Purchase
}
