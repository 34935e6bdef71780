/*
 * Internal attribute that stores one Name string from its primary constructor. It can be applied
 * once to classes, structs, enums, methods, properties, fields, events, interfaces or delegates,
 * and it is not inherited.
 */
namespace System.Runtime.CompilerServices;

[AttributeUsage(
    AttributeTargets.Class
    | AttributeTargets.Struct
    | AttributeTargets.Enum
    | AttributeTargets.Method
    | AttributeTargets.Property
    | AttributeTargets.Field
    | AttributeTargets.Event
    | AttributeTargets.Interface
    | AttributeTargets.Delegate,
    AllowMultiple = false,
    Inherited = false)]
internal sealed class ExtensionMarkerAttribute(string name) : Attribute
{
    public string Name { get; } = name;
}
