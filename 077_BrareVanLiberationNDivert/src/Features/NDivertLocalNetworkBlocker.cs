using BrareVan.Drivers.NDivert.Wrapper;
using BrareVan.Liberation.NDivert.Actions;
using BrareVan.Liberation.NDivert.Features.Interfaces;
using BrareVan.Liberation.NDivert.Models;

namespace BrareVan.Liberation.NDivert.Features;
/// <summary>
/// Local network blocking feature; keeps only the injected driver wrapper and action builder.
/// </summary>
internal class NDivertLocalNetworkBlocker(INDivertWrapper nDivertWrapper, IActionBuilder actionBuilder) : INDivertLocalNetworkBlocker
{
    private readonly INDivertWrapper _nDivertWrapper = nDivertWrapper;
    private readonly IActionBuilder _actionBuilder = actionBuilder;
}
