/*
 * An immutable description of one menu entry, holding its key name, display text, optional icon
 * path and position.
 */
namespace BrareVan.Liberation.OS.ContextMenu;

public readonly struct MenuInfo
{
    public string Name { get; }
    public string Text { get; }
    public string? IconPath { get; }
    public MenuPosition Position { get; }

    public MenuInfo(string name, string text, string? iconPath, MenuPosition position)
    {
        Name = name;
        Text = text;
        IconPath = iconPath;
        Position = position;
    }
    /// <summary>
    /// The shorter constructors default Position to Middle. The two-argument form also leaves
    /// IconPath null, so no Icon value gets written.
    /// </summary>
    public MenuInfo(string name, string text, string? iconPath)
    {
        Name = name;
        Text = text;
        IconPath = iconPath;
        Position = MenuPosition.Middle;
    }

    public MenuInfo(string name, string text)
    {
        Name = name;
        Text = text;
        IconPath = null;
        Position = MenuPosition.Middle;
    }
}
