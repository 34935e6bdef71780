namespace BrareVan.UI.Aurora.Controls.Controls;

/// <summary>Vertical list of expandable items.</summary>
public class ExpanderList : ItemsControl
{
}

/// <summary>An item of an ExpanderList: a header that expands to show its content.</summary>
public class ExpanderListItem : Expander
{
}
