using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Mqtt.Contracts;

/// <summary>
/// Provides tags to subscribe when MQTT client subscribes to topics.
/// </summary>
/// <remarks>
/// Normally, you would subscribe to a topic that has the following format
/// "nc/a/<tag>/>topic>", where the following placeholder values are:
/// <list type="bullet">
///  <item><description>"nc" - is a namespace, which represent that 'nc/a' is an action topic</description></item>
///  <item><description>"a" - a contraction of 'action' - indicates the topic is for actions to be taken by a device</description></item>
///  <item><description>"tag" - placeholder for a specific tag for a specific device that refers to it</description></item>
///  <item><description>"topicName" - a placeholder for a specific topic name</description></item>
/// </list>
/// </remarks>
public interface IMqttSubscriptionTagProvider
{
    /// <summary>
    /// Get a list of default tags to subscribe
    /// </summary>
    /// <returns>A list of default tags to subscribe</returns>
    Task<string[]> GetTagsToSubscribe();
}
