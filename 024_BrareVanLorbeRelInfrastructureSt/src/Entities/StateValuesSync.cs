/*
 * Bundles an array of timed key/value pairs with a checksum and process id.
 */
namespace BrareVan.LorbeRel.Infrastructure.States.Entities;

internal record struct StateValuesSync(KeyValueTimed[] Values, int Checksum, int Pid);
