namespace BrareVan.Communication.Pipes;

/// <summary>
/// Any object served to pipe callers by method call.
/// </summary>
public interface IServeAny
{
}

/// <summary>
/// Serves interface <typeparamref name="T"/>, which the implementing class also implements.
/// </summary>
public interface IServe<T> : IServeAny
{
}
