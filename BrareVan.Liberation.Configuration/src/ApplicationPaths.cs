namespace BrareVan.Liberation.Configuration;

/// <summary>
/// Machine-wide (ProgramData) and per-user (LocalAppData) folders of the app. The environment
/// variable LORBEREL_PATHS_ROOT, when set, replaces the system folders these hang from.
/// </summary>
public static class ApplicationPaths
{
    public const string RootEnvironmentVariable = "LORBEREL_PATHS_ROOT";
    private const string AppFolderName = "LorbeRel";

    public static string ProgramData { get; } = Path.Combine(GetFolderPath(Environment.SpecialFolder.CommonApplicationData), AppFolderName);
    public static string CommonAppData => ProgramData;
    public static string ProgramDataFeatureConfigs { get; } = Path.Combine(ProgramData, "FeatureConfigs");
    public static string CommonAppDataFeatureConfigs => ProgramDataFeatureConfigs;
    public static string RemoteConfigFilePath { get; } = Path.Combine(ProgramData, "remote.json");

    public static string LocalAppData { get; } = Path.Combine(GetFolderPath(Environment.SpecialFolder.LocalApplicationData), AppFolderName);
    public static string LocalAppDataLogs { get; } = Path.Combine(LocalAppData, "logs");

    // Threat Protection service: its root is admins and system only, its settings folder is readable by users.
    public static string ThreatProtectionFolderPath { get; } = Path.Combine(ProgramData, "ThreatProtection");
    public static string SettingsPath { get; } = Path.Combine(ThreatProtectionFolderPath, "settings");
    public static string SettingsPathWithDatabaseName { get; } = Path.Combine(SettingsPath, "settings.db");
    public static string UserSettingsFolderPath { get; } = Path.Combine(SettingsPath, "user");

    /// <summary>
    /// Files of the VPN service's settings.
    /// </summary>
    public static class ServiceConfig
    {
        public static string UserSettingsFolderPath { get; } = Path.Combine(ProgramData, "settings");
        public static string FilePath { get; } = Path.Combine(UserSettingsFolderPath, "service.db");
        public static string ConnectionConfigFile { get; } = Path.Combine(UserSettingsFolderPath, "connection.db");
        public static string TpSettingsFolderPath => SettingsPath;
        public static string TpFilePath => SettingsPathWithDatabaseName;
    }

    private static string GetFolderPath(Environment.SpecialFolder folder)
    {
        var root = Environment.GetEnvironmentVariable(RootEnvironmentVariable);
        return string.IsNullOrEmpty(root) ? Environment.GetFolderPath(folder) : Path.Combine(root, folder.ToString());
    }
}
