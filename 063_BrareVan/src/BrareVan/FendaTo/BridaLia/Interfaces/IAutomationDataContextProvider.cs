/*
 * Supplies an AutomationDataContext; the result is nullable, so callers must check it.
 */
using BrareVan.FendaTo.BridaLia.Models;

namespace BrareVan.FendaTo.BridaLia.Interfaces;

public interface IAutomationDataContextProvider
{
    public AutomationDataContext? GetAutomationDataContext();
}
