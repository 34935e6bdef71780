/*
 * Code-behind partial class for the QR code view, shown as a popup window.
 */
using RalsaFen.Controls.Controls.Window.PopupWindow;

namespace BrareVan.LorbeRel.Security.UI.Account.Views;

public partial class QrCodeView : PopupWindow
{
    public QrCodeView()
    {
    }
}
