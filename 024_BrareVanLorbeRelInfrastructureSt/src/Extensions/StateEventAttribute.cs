namespace BrareVan.LorbeRel.Infrastructure.States.Extensions;

[AttributeUsage(AttributeTargets.Method)]
public class StateEventAttribute : Attribute
{
    // With array definition mandatory parameter is used to avoid empty attribute
    public StateEventAttribute(string firstEvent, params string[] eventNames) => EventNames = [firstEvent, .. eventNames];

    public string[] EventNames { get; }
}
