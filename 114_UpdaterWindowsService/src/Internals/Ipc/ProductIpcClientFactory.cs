/*
 * Chooses which product IPC client the updater talks through. It returns a real client when a
 * product session exists. Otherwise it picks a substitute based on whether the update is
 * interactive or silent.
 */
#nullable enable
using System;
using Melranex.Logging;
using Melranex.Logging.Abstractions;
using BrareVan.Communication.Ipc.Core;
using BrareVan.Communication.UpdateService.Interfaces;
using BrareVan.Communication.UpdateService.Product;
using BrareVan.Communication.UpdateService.Utils;
using UpdaterWindowsService.Interfaces.Internals;
using UpdaterWindowsService.Managers.Models;

namespace UpdaterWindowsService.Internals.Ipc;

internal class ProductIpcClientFactory
{
    private static readonly ILog Logger = LogProvider.GetCurrentClassLogger();

    public static IProductIpcClient Create(RpcSession? productSession,
        InteractionType interactionType)
    {
        return CreateProductClient(productSession, interactionType);
    }

    private static IProductIpcClient CreateProductClient(RpcSession? session,
        InteractionType interactionType)
    {
        // A live session wins regardless of interactionType, and its token is turned into the
        // endpoint the client connects to.
        if (session is not null)
        {
            return new ProductIpcClient(
                IpcTools.EndpointFromSession(session.Token),
                session);
        }

        switch (interactionType)
        {
            // An interactive update without a session gets NullProductIpcClient and is logged at
            // Info, one level above the silent case.
            case InteractionType.Interactive:
                Logger.Info("Returning {Name} because session was null", nameof(NullProductIpcClient));
                return new NullProductIpcClient();
            case InteractionType.Silent:
                Logger.Debug("Returning {Type} because update is silent, no need to inform the product",
                    nameof(EmptyProductIpcClient));
                return new EmptyProductIpcClient();
            // Any other value, such as an integer cast to the enum, throws
            // ArgumentOutOfRangeException.
            default:
                throw new ArgumentOutOfRangeException(nameof(interactionType), "Invalid interaction type");
        }
    }
}
