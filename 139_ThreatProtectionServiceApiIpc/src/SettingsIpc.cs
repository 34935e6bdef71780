/*
 * Serves settings-related IPC requests, running each method's work through Task.Run. Any exception
 * is logged, passed to crash reporting and turned into a Faulted response, so callers get a DTO
 * rather than an exception. Settings and blockable category DTOs are mapped to core types by
 * IpcMapper before they reach the settings store or context client. Token updates are published as
 * a mediator notification, and the Firefox close check and version lookup return their values
 * inside ResponseDto.
 */
using System;
using System.Threading.Tasks;
using ThreatProtection.Contracts;
using ThreatProtection.Contracts.Ipc;
using ThreatProtection.Contracts.Ipc.Models;
using ThreatProtectionService.Core;
using ThreatProtectionService.Core.Enums;
using ThreatProtectionService.Core.Interfaces.CrashReporting;
using ThreatProtectionService.Core.Interfaces.Settings;
using ThreatProtectionService.Core.Messages;
using ThreatProtectionService.Infrastructure.Interfaces;
using MediatR;
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Extensions;
using BlockableCategory = ThreatProtectionService.Core.Enums.BlockableCategory;

namespace ThreatProtectionService.Api.Ipc
{
    /// <summary>
    /// The primary constructor captures the dependencies, and the methods use them directly. No
    /// other state is kept between calls.
    /// </summary>
    public class SettingsIpc(
        IThreatProtectionSettingsStore settingsStore,
        IMediator mediator,
        Core.Interfaces.IFirefoxCloseDetector firefoxCloseDetector,
        ILogger<SettingsIpc> logger,
        ICrashReporting crashReporting,
        IContextClient contextClient)
        : ISettingsIpc
    {
        public async Task<CommandResponseDto> SetThreatProtectionSettings(ThreatProtectionSettingsDto protectionSettings)
        {
            try
            {
                // Mapping and the store update both run inside the task, so a mapping failure is
                // caught and reported the same way as a storage failure.
                await Task.Run(async () =>
                {
                    var providerProtectionSettings = IpcMapper.Map(protectionSettings);
                    await settingsStore.Update(providerProtectionSettings);
                });
                
                // Success is returned only after the awaited update completes without throwing.
                return new CommandResponseDto {State = ResponseState.Success};
            }
            catch (Exception exception)
            {
                logger.LogErrorForReport(exception, exception.Message);
                crashReporting.SendException(exception);
                return new CommandResponseDto {State = ResponseState.Faulted, Error = exception.Message};
            }
        }
        
        public async Task<CommandResponseDto> UpdateToken(string accessToken)
        {
            try
            {
                await Task.Run(async () =>
                {
                    // The publish is awaited inside the task, so an exception from a
                    // SetTokenMessage handler surfaces here and yields Faulted.
                    await mediator.Publish(new SetTokenMessage { Token = accessToken });
                });

                return new CommandResponseDto { State = ResponseState.Success };
            }
            catch (Exception exception)
            {
                logger.LogErrorForReport(exception, exception.Message);
                crashReporting.SendException(exception);
                return new CommandResponseDto { State = ResponseState.Faulted, Error = exception.Message };
            }
        }

        public async Task<ResponseDto<bool>> FirefoxForUserShouldBeClosed(string userName, string domainName)
        {
            try
            {
                return await Task.Run(() =>
                {
                    var result = firefoxCloseDetector.CloseIsRequired(userName, domainName);
                    return new ResponseDto<bool> { State = ResponseState.Success, Result = result };
                });
            }
            catch (Exception exception)
            {
                logger.LogErrorForReport(exception, exception.Message);
                crashReporting.SendException(exception);
                // Result is set to false on failure, so a caller that ignores State gets the
                // answer that no close is required.
                return new ResponseDto<bool> { State = ResponseState.Faulted, Error = exception.Message, Result = false };
            }
        }

        public async Task<ResponseDto<string>> GetThreatProtectionVersion()
        {
            try
            {
                return await Task.Run(()=>
                {
                    var assembly = System.Diagnostics.FileVersionInfo.GetVersionInfo(Liberation.Configuration.SandboxAssembliesCache.EntryAssemblyLocation());
                    // ProductVersion is preferred, and FileVersion is used only when
                    // ProductVersion is null. An empty ProductVersion is not replaced and is
                    // reported as Faulted below.
                    var version = assembly.ProductVersion ?? assembly.FileVersion;
                    // A null or empty version is reported as Faulted without an Error message, and
                    // Result still holds that value.
                    return new ResponseDto<string>
                    {
                        State = string.IsNullOrEmpty(version) ? ResponseState.Faulted : ResponseState.Success,
                        Result = version
                    };
                });
            }
            catch (Exception exception)
            {
                logger.LogErrorForReport(exception, exception.Message);
                crashReporting.SendException(exception);
                // On an exception, Result is the empty string rather than null.
                return new ResponseDto<string>
                {
                    State = ResponseState.Faulted,
                    Error = exception.Message,
                    Result = string.Empty
                };
            }
        }

        public async Task<CommandResponseDto> SetBlockableCategoryContext(BlockableCategoryDto category, bool enabled)
        {
            try
            {
                await Task.Run(() =>
                {
                    // Mapping happens inside the task, so a category that fails to map is reported
                    // as Faulted, like a failure in the context client.
                    var blockableCategory = IpcMapper.Map(category);
                    contextClient.SetBlockableCategory(blockableCategory, enabled);
                });
                
                return new CommandResponseDto { State = ResponseState.Success };
            }
            catch (Exception exception)
            {
                logger.LogErrorForReport(exception, exception.Message);
                crashReporting.SendException(exception);
                return new CommandResponseDto { State = ResponseState.Faulted, Error = exception.Message };
            }
        }
    }
}
