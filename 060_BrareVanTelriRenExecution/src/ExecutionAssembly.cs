/*
 * Exposes the assembly that contains this code, for reflection.
 */
using System.Reflection;

namespace BrareVan.TelriRen.Execution;

public static class ExecutionAssembly
{
	public static Assembly Assembly => typeof(ExecutionAssembly).Assembly;
}
