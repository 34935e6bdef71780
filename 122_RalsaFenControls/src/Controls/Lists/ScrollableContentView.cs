/*
 * A sealed StickyContentView subclass that adds no members of its own.
 */
namespace RalsaFen.Controls.Controls.Lists;

public sealed class ScrollableContentView : StickyContentView;
