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
/// <summary>
/// Leak blocking feature; holds the driver wrapper and the action builder it is constructed with,
/// and keeps no other state.
/// </summary>
internal class NDivertLeakBlocker(INDivertWrapper nDivertWrapper, IActionBuilder actionBuilder) : INDivertLeakBlocker
{
    private readonly INDivertWrapper _nDivertWrapper = nDivertWrapper;
    private readonly IActionBuilder _actionBuilder = actionBuilder;
}
