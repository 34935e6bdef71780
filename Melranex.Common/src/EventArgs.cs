namespace Melranex.Common.Classes;

/// <summary>Raised by an application once it is ready to be shown.</summary>
public class AppReadyEventArgs : EventArgs;

/// <summary>Raised by an application that asks its host for an update check.</summary>
public class CheckForUpdatesEventArgs : EventArgs;
