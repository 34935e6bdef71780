/*
 * Checks whether the current navigation segment may proceed: it resolves navigation validators
 * from a fresh service scope, first the unkeyed ones that apply to every segment, then the ones
 * keyed by the segment's name, and asks each in turn. The first failing validator stops navigation
 * with a NavigationException in the Validation stage; if all pass, the step completes
 * synchronously.
 */
using System.Threading.Tasks;
using System.Threading;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.LorbeRel.Shell.Navigation.State;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Validation;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Error;
using System.Collections.Generic;
using BrareVan.LorbeRel.Shell.Abstractions.Extensions;
using System;

namespace BrareVan.LorbeRel.Shell.Navigation.Validation;

internal partial class Validator : INavigationPipelineProcessor
{
    private readonly IAppServiceProvider _serviceProvider;
    private readonly ILogger<Validator> _logger;

    public Validator(
        IAppServiceProvider serviceProvider,
        ILogger<Validator> logger)
    {
        _serviceProvider = serviceProvider;
        _logger = logger;
    }

    public Task Process(NavigationState state, CancellationToken ct)
    {
        // Disposed when Process returns, after enumeration, so every validator is resolved and
        // used within one live scope.
        using var validatorIterator = new ValidatorIterator(_serviceProvider);

        var validationRequest = new ValidationRequest(state.Uri, state.Current.Segment);

        // Validators are resolved lazily by the iterator, so after a failure the remaining ones
        // are never resolved. For segment 'home' with two unkeyed validators and one keyed 'home',
        // they run in that order: unkeyed first, then keyed.
        foreach (var validator in validatorIterator.Get(state.Current.Name))
        {
            var result = validator.CanNavigate(validationRequest);

            if (!result.Passed)
            {
                LogValidatorStoppedNavigation(validator.GetType().Name, state.Current.Name);
                throw new NavigationException($"Validation failed, reason: {result.Reason}",
                    state.Uri,
                    state.Current.Name,
                    NavigationStage.Validation);
            }
        }

        LogValidationPassed(state.Current.Name);

        return Task.CompletedTask;
    }

    [LoggerMessage(
        Level = LogLevel.Warning,
        Message = "Validator '{validator}' stopped navigation for segment '{segment}'")]
    private partial void LogValidatorStoppedNavigation(string validator, string segment);

    [LoggerMessage(
        Level = LogLevel.Debug,
        Message = "Validation passed for segment '{segment}'")]
    private partial void LogValidationPassed(string segment);
}

/// <summary>
/// Owns the service scope for one validation run and disposes it with itself.
/// </summary>
internal sealed class ValidatorIterator : IDisposable
{
    private readonly ICombinedServiceScope _serviceScope;

    public ValidatorIterator(IAppServiceProvider serviceProvider)
    {
        _serviceScope = serviceProvider.CreateScope();
    }

    public IEnumerable<INavigationValidator> Get(string segmentName)
    {
        foreach (var validator in _serviceScope.GetServices<INavigationValidator>())
        {
            yield return validator;
        }

        foreach (var validator in _serviceScope.GetKeyedServices<INavigationValidator>(segmentName))
        {
            yield return validator;
        }
    }

    public void Dispose()
    {
        _serviceScope.Dispose();
    }
}
