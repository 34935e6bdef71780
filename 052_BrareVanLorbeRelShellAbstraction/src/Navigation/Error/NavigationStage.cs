/*
 * Enumerates navigation stages under the navigation error namespace; Undefined comes first as the
 * zero default, followed by the resolve, validation and activation stages.
 */
namespace BrareVan.LorbeRel.Shell.Abstractions.Navigation.Error;

public enum NavigationStage
{
    Undefined,
    WindowActivation,
    ConfigurationResolve,
    InstanceResolve,
    InstanceActivation,
    InstanceDeactivationRegistration,
    InstanceDeactivation,
    Validation,
    BeforeNavigating,
    Activation,
    ResolveInstance,
}
