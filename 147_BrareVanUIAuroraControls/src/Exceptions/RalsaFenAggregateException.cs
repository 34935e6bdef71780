/*
 * Groups several inner exceptions under one message as a distinct AggregateException type.
 */
using System;

namespace BrareVan.UI.Aurora.Controls.Exceptions;

public sealed class RalsaFenAggregateException : AggregateException
{
    public RalsaFenAggregateException(string message, params Exception[] innerExceptions) : base(message, innerExceptions)
    {
    }
}
