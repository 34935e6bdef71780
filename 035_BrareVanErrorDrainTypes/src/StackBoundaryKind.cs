/*
 * Boundary kinds Walk reports; MethodCallInfo.From renders AggregateException as the
 * previous-location marker.
 */
namespace BrareVan.ErrorDrain.Types;

public enum StackBoundaryKind
{
    InnerException,
    AggregateException,
}
