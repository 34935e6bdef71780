/*
 * Writes and removes per-user Explorer context menu entries as registry keys under
 * Registry.CurrentUser, through the injected IRegistryManager. Key paths come from the MenuTarget
 * extension methods, and the values for each key come from three private builders. A plain item is
 * one key with its own command subkey. A submenu is a parent key whose shell subkey holds one key
 * per item, and each of those has its own command subkey. Every public method holds one shared
 * lock for its whole body, so create and delete steps from different callers do not interleave.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Security.AccessControl;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Liberation.OS.WindowsRegistry;

namespace BrareVan.Liberation.OS.ContextMenu;

/// <inheritdoc/>
public class ContextMenu : IContextMenu
{
    private const string Shell = "shell";
    private const string Command = "command";
    private const string Icon = "Icon";
    private const string Position = "Position";
    private const string MuiVerb = "MUIVerb";
    private const string SubCommands = "SubCommands";
    private const string VerbSelectionModelKey = "MultiSelectModel";

    /// <summary>
    /// Static, so this one permit covers every ContextMenu instance in the process; a count of 1
    /// makes each multi-step registry edit run alone.
    /// </summary>
    private static readonly SemaphoreSlim RegistryLock = new(1, 1);

    private readonly IRegistryManager _registryManager;

    public ContextMenu(IRegistryManager registryManager)
    {
        _registryManager = registryManager;
    }

    /// <inheritdoc/>
    public async Task ItemCreateOrUpdate(MenuTarget target, string appName, MenuInfo itemInfo, string command)
    {
        // Taken before any write and released in finally, so a throwing registry call cannot leave
        // the lock held for later callers.
        await RegistryLock.WaitAsync();
        try
        {
            // Example: AnyFile, appName "MyApp" and item name "Open" give
            // Software\Classes\*\shell\MyApp-Open.
            string itemKey = target.ToItemKeyName(appName, itemInfo.Name);
            var itemKeyData = GetItemKeyData(itemInfo);
            _registryManager.SetRegistryValues(Registry.CurrentUser, itemKey, itemKeyData);

            // The command string goes into the default (empty-named) value of the item's command
            // subkey, e.g. ...\MyApp-Open\command.
            _registryManager.SetRegistryValue(Registry.CurrentUser,
                itemKey + $"\\{Command}",
                string.Empty, command);
        }
        finally
        {
            RegistryLock.Release();
        }
    }

    /// <inheritdoc/>
    public async Task ItemDelete(MenuTarget target, string appName, string itemName)
    {
        await RegistryLock.WaitAsync();
        try
        {
            _registryManager.DeleteRegistrySubkeyTree(Registry.CurrentUser,
                target.ToItemKeyName(appName, itemName));
        }
        finally
        {
            RegistryLock.Release();
        }
    }

    /// <inheritdoc/>
    public async Task SubMenuItemCreateOrUpdate(MenuTarget target, string appName, MenuInfo subMenuInfo,
        MenuInfo itemInfo, string command)
    {
        await RegistryLock.WaitAsync();
        try
        {
            // The submenu key's values are rewritten on every call, so passing a changed
            // subMenuInfo updates an existing submenu's text and icon.
            string submenuKey = target.ToSubMenuKeyName(appName, subMenuInfo.Name);
            var submenuKeyData = GetSubmenuKeyData(subMenuInfo);
            _registryManager.SetRegistryValues(Registry.CurrentUser, submenuKey, submenuKeyData);

            var submenuItemKeyData = GetSubmenuItemKeyData(itemInfo);
            // Items sit under the submenu's own shell subkey and are named by itemInfo.Name alone,
            // without the app prefix.
            string submenuItemKey = $@"{submenuKey}\{Shell}\{itemInfo.Name}";
            _registryManager.SetRegistryValues(Registry.CurrentUser, submenuItemKey, submenuItemKeyData);
            _registryManager.SetRegistryValue(Registry.CurrentUser, $@"{submenuItemKey}\{Command}", string.Empty,
                command);
        }
        finally
        {
            RegistryLock.Release();
        }
    }

    /// <inheritdoc/>
    public async Task SubMenuItemDelete(MenuTarget target, string appName, string subMenuName, string itemName)
    {
        await RegistryLock.WaitAsync();
        try
        {
            string subMenuKey = target.ToSubMenuKeyName(appName, subMenuName);
            // Returns without doing anything when the submenu is absent, which also skips the
            // emptiness check below.
            if (!_registryManager.SubTreeExists(Registry.CurrentUser, subMenuKey))
            {
                return;
            }
            
            _registryManager.DeleteRegistrySubkeyTree(Registry.CurrentUser,
                $@"{subMenuKey}\{Shell}\{itemName}");

            // If there is no submenu items left, we delete the submenu key too since there are no items in it
            if (_registryManager.GetSubKeys(Registry.CurrentUser, subMenuKey + $@"\{Shell}").Length == 0)
            {
                _registryManager.DeleteRegistrySubkeyTree(Registry.CurrentUser, subMenuKey);
            }
        }
        finally
        {
            RegistryLock.Release();
        }
    }

    /// <inheritdoc/>
    public async Task SubMenuDelete(MenuTarget target, string appName, string subMenuName)
    {
        await RegistryLock.WaitAsync();
        try
        {
            _registryManager.DeleteRegistrySubkeyTree(Registry.CurrentUser,
                target.ToSubMenuKeyName(appName, subMenuName));
        }
        finally
        {
            RegistryLock.Release();
        }
    }

    /// <summary>
    /// The item's text goes into the default (empty-named) value. Position is stored as the enum
    /// name, e.g. "Top", and Icon is added only when IconPath is not null.
    /// </summary>
    private static Dictionary<string, object> GetItemKeyData(MenuInfo itemInfo)
    {
        var itemKeyData = new Dictionary<string, object>()
        {
            { string.Empty, itemInfo.Text },
            { Position, itemInfo.Position.ToString() },
        };
        if (itemInfo.IconPath != null)
        {
            itemKeyData.Add(Icon, itemInfo.IconPath);
        }

        return itemKeyData;
    }

    /// <summary>
    /// Unlike a top-level item, a submenu item keeps its text in MUIVerb and also sets
    /// MultiSelectModel to the name "Player".
    /// </summary>
    private static Dictionary<string, object> GetSubmenuItemKeyData(MenuInfo itemInfo)
    {
        var submenuItemKeyData = new Dictionary<string, object>()
        {
            { MuiVerb, itemInfo.Text },
            { Position, itemInfo.Position.ToString() },
            { VerbSelectionModelKey, VerbSelectionModel.Player.ToString() },
        };
        if (itemInfo.IconPath != null)
        {
            submenuItemKeyData.Add(Icon, itemInfo.IconPath);
        }
        return submenuItemKeyData;
    }

    /// <summary>
    /// An empty SubCommands value together with MUIVerb marks this key as a cascading submenu whose
    /// entries come from its shell subkey. No Position value is written for the submenu itself.
    /// </summary>
    private static Dictionary<string, object> GetSubmenuKeyData(MenuInfo subMenuInfo)
    {
        var submenuKeyData = new Dictionary<string, object>()
        {
            { MuiVerb, subMenuInfo.Text },
            { SubCommands, string.Empty },
            { VerbSelectionModelKey, VerbSelectionModel.Player.ToString() },
        };
        if (subMenuInfo.IconPath != null)
        {
            submenuKeyData.Add(Icon, subMenuInfo.IconPath);
        }

        return submenuKeyData;
    }
}
