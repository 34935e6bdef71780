using System.Collections.Generic;
using System.Linq;
using LorbeRel.Core.Interfaces.ErrorHandling;

namespace LorbeRel.Service.Logging;

/// <summary>
/// Keeps the last 20 interactions, oldest first.
/// </summary>
public class ServiceRecentInteractionsProvider : IRecentInteractionsProvider
{
    private const int Capacity = 20;
    private readonly Queue<string> _interactions = new();

    public void Add(string interaction)
    {
        lock (_interactions)
        {
            _interactions.Enqueue(interaction);
            if (_interactions.Count > Capacity)
                _interactions.Dequeue();
        }
    }

    public IReadOnlyList<string> GetRecentInteractions()
    {
        lock (_interactions)
            return _interactions.ToList();
    }
}
