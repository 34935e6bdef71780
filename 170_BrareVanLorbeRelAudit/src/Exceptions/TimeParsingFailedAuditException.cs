/*
 * Signals a failure to parse a time value in the audit module. Both constructors forward the
 * message and optional additional content to AuditException, and one also passes the causing
 * exception.
 */
using System;
using System.Collections.Generic;
using BrareVan.LorbeRel.Audit.Common;

namespace BrareVan.LorbeRel.Audit.Exceptions;

public class TimeParsingFailedAuditException : AuditException
{
    public TimeParsingFailedAuditException(string message, Exception exception, Dictionary<string, object>? additionalContent = null)
        : base(message, exception, additionalContent)
    {
    }

    public TimeParsingFailedAuditException(string message, Dictionary<string, object>? additionalContent = null)
        : base(message, additionalContent)
    {
    }
}
