using System;
using System.Collections.Generic;

namespace BrareVan.LorbeRel.ThreatProtection.Runner.AutoFac.Wrappers.Types;

/// <summary>
/// Cache the query type and the return type.
/// </summary>
public readonly record struct MessageTypePair
{
    public Type MessageType { get; }

    public Type ReturnType { get; } = typeof(void);

    /// <summary>
    /// The first type argument is the message and the optional second is the result. Event handlers
    /// supply one, so ReturnType stays void. An empty list throws.
    /// </summary>
    public MessageTypePair(IReadOnlyList<Type> types)
    {
        MessageType = types[0];
        if (types.Count > 1)
        {
            ReturnType = types[1];
        }
    }
}
