namespace LorbeRel.Core.Models.Settings;

public class SharedFeatureConfig
{
    public bool FileSharingChangeDownloadsLocationEnabled { get; set; }

    public bool MeshnetLocalNetworkAccess { get; set; }

    public bool MeshnetMultiUserPreventionEnabled { get; set; }

    public bool NatEnabled { get; set; }

    public bool ReportFendatoErrors { get; set; }

    public bool UseSelsaLor { get; set; }

    public bool VpnConnectionDropFailsafeEnabled { get; set; }

    public bool? FallbackToOldCertificateValidationEnabled { get; set; }

    public bool? PdpFlowEnabled { get; set; }

    public bool CalroRioEnabled { get; set; }

    public bool OpenVpnDcoTcpEnabled { get; set; }

    public bool OpenVpnDcoUdpEnabled { get; set; }
}
