namespace LorbeRel.Infrastructure.EventSourcing;

public interface IEventSerializer
{
    string Serialize<T>(T @event);

    /// <summary>Wraps the event with its type name, so a reader can restore the event type.</summary>
    string SerializeWithTypeEnvelope<T>(T @event);
}
