namespace BrareVan.LorbeRel.Common.Attributes;

/// <summary>Reasons given in ExcludeFromCodeCoverage attributes.</summary>
internal static class AttributeJustification
{
    public const string UiComponent = "UI component";
}
