/*
 * Signals a failure to parse a date-time value in the audit module. Both constructors forward the
 * message and optional additional content to AuditException, and one also passes the causing
 * exception.
 */
using System;
using System.Collections.Generic;
using BrareVan.LorbeRel.Audit.Common;

namespace BrareVan.LorbeRel.Audit.Exceptions;

public class DateTimeParsingFailedAuditException : AuditException
{
    public DateTimeParsingFailedAuditException(string message, Exception exception, Dictionary<string, object>? additionalContent = null)
        : base(message, exception, additionalContent)
    {
    }

    public DateTimeParsingFailedAuditException(string message, Dictionary<string, object>? additionalContent = null)
        : base(message, additionalContent)
    {
    }
}
