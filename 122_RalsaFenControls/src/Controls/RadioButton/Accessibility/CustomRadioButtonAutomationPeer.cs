/*
 * Reports a radio button's position and group size to UI Automation by counting the radio buttons
 * that share its GroupName among the children of its nearest Panel ancestor; without a group name
 * the base peer's answer is used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Automation.Peers;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace RalsaFen.Controls.Controls.RadioButton.Accessibility
{
    public class CustomRadioButtonAutomationPeer : RadioButtonAutomationPeer
    {
        public CustomRadioButtonAutomationPeer(RadioButton owner) : base(owner)
        {
        }

        protected override int GetPositionInSetCore()
        {
            var radioButton = (RadioButton)Owner;
            if (string.IsNullOrEmpty(radioButton.GroupName))
            {
                return base.GetPositionInSetCore();
            }

            // Positions are one-based, so the third matching button reports 3; a button missing
            // from the list gives -1 + 1 = 0.
            return GetRadioButtonsInGroup(radioButton).IndexOf(radioButton) + 1;
        }
            
        protected override int GetSizeOfSetCore()
        {
            var radioButton = (RadioButton)Owner;
            if (radioButton == null || string.IsNullOrEmpty(radioButton.GroupName))
            {
                return base.GetSizeOfSetCore();
            }

            return GetRadioButtonsInGroup(radioButton).Count;
        }

        private static IList<RadioButton> GetRadioButtonsInGroup(RadioButton radioButton)
        {
            // Walks up the visual tree to the first Panel and counts only that panel's direct
            // children, so buttons nested in other containers are left out; with no Panel ancestor
            // the list is empty and the set size is 0.
            DependencyObject itemsControl = VisualTreeHelper.GetParent(radioButton);
            while (itemsControl != null && itemsControl is not Panel)
            {
                itemsControl = VisualTreeHelper.GetParent(itemsControl);
            }

            if (itemsControl is Panel panel)
            {
                var valueList = new List<RadioButton>();

                valueList.AddRange(panel.Children
                    .OfType<RadioButton>()
                    .Where(rb => rb.GroupName == radioButton.GroupName));

                return valueList;
            }

            return new List<RadioButton>();
        }
    }
}
