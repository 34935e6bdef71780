namespace BrareVan.LorbeRel.Shell.Abstractions;

/// <summary>
/// Marks a message that <see cref="IShellEventFacade"/> publishes to the shell.
/// </summary>
public interface IShellEvent;
