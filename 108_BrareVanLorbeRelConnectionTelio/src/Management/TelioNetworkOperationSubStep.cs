namespace BrareVan.LorbeRel.Connection.Telio.Management;

/// <summary>
/// The step of adapter setup that failed, reported with network-setting errors.
/// </summary>
public enum TelioNetworkOperationSubStep
{
    AddingIpAddress = 1,
    SettingDns = 2,
}
