/*
 * Contract for building, exposing and clearing MQTT client options from opt-in data, plus a
 * credentials user-name check.
 */
using MQTTnet;
using BrareVan.LorbeRel.Security.Contracts.Messages;

namespace BrareVan.LorbeRel.Security.Mqtt;
internal interface IMqttClientOptionsProvider
{
	MqttClientOptions MqttClientOptions { get; }

	void BuildMqttClientOptions(OptIn optInData, string appUserId);

	void ClearOptions();

	bool CredentialsUserNameIsValid(OptIn optInData);
}
