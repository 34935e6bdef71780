/*
 * Root of all content elements: a required Id plus a type that each subclass supplies.
 */
namespace BrareVan.BrazeWrapper.Sdk.Models.InAppMessages.Elements;

public abstract record ContentElement
{
    public required string Id { get; init; }
    public abstract ElementType Type { get; }
}
