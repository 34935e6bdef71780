/*
 * Named startup flow; records compare by Name, so Custom("Default") equals Default.
 */
namespace BrareVan.LorbeRel.Shell.Abstractions.Startup;

public sealed record StartupFlow(string Name)
{
    public static readonly StartupFlow Default = new("Default");

    public static readonly StartupFlow Logout = new("Logout");

    public static StartupFlow Custom(string name) => new(name);
}
