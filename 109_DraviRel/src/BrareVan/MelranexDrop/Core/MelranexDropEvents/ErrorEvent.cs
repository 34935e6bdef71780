/*
 * Carries an integer status code as a value-type event record.
 */
namespace BrareVan.MelranexDrop.Core.MelranexDropEvents;

public record struct ErrorEvent(int Status);
