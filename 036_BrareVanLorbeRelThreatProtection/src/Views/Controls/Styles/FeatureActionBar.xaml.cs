using System.Windows;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Views.Controls.Styles;

public partial class FeatureActionBar : ResourceDictionary
{
}
