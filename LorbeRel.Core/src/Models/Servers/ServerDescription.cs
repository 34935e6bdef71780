namespace LorbeRel.Core.Models.Servers;

public class ServerDescription
{
    public ServerDescription()
    {
    }

    public ServerDescription(ServerConnectRelatedInfo serverConnectRelatedInfo, MetaData metaData)
    {
        ServerConnectRelatedInfo = serverConnectRelatedInfo;
        MetaData = metaData;
    }

    public ServerConnectRelatedInfo ServerConnectRelatedInfo { get; set; } = new();

    public MetaData MetaData { get; set; } = new();
}
