using System;

namespace BrareVan.LorbeRel.Infrastructure.States.Entities;

/// <summary>
/// Represents a single state value and a timestamp
/// </summary>
/// <param name="Value">Actual state value</param>
/// <param name="TimeStamp">Last update time stamp</param>
/// <param name="Pid">Process ID of the process last updated this state</param>
internal record StateValueTimed(string Value, DateTime TimeStamp, int Pid);
