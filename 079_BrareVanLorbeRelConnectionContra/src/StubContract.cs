/*
 * Holds a random non-negative integer, chosen once per instance unless an initializer sets it.
 */
using System;

namespace BrareVan.LorbeRel.Connection.Contracts;

public class StubContract
{
    public int RandomNumber { get; init; } = Random.Shared.Next();
}
