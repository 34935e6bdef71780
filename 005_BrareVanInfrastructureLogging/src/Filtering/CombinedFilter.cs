/*
 * Joins predicates with OR, so an event passes when any one predicate returns true.
 */
using Serilog.Core;
using Serilog.Events;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BrareVan.Infrastructure.Logging.Filtering;

internal class CombinedFilter : ILogEventFilter
{
    private readonly List<Func<LogEvent, bool>> _filterPredicates = new();

    public CombinedFilter With(Func<LogEvent, bool> filterPredicate)
    {
        _filterPredicates.Add(filterPredicate);
        return this;
    }

    public bool IsEnabled(LogEvent logEvent)
    {
        // With no predicates, Any returns false and every event is rejected.
        return _filterPredicates.Any(filterPredicate => filterPredicate(logEvent));
    }
}
