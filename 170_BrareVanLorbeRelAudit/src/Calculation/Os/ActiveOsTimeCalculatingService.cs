using System.Linq;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Audit.Common;
using BrareVan.LorbeRel.Audit.Configuration;
using BrareVan.LorbeRel.Audit.Models;
using BrareVan.LorbeRel.Audit.Repository;
using LorbeRel.Core.Interfaces.DateTimeProvider;

namespace BrareVan.LorbeRel.Audit.Calculation.Os;

/// <summary>
/// Sums the system's active time per day over the system audit period and keeps one Os
/// calculation per day; days before today are stored as final and not changed again.
/// </summary>
public class ActiveOsTimeCalculatingService(IAuditEventsRepository auditEventsRepository,
    IAuditCalculationsRepository auditCalculationsRepository,
    IAuditConfiguration auditConfiguration,
    IDateTimeProvider dateTimeProvider,
    ISessionIdentityProvider sessionIdentityProvider) : IActiveOsTimeCalculatingService
{
    public async Task CalculateForWeekActivities()
    {
        await auditEventsRepository.WaitForDataLoaded();
        var since = dateTimeProvider.Now.Date - auditConfiguration.GetSystemAuditPeriod();
        var activeTimeSpan = new ActiveTimeSpan(AuditTarget.Os, dateTimeProvider, sessionIdentityProvider);
        var osEvents = auditEventsRepository.GetSince(since).Where(e => e.AuditTarget == AuditTarget.Os)
            .OrderBy(e => e.TimeStamp).ToArray();
        if (osEvents.Length == 0)
        {
            return;
        }

        foreach (var osEvent in osEvents)
        {
            activeTimeSpan.CalculateActivity(osEvent);
        }

        activeTimeSpan.Finish();

        var calculations = auditCalculationsRepository.GetSince(since).Where(c => c.Target == AuditTarget.Os).ToList();
        foreach (var (day, activeTime) in activeTimeSpan.ActiveTimeSpans)
        {
            var isFinal = day < dateTimeProvider.Now.Date;
            var calculation = calculations.FirstOrDefault(c => c.Created.Date == day);
            if (calculation is null)
            {
                auditCalculationsRepository.Create(new AuditCalculation(day, dateTimeProvider.UtcNow, activeTime, AuditTarget.Os) { IsFinal = isFinal });
            }
            else if (!calculation.IsFinal)
            {
                calculation.SessionDuration = activeTime;
                calculation.Updated = dateTimeProvider.UtcNow;
                calculation.IsFinal = isFinal;
                auditCalculationsRepository.Update(calculation);
            }
        }
    }
}
