using BrareVan.LorbeRel.Products.Contracts.ProductHub.Controls;

namespace BrareVan.LorbeRel.Meshnet.App.Views.Meshnet.SecuritySuite;

public partial class MeshnetSecuritySuiteCardView : SecuritySuiteCard
{
}
