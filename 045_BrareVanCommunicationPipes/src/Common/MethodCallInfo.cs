/*
 * Holds a stack frame's method signature, file and line, printed as semicolon-joined text.
 */
namespace BrareVan.Communication.Pipes.Common;

public record struct MethodCallInfo(
    string MethodSignature,
    string? FileName,
    int LineNumber)
{
    public override readonly string ToString()
    {
        return MethodSignature + ";" + (FileName ?? "") + ";" + LineNumber.ToString();
    }
}
