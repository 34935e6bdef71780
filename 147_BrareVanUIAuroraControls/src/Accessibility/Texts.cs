/*
 * Fixed English strings for announcements and accessible names.
 */
namespace BrareVan.UI.Aurora.Controls.Accessibility;

/// <summary>
/// Common text that must be narrated by accessibility applications.
/// </summary>
internal static class Texts
{
    /// <summary>
    /// nameof yields the identifier text, so this is "Expanded"; the same holds for Collapsed,
    /// Link, Search and Button.
    /// </summary>
    public const string Expanded = nameof(Expanded);
    public const string Collapsed = nameof(Collapsed);
    public const string Link = nameof(Link);
    public const string ToggleSwitch = "Toggle switch";
    public const string SplitButton = "Split button";
    public const string NewItems = "New items";
    public const string NewItem = "New item";
    public const string MoreOptions = "More options";
    public const string Back = "Back";
    public const string Window = "Window";
    public const string Minimize = "Minimize";
    public const string Maximize = "Maximize";
    public const string Close = "Close";
    public const string Restore = "Restore";
    public const string Clear = "Clear";
    public const string Search = nameof(Search);
    public const string SearchBoxType = "Search Box";
    /// <summary>
    /// Composite format string with the count in {0}; formatting it with 3 gives "3 results found".
    /// </summary>
    public const string ResultsFound = "{0} results found";
    public const string Button = nameof(Button);
}
