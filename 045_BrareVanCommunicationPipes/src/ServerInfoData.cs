/*
 * Records describing the type sets a server publishes, each pairing a set name with supported type
 * names, plus lookup of one set's types.
 */
#nullable enable
namespace BrareVan.Communication.Pipes;

using BrareVan.Communication.Pipes.Common;

public sealed record ServerInfoData(TypeSetInformation[] TypesAll)
{
    /// <summary>
    /// Returns an empty array when no set carries requestName, so membership checks yield false
    /// instead of failing on null.
    /// </summary>
    internal TypeInformation[] GetTypesOfSetName(string requestName)
    {
        TypeSetInformation? setInformation = TypesAll.Find(it => it.SetName == requestName);
        if (setInformation != null)
        {
            return setInformation.Value.TypesSupported;
        }
        return [];
    }
}

public readonly record struct TypeInformation(string TypeName)
{
    public static TypeInformation FromString(string typeName)
    {
        return new TypeInformation(typeName);
    }

    public static TypeInformation FromType(Type type)
    {
        // Uses the readable type name, so lookups match only if the server published its names in
        // the same form.
        return new TypeInformation(type.GetReadableName());
    }
}

public readonly record struct TypeSetInformation(string SetName, TypeInformation[] TypesSupported) { }
