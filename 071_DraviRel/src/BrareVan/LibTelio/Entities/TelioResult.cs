namespace BrareVan.LibTelio.Entities;

/// <summary>
/// Telio result record description.
/// </summary>
/// <param name="ErrorType">Error type that accurs in telio module (from pinvoke).</param>
/// <param name="Message">Error message that accurs in telio module (from pinvoke).</param>
public record TelioResult(TelioError ErrorType, string Message = "");
