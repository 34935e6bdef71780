using System.Text.Json;

namespace LorbeRel.Infrastructure.EventSourcing;

public class EventSerializer : IEventSerializer
{
    public string Serialize<T>(T @event) => JsonSerializer.Serialize(@event);

    public string SerializeWithTypeEnvelope<T>(T @event) =>
        JsonSerializer.Serialize(new { Type = @event?.GetType().FullName ?? typeof(T).FullName, Data = (object?)@event });
}
