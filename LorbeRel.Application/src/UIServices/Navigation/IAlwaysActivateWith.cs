namespace LorbeRel.Application.UIServices.Navigation;

/// <summary>
/// A screen that takes navigation arguments even when it is already active.
/// </summary>
public interface IAlwaysActivateWith<in T> : IActivateWith<T>;
