namespace LorbeRel.Core.Interfaces.DateTimeProvider;

public interface IDateTimeProvider
{
    DateTime Now { get; }

    DateTime UtcNow { get; }

    DateTime Today { get; }
}
