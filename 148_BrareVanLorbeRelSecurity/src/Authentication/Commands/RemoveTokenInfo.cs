/*
 * Parameterless record whose type alone carries meaning; it holds no data.
 */
namespace BrareVan.LorbeRel.Security.Authentication.Commands
{
    public record RemoveTokenInfo();
}
