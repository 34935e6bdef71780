/*
 * Exception whose message is the text "name: " followed by the given zone name.
 */
namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Exceptions;

public class ShellZoneNotFound : System.Exception
{
    public ShellZoneNotFound(string name)
        : base("name: " + name)
    {
    }
}
