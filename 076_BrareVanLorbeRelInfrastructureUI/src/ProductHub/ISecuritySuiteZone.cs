/*
 * Zone that also accepts views decorated with SecuritySuiteZoneProperties.
 */
namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.ProductHub;

public interface ISecuritySuiteZone : IZone
{
    void AddView(ViewDecorator<SecuritySuiteZoneProperties> view);
}
