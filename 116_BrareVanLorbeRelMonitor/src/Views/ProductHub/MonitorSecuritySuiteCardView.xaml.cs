using BrareVan.LorbeRel.Products.Contracts.ProductHub.Controls;

namespace BrareVan.LorbeRel.Monitor.Views.ProductHub;

public partial class MonitorSecuritySuiteCardView : SecuritySuiteCard
{
}
