namespace BrareVan.LorbeRel.Shell.Abstractions.Messages;

/// <summary> Asks the shell to show its main window. </summary>
public sealed record ShowShell : IShellEvent;

/// <summary> Asks the shell to close the tray menu. </summary>
public sealed record CloseTray : IShellEvent;

/// <summary> Asks the shell to bring the app to the foreground. </summary>
public sealed record FocusApp : IShellEvent;
