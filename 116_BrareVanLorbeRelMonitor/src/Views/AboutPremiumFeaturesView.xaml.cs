using BrareVan.UI.Aurora.Controls.Controls.Layout;

namespace BrareVan.LorbeRel.Monitor.Views;

public partial class AboutPremiumFeaturesView : Modal
{
}
