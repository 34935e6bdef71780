using System;
using System.Threading.Tasks;
using ThreatProtection.Contracts.Ipc.Models;

namespace ThreatProtection.Contracts.Ipc;

/// <summary>
/// Client contract for the web protection service; every call is asynchronous and may throw on
/// transport or JSON failure as well as on a service error.
/// </summary>
public interface IWebProtectionIpc
{
    /// <Summary>
    /// Starts web protection
    /// </Summary
    /// <Returns>
    /// <see cref="CommandResponseDto"/>
    /// </Returns>
    /// <Exception cref="WebProtectionIpcException"></Exception>
    /// <Exception cref="System.IO.IOException"></Exception>
    /// <Exception cref="System.Text.Json.JsonException"></Exception>
    /// <Exception cref="System.ArgumentNullException"></Exception>
    Task<CommandResponseDto> Start(string accessToken);

    /// <Summary>
    /// Stops web protection
    /// </Summary
    /// <Returns>
    /// <see cref="CommandResponseDto"/>
    /// </Returns>
    /// <Exception cref="WebProtectionIpcException"></Exception>
    /// <Exception cref="System.IO.IOException"></Exception>
    /// <Exception cref="System.Text.Json.JsonException"></Exception>
    Task<CommandResponseDto> Stop();

    /// <Summary>
    /// Retrieves base features configuration from web protection
    /// </Summary
    /// <Returns>
    /// <see cref="CommandResponseDto"/>
    /// </Returns>
    /// <Exception cref="WebProtectionIpcException"></Exception>
    /// <Exception cref="System.IO.IOException"></Exception>
    /// <Exception cref="System.Text.Json.JsonException"></Exception>
    Task<CommandResponseDto> GetState();

    /// <Summary>
    /// Checks if the referrers have been updated
    /// </Summary
    /// <Returns>
    /// <see cref="CommandResponseDto"/>
    /// </Returns>
    /// <Exception cref="WebProtectionIpcException"></Exception>
    /// <Exception cref="System.IO.IOException"></Exception>
    /// <Exception cref="System.Text.Json.JsonException"></Exception>
    Task<CommandResponseDto> WasReferrersListUpdated();

    /// <Summary>
    /// Retrieves web protection referrers
    /// </Summary
    /// <Returns>
    /// <see cref="ResponseDto{ReferrerDto}"/>
    /// </Returns>
    /// <Exception cref="WebProtectionIpcException"></Exception>
    /// <Exception cref="System.IO.IOException"></Exception>
    /// <Exception cref="System.Text.Json.JsonException"></Exception>
    /// <Exception cref="System.ArgumentNullException"></Exception>
    Task<ResponseDto<ReferrerDto[]>> GetReferrers(DateTime startDate, params string[] categoryNames);

    /// <Summary>
    /// Retrieves web protection referrer info
    /// </Summary
    /// <Returns>
    /// <see cref="ResponseDto{ReferrerInfoDto}"/>
    /// </Returns>
    /// <Exception cref="WebProtectionIpcException"></Exception>
    /// <Exception cref="System.IO.IOException"></Exception>
    /// <Exception cref="System.Text.Json.JsonException"></Exception>
    /// <Exception cref="System.ArgumentNullException"></Exception>
    Task<ResponseDto<ReferrerInfoDto[]>> GetReferrerInfo(int referrerId, DateTime startDate, params string[] categoryNames);

    /// <Summary>
    /// Retrieves web protection referrers counter (by days)
    /// </Summary
    /// <Returns>
    /// <see cref="ResponseDto{int}"/>
    /// </Returns>
    /// <Exception cref="WebProtectionIpcException"></Exception>
    /// <Exception cref="System.IO.IOException"></Exception>
    /// <Exception cref="System.Text.Json.JsonException"></Exception>
    /// <Exception cref="System.ArgumentNullException"></Exception>
    Task<ResponseDto<int>> GetReferrersCount(int days);

    /// <Summary>
    /// Retrieves web protection malicious websites counter (by days)
    /// </Summary
    /// <Returns>
    /// <see cref="ResponseDto{int}"/>
    /// </Returns>
    /// <Exception cref="WebProtectionIpcException"></Exception>
    /// <Exception cref="System.IO.IOException"></Exception>
    /// <Exception cref="System.Text.Json.JsonException"></Exception>
    Task<ResponseDto<int>> GetMaliciousWebsitesCount(int days);

    /// <Summary>
    /// Retrieves web protection website statistics
    /// </Summary
    /// <Returns>
    /// <see cref="ResponseDto{WebProtectionStatisticsDto}"/>
    /// </Returns>
    /// <Exception cref="WebProtectionIpcException"></Exception>
    /// <Exception cref="System.IO.IOException"></Exception>
    /// <Exception cref="System.Text.Json.JsonException"></Exception>
    Task<ResponseDto<WebProtectionStatisticsDto>> GetWebProtectionStatistics(string[] categories);

    /// <Summary>
    /// Retrieves web protection categories and their state
    /// </Summary
    /// <Returns>
    /// <see cref="ResponseDto{WebCategoryDto}"/>
    /// </Returns>
    /// <Exception cref="WebProtectionIpcException"></Exception>
    /// <Exception cref="System.IO.IOException"></Exception>
    /// <Exception cref="System.Text.Json.JsonException"></Exception>
    Task<ResponseDto<WebCategoryDto[]>> GetCategories();

    /// <Summary>
    /// Sets the category enabled (or disabled) for network interception.
    /// All the subsequent connections of blocked sites that fall under the category will be
    /// either blocked or allowed.
    /// </Summary>
    /// <param name="categoryId">Category ID to manage.</param>
    /// <param name="enabled">Whether the category should be enabled or disabled.</param>
    /// <Returns>
    /// <see cref="CommandResponseDto"/>
    /// </Returns>
    /// <Exception cref="WebProtectionIpcException"></Exception>
    /// <Exception cref="System.IO.IOException"></Exception>
    /// <Exception cref="System.Text.Json.JsonException"></Exception>
    Task<CommandResponseDto> SetCategoryEnabled(int categoryId, bool enabled);

    /// <summary>
    /// Sets the filter state of one URL under one referrer; urlId should come from UrlInfoDto.UrlId
    /// of that same referrer.
    /// </summary>
    Task<CommandResponseDto> SetReferrerUrlFilter(int referrerId, int urlId, FilterStateDto filter);

    /// <summary>
    /// Applies one filter state to every URL under the referrer at once rather than URL by URL.
    /// </summary>
    Task<CommandResponseDto> SetReferrerAllUrlsFilter(int referrerId, FilterStateDto filter);

    /// <summary>
    /// Sets the filter state of the referrer itself, separate from the states of its individual
    /// URLs.
    /// </summary>
    Task<CommandResponseDto> SetReferrerFilter(int referrerId, FilterStateDto filter);

    /// <summary>
    /// Removes one referrer's entries from history; ClearHistory below removes all of them.
    /// </summary>
    Task<CommandResponseDto> RemoveFromHistory(int referrerId);

    /// <summary>
    /// Clears all referrer history; statistics are cleared by the separate ClearStats and
    /// ClearStatsByCategories calls.
    /// </summary>
    Task<CommandResponseDto> ClearHistory();

    /// <Summary>
    /// Resets statistics
    /// </Summary
    /// <Returns>
    /// <see cref="CommandResponseDto"/>
    /// </Returns>
    /// <Exception cref="WebProtectionIpcException"></Exception>
    /// <Exception cref="System.IO.IOException"></Exception>
    /// <Exception cref="System.Text.Json.JsonException"></Exception>
    Task<CommandResponseDto> ClearStats();

    /// <Summary>
    /// Sets features config
    /// </Summary
    /// <Param Name="config"></Param>
    /// <Returns>
    /// <see cref="CommandResponseDto"/>
    /// </Returns>
    /// <Exception cref="WebProtectionIpcException"></Exception>
    /// <Exception cref="System.IO.IOException"></Exception>
    /// <Exception cref="System.Text.Json.JsonException"></Exception>
    Task<CommandResponseDto> SetFeatureConfig(string config);

    /// <Summary>
    /// Sets the language
    /// </Summary
    /// <Param Name="language"></Param>
    /// <Returns>
    /// <see cref="CommandResponseDto"/>
    /// </Returns>
    /// <Exception cref="WebProtectionIpcException"></Exception>
    /// <Exception cref="System.IO.IOException"></Exception>
    /// <Exception cref="System.Text.Json.JsonException"></Exception>
    Task<CommandResponseDto> SetLanguage(string language);

    /// <Summary>
    /// Retrieves libmangler version
    /// </Summary
    /// <Returns>
    /// <see cref="ResponseDto{string}"/>
    /// </Returns>
    /// <Exception cref="WebProtectionIpcException"></Exception>
    /// <Exception cref="System.IO.IOException"></Exception>
    /// <Exception cref="System.Text.Json.JsonException"></Exception>
    Task<ResponseDto<string>> GetLibmanglerVersion();

    /// <Summary>
    /// Sets filter for multiple categories for specific url
    /// </Summary
    /// <Returns>
    /// <see cref="CommandResponseDto"/>
    /// </Returns>
    /// <Exception cref="WebProtectionIpcException"></Exception>
    /// <Exception cref="System.IO.IOException"></Exception>
    /// <Exception cref="System.Text.Json.JsonException"></Exception>
    Task<CommandResponseDto> SetMultipleCategoriesReferrerUrlFilter(int referrerId, int urlId, string[] categories, bool enabled);

    /// <Summary>
    /// Sets filter for multiple categories for all url
    /// </Summary
    /// <Returns>
    /// <see cref="CommandResponseDto"/>
    /// </Returns>
    /// <Exception cref="WebProtectionIpcException"></Exception>
    /// <Exception cref="System.IO.IOException"></Exception>
    /// <Exception cref="System.Text.Json.JsonException"></Exception>
    Task<CommandResponseDto> SetMultipleCategoriesReferrerFilter(int referrerId, string[] categories, bool enabled);

    /// <summary>
    /// Clears statistics for the given categories, limited to one referrer; ClearStatsByCategories
    /// does the same across all referrers.
    /// </summary>
    Task<CommandResponseDto> ClearCategoriesStats(int referrerId, string[] categories);

    /// <Summary>
    /// Sets all categories for all url
    /// </Summary
    /// <Returns>
    /// <see cref="CommandResponseDto"/>
    /// </Returns>
    /// <Exception cref="WebProtectionIpcException"></Exception>
    /// <Exception cref="System.IO.IOException"></Exception>
    /// <Exception cref="System.Text.Json.JsonException"></Exception>
    Task<CommandResponseDto> SetAllCategoriesReferrerUrlFilter(int referrerId, string[] categories, bool enabled);

    /// <summary>
    /// Clears statistics for the given categories across all referrers, unlike ClearStats, which
    /// resets all statistics.
    /// </summary>
    Task<CommandResponseDto> ClearStatsByCategories(string[] categories);
}
