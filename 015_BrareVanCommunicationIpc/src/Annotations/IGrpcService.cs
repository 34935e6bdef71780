namespace BrareVan.Communication.Ipc.Annotations;

/// <summary>Marks a class as the server-side implementation of routed interface <typeparamref name="T"/>.</summary>
public interface IGrpcService<T> where T : class
{
}

/// <summary>Marks a routed service that a server router hosts (it finds its interfaces through <see cref="IGrpcService{T}"/>).</summary>
public interface IGrpcServiceBuilder
{
}
