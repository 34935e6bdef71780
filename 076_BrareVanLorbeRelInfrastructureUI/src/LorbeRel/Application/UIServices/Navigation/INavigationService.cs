/*
 * Application-level navigation contract that addresses views by name or by view-model instance.
 */
using System.Threading.Tasks;

namespace LorbeRel.Application.UIServices.Navigation;

public interface INavigationService
{
    Task NavigateTo(string viewName);
    Task NavigateTo<T>(string viewName, T arg);
    Task NavigateTo(object viewModelInstance);
}
