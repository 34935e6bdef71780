using LorbeRel.Core.Interfaces.DateTimeProvider;

namespace LorbeRel.Core.Common;

/// <summary>The system clock.</summary>
public class RealDateTimeProvider : IDateTimeProvider
{
    public DateTime Now => DateTime.Now;

    public DateTime UtcNow => DateTime.UtcNow;

    public DateTime Today => DateTime.Today;
}
