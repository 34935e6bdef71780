/*
 * Treats two activities as the same event when Code, Message and ErrorCode match, ignoring domain,
 * endpoint and all other fields, so the throttle counts them under one key; GetHashCode combines
 * the same three fields to stay consistent with Equals.
 */
using System;
using System.Collections.Generic;

namespace BrareVan.LorbeRel.Security.Certificates.Core.Analytics.Throttling;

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

        return x.Code == y.Code && x.Message == y.Message && x.ErrorCode == y.ErrorCode;
    }

    public int GetHashCode(PdpActivity obj)
    {
        return HashCode.Combine(obj.Code, obj.Message, obj.ErrorCode);
    }
}
