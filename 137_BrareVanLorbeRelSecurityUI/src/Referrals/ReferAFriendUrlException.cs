/*
 * Exception used to report a successful referral response that carries a blank URL.
 */
#nullable enable
using System;

namespace BrareVan.LorbeRel.Security.UI.Referrals;

public class ReferAFriendUrlException : Exception
{
    public ReferAFriendUrlException()
        : base()
    { }

    public ReferAFriendUrlException(string message)
        : base(message) { }
}
