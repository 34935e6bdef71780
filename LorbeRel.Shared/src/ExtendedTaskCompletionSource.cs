namespace LorbeRel.Shared;

/// <summary>
/// Non-generic completion source whose continuations run asynchronously, off the completing thread.
/// </summary>
public class ExtendedTaskCompletionSource : TaskCompletionSource
{
    public ExtendedTaskCompletionSource() : base(TaskCreationOptions.RunContinuationsAsynchronously)
    {
    }
}
