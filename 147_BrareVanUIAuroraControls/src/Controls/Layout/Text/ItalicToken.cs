using BrareVan.UI.Aurora.Controls.Controls.Layout;

namespace BrareVan.UI.Aurora.Controls.Controls.Layout.Text;

/// <inheritdoc />
public class ItalicToken : TextToken
{
    /// <inheritdoc />
    public ItalicToken() : base()
    {
    }
}
