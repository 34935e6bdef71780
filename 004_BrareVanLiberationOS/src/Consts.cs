/*
 * Shared numeric constants; Kilobyte is a double, so 1536 / Kilobyte gives 1.5 rather than an
 * integer.
 */
namespace BrareVan.Liberation.OS;

public static class Consts
{
    public const double Kilobyte = 1024.0;
}
