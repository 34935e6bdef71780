/*
 * Single asynchronous operation that shows a popup and returns a Task.
 */
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.FeatureDisclaimer;
public interface IFeatureDisclaimerService
{
    Task ShowPopup();
}
