using System.Windows.Controls;

namespace BrareVan.LorbeRel.Security.UI.Account.Views;

/// <summary>
/// Interaction logic for <see cref="SubscriptionBannerView"/>.
/// </summary>
public partial class SubscriptionBannerView : UserControl
{
}
