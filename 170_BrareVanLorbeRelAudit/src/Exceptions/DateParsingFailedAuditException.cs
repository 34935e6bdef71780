/*
 * Signals a failure to parse a date in the audit module. Both constructors pass the message and
 * optional additional content to AuditException, and one also passes an inner exception.
 */
using System;
using System.Collections.Generic;
using BrareVan.LorbeRel.Audit.Common;

namespace BrareVan.LorbeRel.Audit.Exceptions;

public class DateParsingFailedAuditException : AuditException
{
    public DateParsingFailedAuditException(string message, Exception exception, Dictionary<string, object>? additionalContent = null)
        : base(message, exception, additionalContent)
    {
    }

    public DateParsingFailedAuditException(string message, Dictionary<string, object>? additionalContent = null)
        : base(message, additionalContent)
    {
    }
}
