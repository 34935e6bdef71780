using BrareVan.UI.Aurora.Controls.Controls.Layout;

namespace BrareVan.LorbeRel.Security.UI.Logout.Views;

public partial class LogoutConfirmationDialogView : Modal
{
}
