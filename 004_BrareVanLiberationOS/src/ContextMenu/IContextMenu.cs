using System.Threading.Tasks;

namespace BrareVan.Liberation.OS.ContextMenu;

/// <summary>
/// Manages Explorer context-menu entries for an application. Keys are named from appName and the
/// item or submenu name, so those names must stay the same between create and delete.
/// </summary>
public interface IContextMenu
{
    /// <summary>
    /// Adds Windows Explorer context menu item
    /// </summary>
    /// <param name="target">Directory or any file type?</param>
    /// <param name="appName">Our application name</param>
    /// <param name="itemInfo">Menu item info including name, text, icon path and position</param>
    /// <param name="command">Item action command</param>
    /// <returns>No return value</returns>
    Task ItemCreateOrUpdate(MenuTarget target, string appName, MenuInfo itemInfo, string command);

    /// <summary>
    /// Remove Windows Explorer context menu item
    /// </summary>
    /// <param name="target">Directory or any file type?</param>
    /// <param name="appName">Name of our application</param>
    /// <param name="itemName">Name of the menu item</param>
    /// <returns></returns>
    Task ItemDelete(MenuTarget target, string appName, string itemName);

    /// <summary>
    /// Adds Windows Explorer context menu submenu and submenu item
    /// </summary>
    /// <param name="target">Directory or any file type?</param>
    /// <param name="appName">Our application name</param>
    /// <param name="subMenuInfo">Sub menu info, including name, text and icon</param>
    /// <param name="itemInfo">Menu item info including name, text, icon path and position</param>
    /// <param name="command">Item action command</param>
    /// <returns>No return value</returns>
    Task SubMenuItemCreateOrUpdate(MenuTarget target, string appName, MenuInfo subMenuInfo, MenuInfo itemInfo, string command);

    /// <summary>
    /// Remove Windows Explorer context submenu item.
    /// Removes submenu if there are no more items in it.
    /// </summary>
    /// <param name="target">Directory or any file type?</param>
    /// <param name="appName">Name of our application</param>
    /// <param name="subMenuName">Name of the parent submenu</param>
    /// <param name="itemName">Name of the submenu item</param>
    /// <returns></returns>
    Task SubMenuItemDelete(MenuTarget target, string appName, string subMenuName, string itemName);

    /// <summary>
    /// Remove Windows Explorer context submenu.
    /// Removes all submenu items too.
    /// </summary>
    /// <param name="target">Directory or any file type?</param>
    /// <param name="appName">Name of our application</param>
    /// <param name="subMenuName">Name of the submenu</param>
    /// <returns></returns>
    Task SubMenuDelete(MenuTarget target, string appName, string subMenuName);
}
