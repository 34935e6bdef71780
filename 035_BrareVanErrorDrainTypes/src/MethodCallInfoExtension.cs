/*
 * Renders frame arrays as text, one frame per line via MethodCallInfo.AppendTo; the short form
 * first drops System.Runtime ExceptionServices and CompilerServices frames.
 */
using System.Linq;
using System.Text;

namespace BrareVan.ErrorDrain.Types;

public static class MethodCallInfoExtension
{
    public static string AsString(this MethodCallInfo[] infos)
        => MethodCallInfo.AppendTo(new StringBuilder(), infos).ToString();

    public static string AsShortString(this MethodCallInfo[] infos)
        => MethodCallInfo.AppendTo(new StringBuilder(), infos.Where(i => !i.IsDotnetServicesNamespace()).ToArray()).ToString();
}
