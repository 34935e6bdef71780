namespace LorbeRel.Shared;

public static class TimeSpanExtensions
{
    public static int TotalMilisecondsRounded(this TimeSpan value) => (int)Math.Round(value.TotalMilliseconds);

    public static int TotalSecondsRounded(this TimeSpan value) => (int)Math.Round(value.TotalSeconds);
}
