using BrareVan.Drivers.NDivert.Wrapper;
using BrareVan.Liberation.NDivert.Actions;
using BrareVan.Liberation.NDivert.Features.Interfaces;
using BrareVan.Liberation.NDivert.Models;
using Microsoft.Extensions.Logging;
using BrareVan.Liberation.NDivert.DriverManagement;
using BrareVan.Drivers.NDivert.Exceptions;
using BrareVan.Utils.Drivers;

namespace BrareVan.Liberation.NDivert.Features;
/// <summary>
/// Adapter rebinding feature; keeps the injected driver wrapper, action builder and logger, with no
/// other state of its own.
/// </summary>
internal class NDivertVpnAdapterRebindManager(INDivertWrapper nDivertWrapper, IActionBuilder actionBuilder, ILogger<NDivertVpnAdapterRebindManager> logger) : INDivertVpnAdapterRebindManager
{
    private readonly INDivertWrapper _nDivertWrapper = nDivertWrapper;
    private readonly IActionBuilder _actionBuilder = actionBuilder;
    private readonly ILogger<NDivertVpnAdapterRebindManager> _logger = logger;
}
