namespace BrareVan.Communication.Ipc.Discovery.PubSub;

/// <summary>A query type that a host answers, and the topic it answers it on.</summary>
public class QueryAndTopic
{
    public string Query { get; set; } = string.Empty;

    public string Topic { get; set; } = string.Empty;
}
