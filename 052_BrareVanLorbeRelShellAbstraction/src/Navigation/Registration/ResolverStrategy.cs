/*
 * Record equality compares Name, so any strategy created with the same name equals the matching
 * predefined instance.
 */
namespace BrareVan.LorbeRel.Shell.Abstractions.Navigation.Registration;

public sealed record ResolverStrategy(string Name)
{
    public static readonly ResolverStrategy FindInParent = new(nameof(FindInParent));
    public static readonly ResolverStrategy ResolveInstance = new(nameof(ResolveInstance));
}
