/*
 * Classifies an exception into a FeatureInfo by asking each registered namespace lookup in order.
 * It first classifies the namespace the exception came from. Unless that result has Client scope,
 * it scans the stack frames of each exception that Walk visits. It keeps whichever feature has the
 * highest scope.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using BrareVan.ErrorDrain.Types;

namespace BrareVan.ErrorDrain;

public sealed class FeatureLookup : IExceptionFeature
{
    public const string NoNamespace = nameof(NoNamespace);

    private readonly IEnumerable<INamespaceFeature> _lookups;

    public FeatureLookup(IEnumerable<INamespaceFeature> lookups)
    {
        _lookups = lookups;
    }

    public FeatureInfo GetFeature(Exception ex)
    {
        // The origin falls back from the throwing method's declaring namespace to Source, then the
        // exception type's namespace, then NoNamespace.
        var feature = GetFeature(new NamespaceInfo(ex.TargetSite?.DeclaringType?.Namespace ?? ex.Source ?? ex.GetType().Namespace ?? NoNamespace));

        // A Client result is returned at once, without scanning any frames.
        if (feature.Scope == FeatureScope.Client)
        {
            return feature;
        }

        ex.Walk(e =>
        {
            foreach(StackFrame frame in new StackTrace(e, false).GetFrames())
            {
                FeatureInfo frameFeature = GetFeature(new NamespaceInfo(frame.GetMethod()
                    ?.DeclaringType?.Namespace ?? NoNamespace));

                // Because the comparison is strictly greater, the earliest frame wins when scopes
                // tie.
                if (frameFeature.Scope > feature.Scope)
                {
                    feature = frameFeature;
                }
            }
        });

        return feature;
    }

    internal FeatureInfo GetFeature(NamespaceInfo info)
    {
        foreach (var l in _lookups)
        {
            FeatureInfo ftr = l.GetFeature(info);
            // The first lookup returning anything but Ignore wins, so the order of _lookups
            // matters; if none match, the result is FeatureInfo.Empty.
            if (ftr.Scope != FeatureScope.Ignore)
            {
                return ftr;
            }
        }

        return FeatureInfo.Empty;
    }
}
