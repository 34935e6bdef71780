/*
 * Exception that carries only a message, with no inner exception or extra data.
 */
namespace BrareVan.Nat.Entities;

public class CommandRunnerException(string message) : Exception(message);
