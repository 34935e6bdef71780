/*
 * Builds the JSON message objects sent to the product from an UpdateInfo or ReleaseInfo, copying
 * title, description, path and version. Each update message is stamped with the current product
 * session token. The class keeps no state of its own, so the token is read from the session
 * manager at the moment of each call.
 */
#nullable enable

using System;
using Flare.Net;
using BrareVan.Communication.UpdateService.Data.Json;
using UpdaterWindowsService.Interfaces;

namespace UpdaterWindowsService.Internals.Message;

internal static class MessageFactory
{
    public static UpdateFoundMessage GetUpdateFoundMessage(UpdateInfo updateInfo, ISessionManager sessionManager)
    {
        return new UpdateFoundMessage
        {
            Description = updateInfo.Description,
            Path = updateInfo.FilePath,
            SessionToken = sessionManager.ProductSession?.Token ?? Guid.Empty,
            Title = updateInfo.Title,
            Version = updateInfo.Version.ToString(),
            DownloadAction = default,
        };
    }

    public static UpdateDownloadedMessage GetUpdateReadyMessage(UpdateInfo updateInfo, ISessionManager sessionManager)
    {
        return new UpdateDownloadedMessage
        {
            Description = updateInfo.Description,
            Path = updateInfo.FilePath,
            SessionToken = sessionManager.ProductSession?.Token ?? Guid.Empty,
            Title = updateInfo.Title,
            Version = updateInfo.Version.ToString(),
            InstallAction = default,
        };
    }

    public static UpdateInstallResultMessage GetUpdateInstalledMessage(UpdateInfo updateInfo, bool success,
        int exitCode, ISessionManager sessionManager)
    {
        return new UpdateInstallResultMessage
        {
            Description = updateInfo?.Description,
            Path = updateInfo?.FilePath,
            SessionToken = sessionManager.ProductSession?.Token ?? Guid.Empty,
            Title = updateInfo?.Title,
            Version = updateInfo?.Version.ToString(),
            InstallSuccess = success,
            ExitCode = exitCode,
        };
    }

    public static UpdateInstallResultMessage GetUpdateCannotContinueUntilReboot(UpdateInfo updateInfo,
        int exitCode, ISessionManager sessionManager)
    {
        return new UpdateInstallResultMessage
        {
            Description = updateInfo?.Description,
            Path = updateInfo?.FilePath,
            SessionToken = sessionManager.ProductSession?.Token ?? Guid.Empty,
            Title = updateInfo?.Title,
            Version = updateInfo?.Version.ToString(),
            InstallSuccess = false,
            ExitCode = exitCode,
        };
    }

    public static GetLatestReleaseResponse GetLatestReleaseResponseMessage(ReleaseInfo releaseInfo)
    {
        return new GetLatestReleaseResponse
        {
            Title = releaseInfo.Title,
            Description = releaseInfo.Description,
            Version = releaseInfo.Version,
        };
    }
}
