namespace RalsaFen.Controls.Controls.Checkbox;

/// <summary>Which way a toggle is moving: to checked, to unchecked, or not at all.</summary>
public enum CheckDirection
{
    ToCheck,
    ToUnCheck,
    Stable
}
