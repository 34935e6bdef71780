/*
 * One context source, whose Set writes its fields into the given IBridaLiaContext asynchronously.
 */
using System.Threading.Tasks;

namespace BrareVan.FendaTo.BridaLia.Interfaces;

public interface IAnalyticsContext
{
    public Task Set(IBridaLiaContext context);
}
