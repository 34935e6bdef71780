/*
 * Converts shell events into core messaging events with Mapperly. Map dispatches on the runtime
 * type of the shell event. Each of the three listed shell message types becomes a new core event
 * of the same name, and no data is carried across from the source.
 */
using LorbeRel.Core.Messages.Shell;
using LorbeRel.Core.Messages.Tray;
using Riok.Mapperly.Abstractions;

namespace BrareVan.LorbeRel.Shell.Mappers;

[Mapper]
internal static partial class ShellEventMapper
{
    [MapDerivedType<Abstractions.Messages.ShowShell, ShowShell>]
    [MapDerivedType<Abstractions.Messages.CloseTray, CloseTray>]
    [MapDerivedType<Abstractions.Messages.FocusApp, FocusApp>]
    public static partial global::LorbeRel.Core.Interfaces.Messaging.IBaseEvent Map(Abstractions.IShellEvent message);

    private static ShowShell MapShowShell(Abstractions.Messages.ShowShell message) => new();
    private static CloseTray MapCloseTray(Abstractions.Messages.CloseTray message) => new();

    private static FocusApp MapFocusApp(Abstractions.Messages.FocusApp message) => new();
}
