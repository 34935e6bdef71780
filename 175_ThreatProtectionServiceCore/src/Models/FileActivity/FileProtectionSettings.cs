namespace ThreatProtectionService.Core.Models.FileActivity;

/// <summary>
/// What the app chooses when it starts file protection.
/// </summary>
public class FileProtectionSettings
{
    public bool DeepScanEnabled { get; set; }
}
