using System.Runtime.CompilerServices;
using System.Windows.Controls;

namespace BrareVan.LorbeRel.Products.ProductHub.Views;
public partial class DynamicPromotionsView : UserControl
{
}
