// Stands in for Caliburn.Micro.Platform's AssemblySource: the assemblies searched for views.
using System.Reflection;

namespace Caliburn.Micro;

public static class AssemblySource
{
    public static readonly IObservableCollection<Assembly> Instance = new BindableCollection<Assembly>();
}
