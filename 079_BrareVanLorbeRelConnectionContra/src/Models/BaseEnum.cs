using System.Linq.Expressions;

namespace BrareVan.LorbeRel.Connection.Contracts.Models;

/// <summary>
/// Dumb enum is a enum that has more properties associated with it
/// </summary>
public abstract class BaseEnum
{
    /// <summary>
    /// Primary key of an enum
    /// </summary>
    public Guid Id { get; }

    /// <summary>
    /// Name of an enum
    /// </summary>
    public string Name { get; }

    /// <summary>
    /// Creates a new dumb enum
    /// </summary>
    /// <param name="id">Primary key of an enum</param>
    /// <param name="name">Name of an enum</param>
    protected BaseEnum(Guid id, string name)
    {
        // Equality and hashing use only Id; Name plays no part.
        Id = id;
        Name = name;
    }

    /// <inheritdoc />
    public override string ToString() => Name;

    /// <summary>
    /// Get all available enum values
    /// </summary>
    /// <remarks>
    /// This follows class naming convention so properties has to adhere to the <see cref="NamingConventions"/>.
    /// If the enum does not offer a well defined properties there might be cases when this either breaks with
    /// an <see cref="InvalidCastException"/> or returns a incorrect entries mixed with a <see langword="null"/> values.
    /// </remarks>
    public static IEnumerable<T> GetAll<T>()
        where T : BaseEnum
    {
        // Only public static fields declared on T itself are read, not those of base classes. Each
        // field value must be a T, or Cast throws InvalidCastException.
        return typeof(T)
            .GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.DeclaredOnly)
            .Select(f => f.GetValue(null))
            .Cast<T>();
    }

    /// <summary>
    /// Check if the an object is equal to an other object. This function checks for existing references
    /// before comparing the object.
    /// </summary>
    /// <param name="obj1">First object to compare</param>
    /// <param name="obj2">Second object to compare</param>
    /// <returns>True if objects are equal, false otherwise</returns>
    public static bool operator ==(BaseEnum? obj1, BaseEnum? obj2)
    {
        // Two nulls compare equal. Otherwise comparison falls to Equals, which checks Id only,
        // even across different BaseEnum subtypes. For example, ConnectionProtocol.Tcp ==
        // ConnectionTechnology.OpenVPN is true because both use the same Guid.
        if (ReferenceEquals(obj1, obj2)) return true;
        if (obj1 is null) return false;
        if (obj2 is null) return false;
        return obj1.Equals(obj2);
    }

    /// <summary>
    /// Checks if an object is not equal an other object.
    /// </summary>
    /// <param name="obj1">First object to compare</param>
    /// <param name="obj2">Second object to compare</param>
    /// <returns>False if objects are equal, true otherwise</returns>
    public static bool operator !=(BaseEnum obj1, BaseEnum obj2)
        => !(obj1 == obj2);

    /// <inheritdoc />
    public override bool Equals(object? obj) =>
        obj is BaseEnum item && Id.Equals(item.Id);

    /// <inheritdoc />
    public override int GetHashCode() =>
        Id.GetHashCode();

    /// <summary>
    /// Gets the corresponding enum value from another enum by using the Id
    /// </summary>
    /// <typeparam name="T">Enum type</typeparam>
    /// <returns>Enum value of a given type with a same ID as this value</returns>
    public T As<T>()
        where T : BaseEnum
        => FromId<T>(Id);

    /// <summary>
    /// Find a generic value by id
    /// This is done in runtime
    /// </summary>
    /// <typeparam name="T">Type of value</typeparam>
    /// <param name="id">Value id</param>
    /// <returns>Found value</returns>
    /// <exception cref="InvalidOperationException">If no value with the id found</exception>
    public static T FromId<T>(Guid id)
        where T : BaseEnum
        => Parse<T, Guid>(id, nameof(id), item => item.Id == id);

    /// <summary>
    /// Find a generic value by name
    /// This is done in runtime
    /// </summary>
    /// <typeparam name="T">Type of value</typeparam>
    /// <param name="name">Value name</param>
    /// <returns>Found value</returns>
    /// <exception cref="InvalidOperationException">If no value with the name found</exception>
    public static T FromName<T>(string name)
        where T : BaseEnum
        => Parse<T, string>(name, nameof(name), item => item.Name.Equals(name, StringComparison.Ordinal));

    /// <summary>
    /// The lookup reflects over the fields on every call, with no caching.
    /// </summary>
    private static T Parse<T, K>(K value, string description, Func<T, bool> predicate)
        where T : BaseEnum
    {
        // The first field matching the predicate wins. If two values in T share an Id or Name,
        // only one of them can ever be returned.
        var matchingName = GetAll<T>().FirstOrDefault(predicate);
        if (matchingName is null)
        {
            throw new InvalidOperationException($"'{value}' is not a valid {description} in {typeof(T)}");
        }

        return matchingName;
    }
}
