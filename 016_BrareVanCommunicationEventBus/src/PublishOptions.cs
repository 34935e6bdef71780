/*
 * Publish settings carrying an optional topic; Default has no topic and Legacy uses the topic
 * "legacy".
 */
namespace BrareVan.Communication.EventBus;

public sealed class PublishOptions()
{
    public static readonly PublishOptions Default = new();

    public static readonly PublishOptions Legacy = new("legacy");

    public PublishOptions(string? topic)
        : this()
    {
        Topic = topic;
    }

    public string? Topic { get; init; } = null;
}
