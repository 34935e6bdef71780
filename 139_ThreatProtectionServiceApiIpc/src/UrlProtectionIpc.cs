/*
 * Exposes web protection queries and commands over IPC, delegating every call to IWebProtection.
 * IpcMapper converts filter DTOs to core types and converts results back to DTOs. Apart from
 * GetUrlProtectionState, each method runs on the thread pool via Task.Run. On an exception it logs
 * the error, forwards it to crash reporting, and returns either an empty array for queries or a
 * Faulted CommandResponseDto for commands, so the failure becomes a response instead of
 * propagating.
 */
using System;
using System.Threading.Tasks;
using ThreatProtection.Contracts.Ipc;
using ThreatProtection.Contracts.Ipc.Models;
using ThreatProtectionService.Core;
using ThreatProtectionService.Core.Interfaces.CrashReporting;
using ThreatProtectionService.Core.Interfaces.WebMonitor;
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Extensions;
using FilterState = ThreatProtectionService.Core.Models.FilterState;

namespace ThreatProtectionService.Api.Ipc
{
    public partial class UrlProtectionIpc : IUrlProtectionIpc
    {
        private readonly ILogger<UrlProtectionIpc> _logger;
        private readonly IWebProtection _webProtection;
        private readonly ICrashReporting _crashReporting;

        public UrlProtectionIpc(
            ILogger<UrlProtectionIpc> logger,
            IWebProtection webProtection,
            ICrashReporting crashReporting)
        {
            _logger = logger;
            _webProtection = webProtection;
            _crashReporting = crashReporting;
        }

        /// <summary>
        /// Reads IsStarted synchronously and wraps the value in a completed task. There is no
        /// try/catch here, so an exception from IsStarted propagates to the caller.
        /// </summary>
        public async Task<bool> GetUrlProtectionState()
        {
            return await Task.FromResult(_webProtection.IsStarted);
        }

        public async Task<ReferrerDto[]> GetReferrers(DateTime timeFrom)
        {
            try
            {
                return await Task.Run(() =>
                {
                    var referrers = _webProtection.GetReferrers(timeFrom);
                    // Reading Length assumes GetReferrers returned an array. A null result would
                    // throw here and end in the catch, returning an empty array.
                    _logger.LogDebug("Referrers found: {ReferrersCount}", referrers.Length);
                    return IpcMapper.MapArray(referrers);
                });
            }
            catch (Exception exception)
            {
                _logger.LogErrorForReport(exception, exception.Message);
                _crashReporting.SendException(exception);
                // To the caller, an empty array looks the same as a period with no referrers; only
                // the log and crash report show that a failure occurred.
                return Array.Empty<ReferrerDto>();
            }
        }

        public async Task<ReferrerInfoDto[]> GetReferrerInfo(int referrerId, DateTime from)
        {
            try
            {
                return await Task.Run(() =>
                {
                    // The entry is logged before the lookup, so it appears even if the lookup then
                    // fails.
                    _logger.LogInformationForReport("Returning details for Referrer '{ReferrerId}'", referrerId);
                    // The from time is passed through unchanged, and any time filtering is done by
                    // IWebProtection.
                    return IpcMapper.MapArray(_webProtection.GetReferrerInfo(referrerId, from));
                });
            }
            catch (Exception exception)
            {
                _logger.LogErrorForReport(exception, exception.Message);
                _crashReporting.SendException(exception);
                return Array.Empty<ReferrerInfoDto>();
            }
        }

        public async Task<UrlCategoryDto[]> GetUrlCategories()
        {
            try
            {
                return await Task.Run(() =>
                {
                    _logger.LogDebug("Returning known WEB categories");
                    // Categories go through MapToUrlCategoryDtoArray rather than MapArray. A
                    // failure in either the fetch or the mapping yields an empty category list.
                    return IpcMapper.MapToUrlCategoryDtoArray(_webProtection.GetCategories());
                });
            }
            catch (Exception exception)
            {
                _logger.LogErrorForReport(exception, exception.Message);
                _crashReporting.SendException(exception);
                return Array.Empty<UrlCategoryDto>();
            }
        }

        public async Task<CommandResponseDto> SetUrlCategoryEnabled(int categoryId, bool enabled)
        {
            try
            {
                await Task.Run(() =>
                {
                    _logger.LogInformationForReport("Changing category '{CategoryId}' enabled state to {Enabled}",
                        categoryId, enabled);
                    // categoryId is not checked here. Whatever IWebProtection does with an unknown
                    // id decides the outcome, and a throw becomes a Faulted response.
                    _webProtection.SetCategoryEnable(categoryId, enabled);
                });

                return new CommandResponseDto {State = ResponseState.Success};
            }
            catch (Exception exception)
            {
                _logger.LogErrorForReport(exception, exception.Message);
                _crashReporting.SendException(exception);
                return new CommandResponseDto {State = ResponseState.Faulted, Error = exception.Message};
            }
        }

        public async Task<CommandResponseDto> SetReferrerUrlFilter(int referrerId, int urlId, FilterStateDto filter)
        {
            try
            {
                await Task.Run(() =>
                {
                    _logger.LogInformationForReport("Changing Referrer '{ReferrerId}' URL '{UrlId}' filter to {Filter}",
                        referrerId, urlId, filter);
                    // The filter DTO is mapped to the core FilterState, aliased in the usings,
                    // inside the task. A value that fails to map therefore also yields Faulted.
                    _webProtection.SetReferrerUrlFilter(referrerId, urlId,
                        IpcMapper.Map(filter));
                });
                return new CommandResponseDto {State = ResponseState.Success};
            }
            catch (Exception exception)
            {
                _logger.LogErrorForReport(exception, exception.Message);
                _crashReporting.SendException(exception);
                return new CommandResponseDto {State = ResponseState.Faulted, Error = exception.Message};
            }
        }

        public async Task<CommandResponseDto> SetReferrerAllUrlsFilter(int referrerId, FilterStateDto filter)
        {
            try
            {
                await Task.Run(() =>
                {
                    _logger.LogInformationForReport("Changing Referrer '{ReferrerId}' All URLs filter to {Filter}",
                        referrerId, filter);
                    // This method takes no URL id, and the mapped filter is applied through
                    // SetReferrerAllUrlsFilter for the whole referrer.
                    _webProtection.SetReferrerAllUrlsFilter(referrerId, IpcMapper.Map(filter));
                });
                return new CommandResponseDto {State = ResponseState.Success};
            }
            catch (Exception exception)
            {
                _logger.LogErrorForReport(exception, exception.Message);
                _crashReporting.SendException(exception);
                return new CommandResponseDto {State = ResponseState.Faulted, Error = exception.Message};
            }
        }

        public async Task<CommandResponseDto> SetReferrerFilter(int referrerId, FilterStateDto filter)
        {
            try
            {
                await Task.Run(() =>
                {
                    _logger.LogInformationForReport("Changing Referrer '{ReferrerId}' filter to {Filter}", referrerId,
                        filter);
                    // This sets the referrer's own filter, separate from its per-URL and all-URLs
                    // filters set by the two methods above.
                    _webProtection.SetReferrerFilter(referrerId, IpcMapper.Map(filter));
                });
                return new CommandResponseDto {State = ResponseState.Success};
            }
            catch (Exception exception)
            {
                _logger.LogErrorForReport(exception, exception.Message);
                _crashReporting.SendException(exception);
                return new CommandResponseDto {State = ResponseState.Faulted, Error = exception.Message};
            }
        }

        public async Task<CommandResponseDto> RemoveFromHistory(int referrerId)
        {
            try
            {
                await Task.Run(() =>
                {
                    _logger
                        .LogInformationForReport("Clearing stats and defaulting filters for Referrer '{ReferrerId}'",
                            referrerId);
                    // Uses the ClearHistory overload that takes a referrer id. The parameterless
                    // overload is used by ClearHistory below.
                    _webProtection.ClearHistory(referrerId);
                });
                return new CommandResponseDto {State = ResponseState.Success};
            }
            catch (Exception exception)
            {
                _logger.LogErrorForReport(exception, exception.Message);
                _crashReporting.SendException(exception);
                return new CommandResponseDto {State = ResponseState.Faulted, Error = exception.Message};
            }
        }

        public async Task<CommandResponseDto> ClearHistory()
        {
            try
            {
                await Task.Run(() =>
                {
                    _logger.LogInformationForReport("Clearing all stats and defaulting all filters");
                    // Unlike ClearStats, this goes through ClearHistory, which the log entry
                    // describes as also defaulting filters.
                    _webProtection.ClearHistory();
                });
                return new CommandResponseDto {State = ResponseState.Success};
            }
            catch (Exception exception)
            {
                _logger.LogErrorForReport(exception, exception.Message);
                _crashReporting.SendException(exception);
                return new CommandResponseDto {State = ResponseState.Faulted, Error = exception.Message};
            }
        }

        public async Task<CommandResponseDto> ClearStats()
        {
            try
            {
                await Task.Run(() =>
                {
                    _logger.LogInformationForReport("Clearing all stats");
                    // Only stats are cleared here; no filter call is made.
                    _webProtection.ClearStats();
                });
                return new CommandResponseDto {State = ResponseState.Success};
            }
            catch (Exception exception)
            {
                _logger.LogErrorForReport(exception, exception.Message);
                _crashReporting.SendException(exception);
                return new CommandResponseDto {State = ResponseState.Faulted, Error = exception.Message};
            }
        }
    }
}
