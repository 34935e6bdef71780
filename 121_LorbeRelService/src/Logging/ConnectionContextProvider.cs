using System.Collections.Concurrent;
using System.Collections.Generic;
using LorbeRel.Core.Interfaces.ErrorHandling;

namespace LorbeRel.Service.Logging;

public class ConnectionContextProvider : IConnectionContextProvider
{
    private readonly ConcurrentDictionary<string, object> _context = new();

    public void Set(string key, object value) => _context[key] = value;

    public IReadOnlyDictionary<string, object> GetContext() => new Dictionary<string, object>(_context);
}
