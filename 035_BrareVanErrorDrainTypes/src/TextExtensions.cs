using System;

namespace BrareVan.ErrorDrain.Types;

public static class TextExtensions
{
    /// <summary>
    /// Consumes up until the <paramref name="delimiter"/>, or all of the text if none found, and returns the remaining text not consumed.
    /// The chunk found is returned via <paramref name="chunk"/> argument.
    /// </summary>
    /// <param name="text">Input text</param>
    /// <param name="delimiter">Delimiter character</param>
    /// <param name="chunk">Chunk of text found until the <paramref name="delimiter"/></param>
    /// <returns>The remainder of the original <paramref name="text"/> after the <paramref name="delimiter"/></returns>
    public static ReadOnlySpan<char> TakeUntil(this in ReadOnlySpan<char> text, char delimiter, out ReadOnlySpan<char> chunk)
    {
        // Only the first delimiter splits, so later delimiters stay in the returned remainder.
        var pos = text.IndexOf(delimiter);
        if (pos < 0)
        {
            chunk = text[..];
            // With no delimiter the remainder is empty, which callers read as "no more fields".
            return [];
        }

        chunk = text[..pos];
        return text[(pos + 1)..];
    }
}
