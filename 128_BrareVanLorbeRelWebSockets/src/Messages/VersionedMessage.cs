/*
 * Value-equal key of event name and version, so separately created instances find the same
 * dictionary entry.
 */
namespace BrareVan.LorbeRel.WebSockets.Messages;

internal class VersionedMessage
{
    public string EventName { get; }
    public int Version { get; }

    public VersionedMessage(string methodName, int version)
    {
        EventName = methodName;
        Version = version;
    }

    public override bool Equals(object? obj)
    {
        return obj is VersionedMessage otherMethod
               && EventName == otherMethod.EventName
               && Version == otherMethod.Version;
    }

    public override int GetHashCode()
    {
        // The hash combines both fields, which keeps it consistent with Equals.
        return (EventName, Version).GetHashCode();
    }
}
