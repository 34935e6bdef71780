namespace RalsaFen.Controls;

/// <summary>Size variant of combo boxes, combo buttons and info bars; Custom leaves sizing to the style.</summary>
public enum ContentSize
{
    Small,
    Large,
    Custom
}

/// <summary>Size of a context menu and of the button that opens it.</summary>
public enum ContextMenuSize
{
    Small,
    Large
}

/// <summary>A navigation request raised by navigation bars and breadcrumbs.</summary>
public delegate void NavigationEventHandler(object sender, RalsaFen.Controls.Controls.Bars.NavigationEventArgs e);
