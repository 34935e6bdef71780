namespace BrareVan.TelriRen.Shared.Startup;

public interface IStartupArgs
{
    string LorbeRelDownloadUrl { get; }

    string FeatureConfigUrl { get; }
}
