namespace RalsaFen.Controls.Controls.Checkbox
{
    using System.Windows;
    using System.Windows.Input;

    /// <summary>
    /// Represents a checkbox control that can be checked or unchecked.
    /// </summary>
    public sealed class CheckBox : System.Windows.Controls.CheckBox
    {
        static CheckBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RalsaFen.Controls.Controls.Checkbox.CheckBox), new FrameworkPropertyMetadata(typeof(RalsaFen.Controls.Controls.Checkbox.CheckBox)));
        }

        public CheckBox()
        {
            // Restricts the box to checked and unchecked, so clicks never produce a null state.
            this.IsThreeState = false;
        }

        /// <summary>
        /// Space toggles once per key press, at key-down; auto-repeat is ignored. The base handler is
        /// not called, so other keys get no base key handling here.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Space && !e.IsRepeat)
            {
                this.OnClick();
            }
        }
    }
}
