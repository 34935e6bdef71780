/*
 * An attribute for fields that holds a height and a width; the constructor takes height first,
 * then width.
 */
namespace RalsaFen.Controls.Controls.Icons
{
    using System;

    [AttributeUsage(AttributeTargets.Field)]
    internal class SizeAttribute : Attribute
    {
        public double Height { get; }

        public double Width { get; }

        public SizeAttribute(double height, double width)
        {
            this.Height = height;
            this.Width = width;
        }
    }
}
