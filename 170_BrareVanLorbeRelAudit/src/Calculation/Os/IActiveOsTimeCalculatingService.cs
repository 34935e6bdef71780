/*
 * Contract for an asynchronous calculation of active OS time over week activities.
 */
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Audit.Calculation.Os;

public interface IActiveOsTimeCalculatingService
{
    Task CalculateForWeekActivities();
}
