namespace LorbeRel.Service.Contracts.Models.Settings.Analytics;

public interface IAnalyticsServiceSettingsProvider
{
    bool IsProd { get; }

    string AnalyticsServiceDatabasePath { get; }

    string AnalyticsFolderPath { get; }

    string Fingerprint { get; }
}
