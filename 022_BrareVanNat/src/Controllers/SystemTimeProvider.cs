using System;
using BrareVan.Nat.Interfaces;
namespace BrareVan.Nat.Controllers;

/// <summary>
/// Implementation of time provider based on System.DateTime Now property.
/// </summary>
public class SystemTimeProvider : ITimeProvider
{
    /// <summary>
    /// Local time, so values can jump when the clock or time zone changes.
    /// </summary>
    public DateTime Now => DateTime.Now;
}
