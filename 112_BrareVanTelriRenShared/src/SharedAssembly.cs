/*
 * Exposes the assembly that contains this library, resolved from one of its own types.
 */
using System.Reflection;

namespace BrareVan.TelriRen.Shared;

public static class SharedAssembly
{
    public static Assembly Assembly
        => typeof(SharedAssembly).Assembly;
}
