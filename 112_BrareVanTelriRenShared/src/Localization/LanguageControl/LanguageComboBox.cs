/*
 * A combo box whose drop-down is placed by its own code. The popup's right edge lines up with the
 * box's right edge. Its top sits below the box, pushed further down by the top margin of the
 * nearest enclosing ContentControl, multiplied by the Windows display scaling. OnApplyTemplate
 * finds the template's PART_Popup, records that margin and installs the placement callback, so the
 * template must contain a Popup with that name. PopupHeight and PopupWidth are only stored as
 * dependency properties here, for the template to bind.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using RalsaFen.Controls.Extensions;
using RalsaFen.Controls.Helpers;

namespace BrareVan.TelriRen.Shared.Localization.LanguageControl
{
    public class LanguageComboBox : RalsaFen.Controls.Controls.Lists.ComboBox
    {
        private Popup _dropDownPopup;
        /// <summary>
        /// Top margin of the enclosing ContentControl, or 0 when none is found; it is read once
        /// each time the template is applied.
        /// </summary>
        private double _margin;

        public static readonly DependencyProperty PopupHeightProperty =
            DependencyProperty.Register("PopupHeight",
                                                 typeof(double),
                                                 typeof(LanguageComboBox),
                                                 new PropertyMetadata(0.0));

        public static readonly DependencyProperty PopupWidthProperty =
            DependencyProperty.Register("PopupWidth",
                                                 typeof(double),
                                                 typeof(LanguageComboBox),
                                                 new PropertyMetadata(0.0));

        /// <summary>
        /// Makes WPF look up the default style keyed by LanguageComboBox rather than the one for
        /// its base class.
        /// </summary>
        static LanguageComboBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                           typeof(LanguageComboBox),
                           new FrameworkPropertyMetadata(typeof(LanguageComboBox)));
        }

        public double PopupHeight
        {
            get => (double)GetValue(PopupHeightProperty);
            set => SetValue(PopupHeightProperty, value);
        }

        public double PopupWidth
        {
            get => (double)GetValue(PopupWidthProperty);
            set => SetValue(PopupWidthProperty, value);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            _dropDownPopup = Template.FindName("PART_Popup", this)
                as Popup;

            // The search starts from the logical Parent. A later change to that margin is not
            // picked up until the template is applied again.
            if (Parent.FindParent<ContentControl>() is ContentControl parentWindow)
            {
                _margin = parentWindow.Margin.Top;
            }
            else
            {
                _margin = 0.0;
            }

            // Custom placement makes WPF call PlacePopup to get the popup's offset from the box.
            _dropDownPopup.Placement = PlacementMode.Custom;
            _dropDownPopup.CustomPopupPlacementCallback
                = new CustomPopupPlacementCallback(PlacePopup);
        }

        private CustomPopupPlacement[] PlacePopup(
            Size popupSize, Size targetSize, Point offset)
        {
            // Example: a box 200 wide and 30 high, a popup 250 wide, a margin of 10 and a scaling
            // of 1.5 give the offset (-50, 45). The popup then extends 50 units left of the box.
            CustomPopupPlacement placement = new CustomPopupPlacement(
                new Point(GetHorizontalOffset(targetSize.Width, popupSize.Width),
                GetVerticalOffset(targetSize.Height, _margin)),
                PopupPrimaryAxis.Horizontal);

            return new CustomPopupPlacement[] { placement };
        }

        private double GetVerticalOffset(double targetSizeHeight, double targetMargin)
        {
            // The margin is multiplied by the display scaling; the box height is not.
            return targetSizeHeight + (targetMargin * DisplayHelper.GetWindowsDisplayScaling());
        }

        private double GetHorizontalOffset(double targetSizeWidth, double popupWidth)
        {
            // A negative result means the popup is wider than the box and extends to its left.
            return targetSizeWidth - popupWidth;
        }
    }
}
