using System.Windows;
using System.Windows.Controls;

namespace BrareVan.LorbeRel.Security.UI.ReferAFriend.Views
{
    public partial class ReferAFriendView : UserControl
    {
    }
}
