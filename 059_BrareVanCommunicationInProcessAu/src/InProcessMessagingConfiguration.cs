/*
 * Carries init-only settings for the in-process messaging module; Assemblies starts as an empty
 * array rather than null.
 */
using System;
using System.Threading;
using Autofac;

namespace BrareVan.Communication.InProcess.Autofac;

public class InProcessMessagingConfiguration
{
    public Func<SynchronizationContext> SynchronizationContextAccessor { get; init; }

    public bool UseAdditionalLogging { get; init; }

    public System.Reflection.Assembly[] Assemblies { get; init; } = Array.Empty<System.Reflection.Assembly>();
}
