using System.Linq.Expressions;
using Microsoft.Extensions.Options;
using BrareVan.Infrastructure.Settings.Utils;

namespace BrareVan.Infrastructure.Settings.Options;

/// <summary>
/// Options that can be read like <see cref="IOptionsMonitor{TOptions}"/> and written back member by member.
/// </summary>
public interface IWriteableOptions<TOptions> : IOptionsMonitor<TOptions>
    where TOptions : class
{
    void Set<TValue>(Expression<Func<TOptions, TValue>> member, TValue value);
}

/// <summary>
/// Shared writer for all writeable options.
/// </summary>
public interface IOptionsWriter
{
    void Write<TValue>(IWriteableConfigurationProvider provider, string key, TValue value);
}

internal sealed class OptionsWriter : IOptionsWriter
{
    private readonly object _lock = new();

    public void Write<TValue>(IWriteableConfigurationProvider provider, string key, TValue value)
    {
        lock (_lock)
        {
            provider.Set(key, value);
        }
    }
}

internal sealed class WriteableOptions<TOptions> : IWriteableOptions<TOptions>
    where TOptions : class
{
    private readonly IOptionsWriter _writer;
    private readonly IOptionsMonitor<TOptions> _monitor;
    private readonly IWriteableConfigurationProvider _provider;
    private readonly string _section;

    public WriteableOptions(IOptionsWriter writer, IOptionsMonitor<TOptions> monitor, IWriteableConfigurationProvider provider, string section)
    {
        _writer = writer;
        _monitor = monitor;
        _provider = provider;
        _section = section;
    }

    public TOptions CurrentValue => _monitor.CurrentValue;

    public TOptions Get(string? name) => _monitor.Get(name);

    public IDisposable? OnChange(Action<TOptions, string?> listener) => _monitor.OnChange(listener);

    /// <summary>
    /// The member path (x => x.A.B) becomes the key "section:A:B".
    /// </summary>
    public void Set<TValue>(Expression<Func<TOptions, TValue>> member, TValue value)
    {
        var names = new List<string>();
        for (var body = member.Body; body is MemberExpression expression; body = expression.Expression!)
        {
            names.Insert(0, expression.Member.Name);
        }

        var key = names.Aggregate(_section, SettingsKeyBuilder.CombineKeys);
        _writer.Write(_provider, key, value);
    }
}
