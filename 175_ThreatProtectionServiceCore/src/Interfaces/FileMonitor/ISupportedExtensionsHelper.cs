namespace ThreatProtectionService.Core.Interfaces.FileMonitor;

public interface ISupportedExtensionsHelper
{
    void SetSupportedExtensions(string supportedExtensions);
    bool IsExtensionSupported(string extension);
}
