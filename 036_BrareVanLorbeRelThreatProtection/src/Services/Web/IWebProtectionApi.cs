using System;
using System.Threading.Tasks;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Pipes;
using ThreatProtection.Contracts.WebProtection;
using Referrer = ThreatProtection.Contracts.Ipc.Models.WebMonitor.Referrer;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Web;

public interface IWebProtectionApi
{
    Task<(bool Success, bool Value)> IsStarted();
    Task<(bool Success, WebCategory[] Value)> GetCategories();
    Task<(bool Success, Referrer[] Value)> GetReferrers(DateTime startDate, params ManglerCategory[] categories);
    Task<(bool Success, Referrer[] Value)> GetReferrersLimited(DateTime startDate, int take, ManglerCategory[] categories);
    Task<(bool Success, ReferrerInfo[] Value)> GetReferrerInfo(int referrerId, DateTime startDate, ManglerCategory[] categories);
    Task<(bool Success, string Value)> GetLibmanglerVersion();
    Task<(bool Success, WebProtectionDailySummary[] Value)> GetDailySummary( DateTime dateFrom, DateTime dateTo);
    Task<bool> Start(string accessToken);
    Task<bool> Stop();
    Task<bool> SetCategoryEnabled(ManglerCategory category, bool enabled);
    Task<bool> SetReferrerUrlFilter(int referrerId, int urlId, ManglerCategory[] categories, bool isBlocked);
    Task<bool> SetAllReferrerUrlFilters(int referrerId, ManglerCategory[] categories, bool isBlocked);
    Task<bool> SetReferrerFilter(int referrerId, ManglerCategory[] categories, bool isBlocked);
    Task<bool> ClearHistory();
    Task<bool> ClearStats(ManglerCategory[] categories);
    Task<bool> ClearReferrerStats(int referrerId, ManglerCategory[] categories);
    Task<bool> SetFeatureConfig(string config);
    Task<bool> SetLanguage(string language);
}
