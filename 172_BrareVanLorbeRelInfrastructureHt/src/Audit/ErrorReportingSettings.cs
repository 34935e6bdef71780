/*
 * Decides whether a failed request's state should be reported. Ignore and Report rules each create
 * an ErrorMatch, in any-match or all-match mode, let the callback fill it, and append it. Every
 * method returns the same instance for chaining. ShouldReport checks ignore rules first, then
 * report rules, and finally falls back to a flag.
 */
using System;
using System.Collections.Generic;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Request.State;

namespace BrareVan.LorbeRel.Infrastructure.Http.Audit;

public sealed record ErrorReportingSettings
{
    internal ErrorReportingSettings()
    {

    }

    private readonly List<ErrorMatch> _ignore = [];
    private readonly List<ErrorMatch> _report = [];

    /// <summary>
    /// Fallback answer for states that no rule matched; it starts true.
    /// </summary>
    private bool _reportUnmatchedErrors = true;

    public ErrorReportingSettings Ignore(Action<ErrorMatch> action)
    {
        var settings = new ErrorMatch(mustMatchAll: false);
        action(settings);
        _ignore.Add(settings);
        return this;
    }

    public ErrorReportingSettings IgnoreWhenAllMatch(Action<ErrorMatch> action)
    {
        var settings = new ErrorMatch(mustMatchAll: true);
        action(settings);
        _ignore.Add(settings);
        return this;
    }

    public ErrorReportingSettings Report(Action<ErrorMatch> action)
    {
        var settings = new ErrorMatch(mustMatchAll: false);
        action(settings);
        _report.Add(settings);
        return this;
    }

    public ErrorReportingSettings ReportWhenAllMatch(Action<ErrorMatch> action)
    {
        var settings = new ErrorMatch(mustMatchAll: true);
        action(settings);
        _report.Add(settings);
        return this;
    }

    public ErrorReportingSettings IgnoreEverythingElse()
    {
        _reportUnmatchedErrors = false;
        return this;
    }

    public ErrorReportingSettings ReportEverythingElse()
    {
        _reportUnmatchedErrors = true;
        return this;
    }

    /// <summary>
    /// Ignore wins over report, so a state matched by both is not reported. With no rules at all,
    /// the result is just the fallback flag: true unless IgnoreEverythingElse or Disabled cleared
    /// it.
    /// </summary>
    internal bool ShouldReport(HttpRequestState state)
    {
        foreach (var ignoreMatch in _ignore)
        {
            if (ignoreMatch.IsMatch(state))
            {
                return false;
            }
        }

        foreach (var reportMatch in _report)
        {
            if (reportMatch.IsMatch(state))
            {
                return true;
            }
        }

        return _reportUnmatchedErrors;
    }

    internal static ErrorReportingSettings Enabled => new();
    /// <summary>
    /// Clears the fallback flag through an initializer on the private field, so only explicit
    /// Report rules can cause a report.
    /// </summary>
    internal static ErrorReportingSettings Disabled => new() { _reportUnmatchedErrors = false };
}
