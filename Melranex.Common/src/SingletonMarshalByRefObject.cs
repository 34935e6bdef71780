namespace Melranex.Common.Remoting;

/// <summary>
/// Base of an application object its host reaches by reference; one instance lives as long as the host.
/// </summary>
public abstract class SingletonMarshalByRefObject : MarshalByRefObject;
