/*
 * Wraps an array of audit calculations. ToString joins each element's own string form with commas.
 */
using System.Linq;
using BrareVan.LorbeRel.Audit.Models;

namespace BrareVan.LorbeRel.Audit.Calculation;

public class AuditCalculationsMessage
{
    public AuditCalculationsMessage(AuditCalculation[] calculations)
    {
        Calculations = calculations;
    }

    public AuditCalculation[] Calculations { get; }

    public override string ToString()
    {
        return string.Join(',', Calculations.Select(x => x));
    }
}
