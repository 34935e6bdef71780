/*
 * Contract for configuring a connection flow through a delegate, then building it.
 */
using System;
using BrareVan.LorbeRel.Connection.Contracts.Flow;

namespace BrareVan.LorbeRel.Connection.Flow;

public interface IConnectionFlowBuilder
{
    IConnectionFlowBuilder ConfigureFlow(Action<IFlowConfigurationBuilder> configureDelegate);

    IConnectionFlow Build();
}
