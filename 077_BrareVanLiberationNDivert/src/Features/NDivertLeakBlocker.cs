/*
 * Turns the driver's leak block on and off through transactions from the action builder, and reads
 * its state through a single action. Enable passes the wrapper the whitelisted app executables,
 * the interface info converted by GetLocallyUniqueIds, the IP addresses converted to a uint array
 * and the incoming-connections flag.
 */
using System.Net;
using BrareVan.Drivers.NDivert.Wrapper;
using BrareVan.Liberation.NDivert.Actions;
using BrareVan.Liberation.NDivert.DriverManagement;
using BrareVan.Liberation.NDivert.Features.Interfaces;
using BrareVan.Liberation.NDivert.Models;
using Microsoft.Win32.SafeHandles;
using BrareVan.Liberation.Shared;
using BrareVan.Drivers.NDivert.Exceptions;
using BrareVan.Utils.Drivers;

namespace BrareVan.Liberation.NDivert.Features;
internal class NDivertLeakBlocker(INDivertWrapper nDivertWrapper, IActionBuilder actionBuilder) : INDivertLeakBlocker
{
    private readonly INDivertWrapper _nDivertWrapper = nDivertWrapper;
    private readonly IActionBuilder _actionBuilder = actionBuilder;

    /// <summary>
    /// The interface and IP conversions sit inside the lambda, so they run only when the builder
    /// invokes it, not while Enable builds the chain.
    /// </summary>
    public void Enable(
        string[] whitelistedAppsExecutables,
        string[] whitelistedInterfacesInfo,
        IPAddress[] whitelistedIps,
        bool allowIncomingConnections = false)
    {
        // A block already in place is replaced inside the same transaction.
        _actionBuilder.CreateTransaction()
            .AddWhen(_nDivertWrapper.IsLeakBlockEnabled, _nDivertWrapper.LeakBlockDisable)
            .AddWithLogging(h => _nDivertWrapper.LeakBlockEnable(
                h,
                _nDivertWrapper.GetLocallyUniqueIds(whitelistedInterfacesInfo),
                whitelistedAppsExecutables,
                whitelistedIps.ToUintArray(),
                allowIncomingConnections))
            .Execute();
    }

    /// <summary>
    /// Disable calls LeakBlockDisable without first checking whether a block is enabled.
    /// </summary>
    public void Disable() =>
        _actionBuilder.CreateTransaction().AddWithLogging(_nDivertWrapper.LeakBlockDisable).Execute();

    public bool IsEnabled() => _actionBuilder.CreateAction().Execute<bool>(_nDivertWrapper.IsLeakBlockEnabled);
}
