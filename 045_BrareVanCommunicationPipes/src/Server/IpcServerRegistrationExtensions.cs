/*
 * Registers service objects for serving. Each implementation is inspected for IServe<T>
 * interfaces, and for every such T the object is validated against T and stored under T's
 * TypeInformation, wrapped in its own CachedImplementor. A later registration for the same T
 * replaces the earlier one, and an object with no IServe<T> interface adds nothing.
 */
using BrareVan.Communication.Pipes.Info;

namespace BrareVan.Communication.Pipes.Server;

internal static class IpcServerRegistrationExtensions
{
    private static readonly Type TargetServiceTypeInterface = typeof(IServe<>);

    internal static Dictionary<TypeInformation, CachedImplementor> Append(this Dictionary<TypeInformation, CachedImplementor> implementors, IEnumerable<IServeAny> serveImplementations)
    {
        foreach (var serverImplementation in serveImplementations)
        {
            Append(implementors, serverImplementation);
        }

        return implementors;
    }

    private static Dictionary<TypeInformation, CachedImplementor> Append(this Dictionary<TypeInformation, CachedImplementor> implementors, IServeAny implementation)
    {
        var implType = implementation.GetType();

        foreach (var implInterface in implType.GetInterfaces())
        {
            if (!implInterface.IsGenericType || implInterface.GetGenericTypeDefinition() != TargetServiceTypeInterface)
            {
                continue;
            }

            var targetType = implInterface.GetGenericArguments()[0];

            // IServe<T> alone does not require implementing T, so the object must implement T as
            // well; a class implementing IServe<ICalc> but not ICalc fails here.
            if (!targetType.IsAssignableFrom(implType))
            {
                throw new Exception($"Builder of type `{implType.FullName}` does not implement interface `{targetType.FullName}`.");
            }

            ServeIsValidImplementation.ThrowWhenNotCompatible(targetType, implementation);

            var targetTypeInformation = TypeInformation.FromType(targetType);
            implementors[targetTypeInformation] = new CachedImplementor(implementation);
        }

        return implementors;
    }
}
