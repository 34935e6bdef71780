using BrareVan.UI.Aurora.Controls.Controls.Layout;

namespace BrareVan.UI.Aurora.Controls.Controls.Layout.Text;

/// <inheritdoc />
public class BoldToken : TextToken
{
    /// <inheritdoc />
    public BoldToken() : base()
    {
    }
}
