/*
 * Carries one key/value change with its time, process id and checksum.
 */
using System;

namespace BrareVan.LorbeRel.Infrastructure.States.Entities;

internal record struct StateChanged(string Key, string Value, DateTime TimeStamp, int Pid, int Checksum);
