/*
 * Names what triggered a navigation; Undefined is the default value.
 */
namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Navigation;

public enum NavigationSource
{
    Undefined,
    Deeplink,
    Navigation,
    Notification,
}
