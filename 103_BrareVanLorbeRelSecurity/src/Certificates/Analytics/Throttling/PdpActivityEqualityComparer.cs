/*
 * Treats two activities as the same event when their code, message and error code match, and
 * ignores domain, endpoint, version and occurrence count, so throttling groups them together. The
 * hash is built from the same three fields.
 */
using System;
using System.Collections.Generic;

namespace BrareVan.LorbeRel.Security.Certificates.Analytics.Throttling;

internal class PdpActivityEqualityComparer : IEqualityComparer<PdpActivity>
{
    public bool Equals(PdpActivity x, PdpActivity y)
    {
        if (ReferenceEquals(x, y))
        {
            return true;
        }

        if (x is null || y is null || x.GetType() != y.GetType())
        {
            return false;
        }

        return x.Code == y.Code
            && x.Message == y.Message
            && x.ErrorCode == y.ErrorCode;
    }

    public int GetHashCode(PdpActivity obj) => HashCode.Combine(obj.Code, obj.Message, obj.ErrorCode);
}
