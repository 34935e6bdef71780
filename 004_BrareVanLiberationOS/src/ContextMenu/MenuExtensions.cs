/*
 * Maps a MenuTarget to its registry class name and builds the per-user key paths that ContextMenu
 * writes to.
 */
using System;

namespace BrareVan.Liberation.OS.ContextMenu;

public static class MenuExtensions
{
    // ---reference---
    // shell\Notepad-MyApp\command = "C:\Windows\notepad.exe" %1        ; item_key = shell\item_name
    // shell\Notepad-MyApp-submenu-sub\command = "C:\Windows\notepad.exe" %1   ; subitem_key = item_key\subcommands
    private const string Shell = "shell";
    private const string Software = "Software";
    private const string Classes = "Classes";

    /// <summary>
    /// AnyFile maps to "*", the class that covers every file type; any undefined enum value throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public static string ToClassString(this MenuTarget target)
    {
        return target switch
        {
            MenuTarget.AnyFile => "*",
            MenuTarget.Directory => "Directory",
            _ => throw new ArgumentOutOfRangeException(nameof(target)),
        };
    }

    public static string ToItemKeyName(this MenuTarget target, string appName, string itemName)
        => $@"{Software}\{Classes}\{target.ToClassString()}\{Shell}\{appName}-{itemName}";
    /// <summary>
    /// The "-submenu-" infix keeps submenu keys apart from item keys: appName "MyApp" with name
    /// "Tools" gives MyApp-submenu-Tools, while an item gives MyApp-Tools.
    /// </summary>
    public static string ToSubMenuKeyName(this MenuTarget target, string appName, string subMenuName)
        => $@"{Software}\{Classes}\{target.ToClassString()}\{Shell}\{appName}-submenu-{subMenuName}";
}
