using System.Reflection;

namespace LorbeRel.Resources;

public static class LorbeRelResources
{
    public static Assembly Assembly => typeof(LorbeRelResources).Assembly;
}
