using System;

namespace BrareVan.LorbeRel.Mqtt.Implementation.Diagnostics;

internal interface IErrorReporter
{
    /// <summary>
    /// Reports one error; the implementation applies the options' threshold and enable flag.
    /// </summary>
    void Report(Exception exception, string message, params object[] parameters);

    /// <summary>
    /// Reports a per-attempt failure, emitting every first-3-minutes attempt and only
    /// 5-minute milestones later; suppressing in between. Messages/parameters are still
    /// logged on every attempt.
    /// </summary>
    void ReportAttempt(int attemptNumber, Exception exception, string message, params object[] parameters);
}
