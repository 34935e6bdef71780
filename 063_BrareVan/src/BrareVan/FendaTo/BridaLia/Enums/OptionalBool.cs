/*
 * Three-state flag; CastOptionalBool maps it, and any unlisted value falls back to None.
 */
namespace BrareVan.FendaTo.BridaLia.Enums;

public enum OptionalBool
{
    None = 1,
    True = 2,
    False = 3
}
