/*
 * Records the start and end times of one step of a connection.
 */
using System;

namespace BrareVan.LorbeRel.LegacyConnection.Contracts.Models;

public record struct TimeToConnectStepTiming(DateTime Start, DateTime End);
