/*
 * Code-behind partial class for the MfaView user control.
 */
using System.Windows.Controls;

namespace BrareVan.LorbeRel.Security.UI.Account.Views
{
    public partial class MfaView : UserControl
    {
        public MfaView()
        {
        }
    }
}
