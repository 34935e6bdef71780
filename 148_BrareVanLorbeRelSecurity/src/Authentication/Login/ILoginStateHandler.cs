/*
 * Exposes the current login status and inherits INotifyPropertyChanged for change notifications.
 */
using System.ComponentModel;
using BrareVan.LorbeRel.Security.Authentication.Login.ViewModels;

namespace BrareVan.LorbeRel.Security.Authentication.Login;

public interface ILoginStateHandler : INotifyPropertyChanged
{
    LoginStatus LoginStatus { get; }
}
