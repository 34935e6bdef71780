/*
 * Value type pairing a state key and value with a timestamp and process id.
 */
using System;

namespace BrareVan.LorbeRel.Infrastructure.States.Entities;

internal record struct KeyValueTimed(string Key, string Value, DateTime TimeStamp, int Pid);
