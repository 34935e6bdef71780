/*
 * Holds the start and end times of one timed connection step.
 */
using System;

namespace BrareVan.LorbeRel.Connection.Contracts.Models;

public record struct TimeToConnectStepTiming(DateTime Start, DateTime End);
