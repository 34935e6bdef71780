/*
 * Contract for running the connection-time calculation once, or starting and stopping it
 * periodically.
 */
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Audit.Calculation.Connection;

public interface IConnectionTimeCalculatingService
{
    Task CalculateAsync();
    void StartPeriodicalCalculation();
    void StopPeriodicalCalculation();
}
