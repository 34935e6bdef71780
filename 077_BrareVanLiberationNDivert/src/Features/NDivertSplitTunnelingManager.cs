using BrareVan.Drivers.NDivert.Wrapper;
using BrareVan.Liberation.NDivert.Actions;
using BrareVan.Liberation.NDivert.Models;
using Microsoft.Extensions.Logging;
using BrareVan.Liberation.NDivert.Features.Interfaces;
using BrareVan.Liberation.NDivert.DriverManagement;
using BrareVan.Liberation.Shared;
using System.Net.NetworkInformation;
using BrareVan.Drivers.NDivert.Exceptions;
using BrareVan.Utils.Drivers;

namespace BrareVan.Liberation.NDivert.Features;
/// <summary>
/// Split tunnelling feature; keeps the injected driver wrapper, action builder and logger, with no
/// other state of its own.
/// </summary>
internal class NDivertSplitTunnelingManager(INDivertWrapper nDivertWrapper, IActionBuilder actionBuilder, ILogger<NDivertSplitTunnelingManager> logger)
    : INDivertSplitTunnelingManager
{
    private readonly INDivertWrapper _nDivertWrapper = nDivertWrapper;
    private readonly IActionBuilder _actionBuilder = actionBuilder;
    private readonly ILogger<NDivertSplitTunnelingManager> _logger = logger;
}
