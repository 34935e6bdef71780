/*
 * Treats a meshnet state as enabled when it is either Enabled or still Enabling.
 */
using BrareVan.LorbeRel.LegacyConnection.Common.Meshnet.Enums;

namespace LorbeRel.Service.Extensions;

public static class MeshnetStateExtensions
{
    public static bool IsEnabled(this MeshnetState state) => state is MeshnetState.Enabling or MeshnetState.Enabled;
}
