/*
 * Contract for an asynchronous target that receives exceptions to report.
 */
using System;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Infrastructure.Http.Audit
{
    public interface IHttpErrorReportingTarget
    {
        Task Report(Exception exception);
    }
}
