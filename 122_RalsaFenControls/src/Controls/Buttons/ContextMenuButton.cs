/*
 * A templated control that opens its template's IconButton context menu on a left click, not only
 * through the usual context-menu gestures. Content written inside the element goes into
 * ContextMenuItems, which each instance creates for itself. On click, it builds a
 * ContextMenuEventArgs through reflection and raises ContextMenuOpening on the icon button, where
 * the PanelPlacementCalculator handler also listens. If no handler cancels the event, it sets
 * custom placement and IsContextMenuOpen to true. Non-left mouse releases on a button that has a
 * menu are marked handled.
 */
using RalsaFen.Controls.Controls.Buttons;
using RalsaFen.Controls.Controls.ContextMenu;
using RalsaFen.Controls.Controls.Icons;
using System;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using System.Windows.Media;
using RalsaFen.Controls.Helpers;
using Brush = System.Windows.Media.Brush;
using MenuItem = RalsaFen.Controls.Controls.ContextMenu.MenuItem;

namespace RalsaFen.Controls.Controls.Buttons
{
    [ContentProperty("ContextMenuItems")]
    public sealed class ContextMenuButton : Control
    {
        private const string IconButton = "IconButton";

        /// <summary>
        /// The menu defaults to Small while ButtonSize below defaults to Large; both use the
        /// ContextMenuSize type.
        /// </summary>
        public static readonly DependencyProperty ContextMenuSizeProperty = DependencyProperty.Register(
            "ContextMenuSize",
            typeof(ContextMenuSize),
            typeof(ContextMenuButton),
            new PropertyMetadata(ContextMenuSize.Small));

        /// <summary>
        /// The metadata default is null; the constructor gives each instance its own collection,
        /// because a collection default in metadata would be one object shared by every instance.
        /// </summary>
        public static readonly DependencyProperty ContextMenuItemsProperty = DependencyProperty.Register(
            "ContextMenuItems",
            typeof(ObservableCollection<MenuItem>),
            typeof(ContextMenuButton),
            new PropertyMetadata());

        public static readonly DependencyProperty ContextMenuBackgroundProperty = DependencyProperty.Register(
            "ContextMenuBackground",
            typeof(Brush),
            typeof(ContextMenuButton),
            new PropertyMetadata(null));

        public static readonly DependencyProperty ButtonSizeProperty = DependencyProperty.Register(
            "ButtonSize",
            typeof(ContextMenuSize),
            typeof(ContextMenuButton),
            new PropertyMetadata(ContextMenuSize.Large));

        public static readonly DependencyProperty ButtonIconTypeProperty = DependencyProperty.Register(
            "ButtonIconType",
            typeof(IconTypes),
            typeof(ContextMenuButton),
            new PropertyMetadata(IconTypes.Custom));

        public static readonly DependencyProperty ButtonIconBrushProperty = DependencyProperty.Register(
            "ButtonIconBrush",
            typeof(Brush),
            typeof(ContextMenuButton),
            new PropertyMetadata(null));

        /// <summary>
        /// This class's code only ever sets it to true, from the click handler after a
        /// non-cancelled opening.
        /// </summary>
        public static readonly DependencyProperty IsContextMenuOpenProperty = DependencyProperty.Register(
            "IsContextMenuOpen",
            typeof(bool),
            typeof(ContextMenuButton),
            new PropertyMetadata(false));

        public bool IsContextMenuOpen
        {
            get => (bool)GetValue(IsContextMenuOpenProperty);
            set => SetValue(IsContextMenuOpenProperty, value);
        }

        public Brush ButtonIconBrush
        {
            get => (Brush)GetValue(ButtonIconBrushProperty);
            set => SetValue(ButtonIconBrushProperty, value);
        }

        public IconTypes ButtonIconType
        {
            get => (IconTypes)GetValue(ButtonIconTypeProperty);
            set => SetValue(ButtonIconTypeProperty, value);
        }

        public ContextMenuSize ButtonSize
        {
            get => (ContextMenuSize)GetValue(ButtonSizeProperty);
            set => SetValue(ButtonSizeProperty, value);
        }

        public Brush ContextMenuBackground
        {
            get => (Brush)GetValue(ContextMenuBackgroundProperty);
            set => SetValue(ContextMenuBackgroundProperty, value);
        }

        public ObservableCollection<MenuItem> ContextMenuItems
        {
            get => (ObservableCollection<MenuItem>)GetValue(ContextMenuItemsProperty);
            set => SetValue(ContextMenuItemsProperty, value);
        }

        public ContextMenuSize ContextMenuSize
        {
            get => (ContextMenuSize)GetValue(ContextMenuSizeProperty);
            set => SetValue(ContextMenuSizeProperty, value);
        }

        static ContextMenuButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(ContextMenuButton),
                new FrameworkPropertyMetadata(typeof(ContextMenuButton)));
        }

        public ContextMenuButton()
        {
            ContextMenuItems = new ObservableCollection<MenuItem>();
        }

        public override void OnApplyTemplate()
        {
            // Guard throws if the template has no IconButton part under this name.
            IconButton templateRoot = Template.FindName(IconButton, this) as IconButton;
            Guard.ThrowIfComponentNull(templateRoot, IconButton);

            // These handlers are attached to the part found on each template application, and the
            // lambdas capture that same instance.
            templateRoot.ContextMenuOpening += PanelPlacementCalculator.OnContextMenuOpening;
            templateRoot.Click += (sender, args) =>
            {
                // Without a menu, a click does nothing here and is left unhandled.
                if (templateRoot.ContextMenu == null)
                {
                    return;
                }

                if (!TryRaiseOpeningEvent(templateRoot))
                {
                    return;
                }

                // Reached only when the opening was not cancelled; the click is marked handled so
                // it stops bubbling past this button.
                IsContextMenuOpen = true;
                args.Handled = true;
            };

            templateRoot.MouseUp += (sender, args) =>
            {
                // Right and middle releases stop at the button when it has a menu; left releases,
                // and any release when there is no menu, keep routing.
                if (args.ChangedButton != System.Windows.Input.MouseButton.Left && templateRoot.ContextMenu != null)
                {
                    args.Handled = true;
                }
            };

            base.OnApplyTemplate();
        }

        private bool TryRaiseOpeningEvent(IconButton iconButton)
        {
            // the ContextMenuEventArgs constructor is internal, so the args
            // can be created only through reflection
            object[] args = new object[]
            {
                iconButton,
                true
            };

            // The is-not pattern makes the method return false, so the menu does not open, if the
            // created object is not a ContextMenuEventArgs.
            if (Activator.CreateInstance(
                    typeof(ContextMenuEventArgs),
                    BindingFlags.Instance | BindingFlags.NonPublic,
                    null,
                    args,
                    null) is not ContextMenuEventArgs eventArgs)
            {
                return false;
            }

            // The inherited ContextMenuOpeningEvent is raised on the icon button itself, so its
            // handlers, including the placement handler attached in OnApplyTemplate, see it as a
            // normal opening.
            eventArgs.RoutedEvent = ContextMenuOpeningEvent;
            iconButton.RaiseEvent(eventArgs);

            // Any handler that marks the event handled cancels the opening, and placement is left
            // untouched.
            if (eventArgs.Handled)
            {
                return false;
            }

            SetContextMenuPlacement(iconButton);

            return true;
        }

        private void SetContextMenuPlacement(IconButton iconButton)
        {
            // ContextMenu is not null here, because the click handler returned early otherwise;
            // the menu is placed by custom placement against the icon button.
            iconButton.ContextMenu.Placement = PlacementMode.Custom;
            iconButton.ContextMenu.PlacementTarget = iconButton;
        }
    }
}
