using System.Threading.Tasks;

namespace LorbeRel.Application.UIServices.Navigation;

/// <summary>
/// A screen that takes navigation arguments when it is activated.
/// </summary>
public interface IActivateWith<in T>
{
    Task OnActivateWith(T args);
}
