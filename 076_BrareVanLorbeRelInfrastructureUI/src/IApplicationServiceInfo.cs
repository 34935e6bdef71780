/*
 * Exposes an application service's name and path as strings.
 */
namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions;

public interface IApplicationServiceInfo
{
    string Name { get; }
    string Path { get; }
}
