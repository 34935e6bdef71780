/*
 * Defines an exception hierarchy for the audit store. AuditException copies an optional dictionary
 * of extra context into the standard Exception.Data bag. AuditRepositoryException and its Read and
 * Write subclasses only pass their arguments upward. Every type has one constructor with an inner
 * exception and one without, so callers can wrap a caught failure or raise a new one, and catch
 * blocks can filter broadly on any audit error or narrowly on reads or writes.
 */
using System;
using System.Collections.Generic;

namespace BrareVan.LorbeRel.Audit.Exceptions
{
    public class AuditException : Exception
    {
        public AuditException(
                string message,
                Exception exception,
                Dictionary<string, object> additionalContent = null) :
            base(message, exception)
        {
            // A null additionalContent becomes an empty dictionary, so the loop runs zero times.
            // Each key/value pair is copied into Data, and the source dictionary's keys are
            // already unique and non-null, so Data.Add sees no duplicates.
            foreach (var (key, value) in additionalContent ?? new())
            {
                Data.Add(key, value);
            }
        }

        public AuditException(
                string message,
                Dictionary<string, object> additionalContent = null) :
            base(message)
        {
            foreach (var (key, value) in additionalContent ?? new())
            {
                Data.Add(key, value);
            }
        }
    }

    public class AuditRepositoryException : AuditException
    {
        public AuditRepositoryException(
                string message,
                Dictionary<string, object> additionalContent = null) :
            base(message, additionalContent)
        {
        }

        public AuditRepositoryException(
                string message,
                Exception exception,
                Dictionary<string, object> additionalContent = null) :
            base(message, exception, additionalContent)
        {
        }
    }

    public class AuditRepositoryReadException : AuditRepositoryException
    {
        public AuditRepositoryReadException(
                string message,
                Dictionary<string, object> additionalContent = null) :
            base(message, additionalContent)
        {
        }

        public AuditRepositoryReadException(
                string message,
                Exception exception,
                Dictionary<string, object> additionalContent = null) :
            base(message, exception, additionalContent)
        {
        }
    }

    public class AuditRepositoryWriteException : AuditRepositoryException
    {
        public AuditRepositoryWriteException(
                string message,
                Dictionary<string, object> additionalContent = null) :
            base(message, additionalContent)
        {
        }

        public AuditRepositoryWriteException(
                string message,
                Exception exception,
                Dictionary<string, object> additionalContent = null) :
            base(message, exception, additionalContent)
        {
        }
    }
}
