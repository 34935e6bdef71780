namespace LorbeRel.Infrastructure.EventSourcing.Validation;

/// <summary>The event types that components declare as valid to raise.</summary>
public interface IEventValidator
{
    void AddValidType<T>();
}
