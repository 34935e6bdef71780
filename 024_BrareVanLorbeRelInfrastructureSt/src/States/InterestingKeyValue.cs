/*
 * Pairs a state key and value with a pid, and prints them as pid|key:value.
 */
namespace BrareVan.LorbeRel.Infrastructure.States.States;
public record struct InterestingKeyValue(string Key, string Value, int Pid)
{
    public override string ToString() => $"{Pid}|{Key}:{Value}";
}
