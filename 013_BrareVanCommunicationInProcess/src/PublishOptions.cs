/*
 * Options for a publish call, holding an optional topic. The shared Default instance has no topic.
 */
namespace BrareVan.Communication.InProcess;

public sealed class PublishOptions
{
    public static readonly PublishOptions Default = new();

    public PublishOptions(string? topic)
    {
        Topic = topic;
    }

    public PublishOptions()
        : this(null)
    {
    }

    public string? Topic { get; init; }
}
