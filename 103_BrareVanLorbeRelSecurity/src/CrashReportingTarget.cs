using System;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Infrastructure.Http.Audit;
using LorbeRel.Core.Interfaces.ErrorHandling;

namespace BrareVan.LorbeRel.Security
{
    /// <summary>
    /// Crash reporting target for <see cref="BrareVan.LorbeRel.Infrastructure.Http.Audit.HttpErrorReporter"/>
    /// </summary>
    internal class CrashReportingTarget : IHttpErrorReportingTarget
    {
        /// <summary>
        /// A factory rather than an instance, so the crash reporter is resolved on each report
        /// instead of once at construction.
        /// </summary>
        private readonly Func<ICrashReporting> _crashReporting;

        /// <summary>
        /// Initializes a new instance of the <see cref="CrashReportingTarget"/> class.
        /// </summary>
        /// <param name="crashReporting">Function that creates <see cref="ICrashReporting"/> implementation.</param>
        public CrashReportingTarget(Func<ICrashReporting> crashReporting) => _crashReporting = crashReporting;

        /// <inheritdoc/>
        public Task Report(Exception exception)
            => _crashReporting.Invoke().SendException(exception, true, true);
    }
}
