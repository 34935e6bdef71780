using System.Text;
using System.Text.RegularExpressions;
using AngleSharp.Dom;

namespace BrareVan.BrazeWrapper.Sdk.Internal.ModalParsing;

/// <summary>
/// Implements the <a href="https://w3c.github.io/htmlwg/rendering/text.html#whitespace-rules">
/// HTML white space processing model</a> as a pre-conversion step for
/// <see cref="CheckedElementToMarkdownConverter"/>. The browser applies these rules while
/// computing layout boxes; ReverseMarkdown only sees the source, so without normalisation
/// source indentation survives into multi-line paragraphs.
/// </summary>
internal static partial class ElementWhiteSpaceNormalizer
{
    private const string LineBreakTag = "br";
    private const string PreformattedTag = "pre";
    private const string DivConverterTags = "div, header, main, footer, section, article, nav, figure, figcaption";
    private const string CollapsibleCharacters = " \t\n\r\u000C";
    private const string Space = " ";
    private const string LineBreak = "\n";

    private static readonly HashSet<string> _blockTags = new(StringComparer.Ordinal)
    {
        "article", "aside", "blockquote", "caption", "dd", "div", "dl", "dt",
        "figcaption", "figure", "footer", "h1", "h2", "h3", "h4", "h5", "h6",
        "header", "hr", "li", "main", "nav", "ol", "p", "section", "table",
        "tbody", "td", "tfoot", "th", "thead", "tr", "ul",
    };

    private static readonly HashSet<string> _atomicInlineTags = new(StringComparer.Ordinal)
    {
        "img", "textarea", "input", "button", "select", "svg", "video", "audio",
        "iframe", "object", "embed", "canvas", "listing", "xmp", "plaintext",
    };

    private static readonly HashSet<string> _skippedTags = new(StringComparer.Ordinal) { "script", "style", "template" };

    private static readonly HashSet<string> _emphasisAndLinkTags = new(StringComparer.Ordinal) { "a", "b", "strong", "i", "em" };

    // A container whose only child is one of these tags gets that child fenced with line breaks.
    private static readonly HashSet<string> _divShortcutChildTags = new(StringComparer.Ordinal) { "p", "pre", "ol", "table" };

    [GeneratedRegex("[ \t\n\r\u000C]+")]
    private static partial Regex CollapsibleWhiteSpace();

    /// <summary>
    /// Clones <paramref name="element"/> and rewrites its descendant text nodes so
    /// <see cref="CheckedElementToMarkdownConverter.Convert"/> produces Markdown that matches the
    /// browser's rendered output. The input element is never mutated.
    /// </summary>
    /// <param name="element">Parsed modal element; not modified.</param>
    /// <returns>A clone with collapsed text; block-level children that stand
    /// alone in a container are fenced with "\n" pads.</returns>
    public static IElement CloneWithRenderedWhiteSpace(this IElement element)
    {
        var clone = (IElement)element.Clone(deep: true);
        new Collapser().VisitChildren(clone);
        PadSoleBlockChildren(clone);
        return clone;
    }

    /// <summary>Applies <c>SPACE_LIKE_CHARACTERS+ → SPACE</c> with the module-fixed collapsible set.</summary>
    /// <param name="text">Source text.</param>
    /// <returns>Text with collapsible runs replaced by a single space.</returns>
    public static string CollapseWhiteSpace(string text) =>
        CollapsibleWhiteSpace().Replace(text, Space);

    private static bool IsCollapsible(char c) =>
        CollapsibleCharacters.Contains(c);

    private static bool IsInsideEmphasisOrLink(IElement element)
    {
        return element.Ancestors<IElement>().Any(ancestor => _emphasisAndLinkTags.Contains(ancestor.LocalName));
    }

    private static void PadSoleBlockChildren(IElement root)
    {
        foreach (var element in root.QuerySelectorAll(DivConverterTags))
        {
            // Empty text nodes are ignored so a container with only the block child and
            // zero-length text still counts as having one child.
            var children = element.ChildNodes.Where(node => node is not IText text || text.Data.Length != 0).ToArray();
            if (children.Length == 1 && children[0] is IElement child && _divShortcutChildTags.Contains(child.LocalName))
            {
                // The line breaks fence the sole child so the converter sees it on its own lines.
                element.InsertBefore(element.Owner!.CreateTextNode(LineBreak), child);
                element.AppendChild(element.Owner!.CreateTextNode(LineBreak));
            }
        }
    }

    private sealed class Collapser
    {
        /// <summary>
        /// Starting at line start drops leading whitespace at the top of the cloned element.
        /// </summary>
        private bool _atLineStart = true;
        private bool _hasPendingSpace;
        private IElement? _outermostInlineWithoutContent;

        /// <summary>Recurses into <paramref name="parent"/>'s children.</summary>
        /// <param name="parent">Container whose child text nodes to walk in document order.</param>
        public void VisitChildren(INode parent)
        {
            // The child list is copied because space text nodes may be inserted into the parent
            // while iterating.
            foreach (var child in parent.ChildNodes.ToArray())
            {
                switch (child)
                {
                    case IText text:
                        CollapseText(text);
                        break;
                    case IElement element:
                        VisitElement(element);
                        break;
                }
            }
        }

        private void VisitElement(IElement element)
        {
            var tag = element.LocalName;
            if (_skippedTags.Contains(tag))
            {
                return;
            }

            // Inside a, b, strong, i or em, breaks and blocks are reduced to spaces so the
            // emphasis or link stays on one Markdown line.
            if ((tag == LineBreakTag || tag == PreformattedTag || _blockTags.Contains(tag)) &&
                IsInsideEmphasisOrLink(element))
            {
                MarkSpace();
                if (tag == PreformattedTag)
                {
                    VisitAtomic(element);
                }
                else if (_blockTags.Contains(tag))
                {
                    VisitInline(element);
                }

                MarkSpace();
                return;
            }

            if (tag == LineBreakTag || tag == PreformattedTag)
            {
                StartLine();
            }
            else if (_blockTags.Contains(tag))
            {
                StartLine();
                VisitChildren(element);
                StartLine();
            }
            else if (_atomicInlineTags.Contains(tag))
            {
                VisitAtomic(element);
            }
            else
            {
                VisitInline(element);
            }
        }

        private void VisitAtomic(IElement element)
        {
            if (FlushPendingSpace())
            {
                InsertSpaceBefore(element);
            }
        }

        private void VisitInline(IElement element)
        {
            // Only the outermost inline opened before any content is recorded, so a pending space
            // goes outside the markup rather than inside it.
            _outermostInlineWithoutContent ??= element;
            VisitChildren(element);
            if (ReferenceEquals(_outermostInlineWithoutContent, element))
            {
                _outermostInlineWithoutContent = null;
            }
        }

        private void CollapseText(IText text)
        {
            var builder = new StringBuilder(text.Data.Length);
            foreach (var c in text.Data)
            {
                if (IsCollapsible(c))
                {
                    MarkSpace();
                }
                else
                {
                    if (FlushPendingSpace())
                    {
                        builder.Append(' ');
                    }

                    builder.Append(c);
                }
            }

            text.Data = builder.ToString();
        }

        /// <summary>
        /// Whitespace right after a line start is never carried over as a space.
        /// </summary>
        private void MarkSpace()
        {
            // A run of whitespace immediately after a line start vanishes entirely.
            _hasPendingSpace |= !_atLineStart;
        }

        private bool FlushPendingSpace()
        {
            // A pending space held by an open inline is placed before that inline instead of being
            // returned, so the caller must not append it again.
            var separated = _hasPendingSpace && _outermostInlineWithoutContent is null;
            if (_hasPendingSpace && _outermostInlineWithoutContent is not null)
            {
                InsertSpaceBefore(_outermostInlineWithoutContent);
            }

            _atLineStart = false;
            _hasPendingSpace = false;
            _outermostInlineWithoutContent = null;
            return separated;
        }

        private void StartLine()
        {
            _atLineStart = true;
            _hasPendingSpace = false;
            _outermostInlineWithoutContent = null;
        }

        private static void InsertSpaceBefore(INode target)
        {
            if (target.PreviousSibling is IText previous)
            {
                previous.Data += Space;
            }
            else
            {
                // An element with no preceding text node gets a new space text node inserted
                // before it.
                target.Parent!.InsertBefore(target.Owner!.CreateTextNode(Space), target);
            }
        }
    }
}
