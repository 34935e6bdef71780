using System.Diagnostics;
using System.Linq;

namespace LorbeRel.Application.SystemHelpers;

internal static class UserInteractionChecker
{
    /// <summary>
    /// False while the named method is on the call stack (the value is being loaded, not set by
    /// the user); true otherwise.
    /// </summary>
    public static bool IsUiClick(string loadingMethodName) =>
        new StackTrace().GetFrames().All(frame => frame.GetMethod()?.Name != loadingMethodName);
}
