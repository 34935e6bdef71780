using BrareVan.UI.Aurora.Controls.Controls.Layout;

namespace BrareVan.UI.Aurora.Controls.Controls.Layout.Text;

/// <inheritdoc />
public class LinkToken : TextToken
{
    /// <inheritdoc />
    public required string Link { get; init; }

    /// <summary>
    /// Analytics Key
    /// </summary>
    public string? AnalyticsKey { get; init; }
}
