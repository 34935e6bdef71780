/*
 * Drives a rotating, dash-pulsing loading indicator on a template shape named AnimationObject,
 * using a rotation storyboard and a stroke-dash storyboard built in code and sized from the
 * control's current height. The animation is rebuilt whenever the render size, GapModifier or
 * DashLengthModifier changes, and starts or stops with Visibility. Each rebuild first stops and
 * removes the previous storyboards. Nothing runs until OnApplyTemplate has found the shape, and a
 * zero width or height stops the animation. Both storyboards live in the control's Resources under
 * fixed keys, so EndAnimation can find and stop them later.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using RalsaFen.Controls.Controls.Animations;

namespace RalsaFen.Controls.Controls.Progress
{
    /// <summary>
    /// Spinner - loading indicator.
    /// </summary>
    [Bars.InfoBarBadgeContent]
    [TemplatePart(Name = AnimationObjectName, Type = typeof(System.Windows.Shapes.Shape))]
    public sealed class Spinner : Control
    {
        /// <summary>
        /// Resource key of the stroke-dash storyboard; EndAnimation looks it up by this key.
        /// </summary>
        private const string DashAnimationName = "DashAnimation";

        private const string RotateAnimationName = "RotateAnimation";

        /// <summary>
        /// Name the template must give the RotateTransform whose Angle the rotate storyboard
        /// animates.
        /// </summary>
        private const string RotateTransformElementName = "RotateTransform";

        /// <summary>
        /// Name of the template shape; if it is missing or not a Shape, every begin and end call
        /// returns early.
        /// </summary>
        private const string AnimationObjectName = "AnimationObject";

        /// <summary>
        /// Height divisor for the stroke thickness when ScaleThicknessWithSize is true: a
        /// 40-pixel-high spinner gets a 5-pixel stroke.
        /// </summary>
        private const double EyeballThicknessModifier = 8;

        /// <summary>
        /// The two animation fields are replaced on each BeginAnimation; _animationObject stays
        /// null until a template supplies the shape.
        /// </summary>
        private System.Windows.Media.Animation.DoubleAnimation _doubleAnimation;

        private DashArrayAnimation _dashArrayAnimation;

        private System.Windows.Shapes.Shape _animationObject;

        /// <summary>
        /// Registered without metadata, so it defaults to false and a change does not restart the
        /// animation by itself.
        /// </summary>
        public static readonly System.Windows.DependencyProperty ScaleThicknessWithSizeProperty =
            DependencyProperty.Register(nameof(ScaleThicknessWithSize), typeof(bool), typeof(Spinner));

        public bool ScaleThicknessWithSize
        {
            get => (bool)GetValue(ScaleThicknessWithSizeProperty);
            set => SetValue(ScaleThicknessWithSizeProperty, value);
        }

        /// <summary>
        /// Brush property.
        /// </summary>
        public static readonly DependencyProperty BrushProperty = DependencyProperty.Register(nameof(Brush),
            typeof(System.Windows.Media.Brush),
            typeof(Spinner),
            new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Initializes static members of the <see cref="Spinner"/> class.
        /// </summary>
        static Spinner()
        {
            // DefaultStyleKeyProperty Overriding
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Spinner), new FrameworkPropertyMetadata((object)null));
            // Adding this type as an owner with a callback lets the spinner react to its own
            // Visibility changes.
            VisibilityProperty.AddOwner(
                typeof(Spinner),
                new PropertyMetadata(OnVisibilityPropertyChanged));
        }

        /// <summary>
        /// Gap length as a fraction of the circle's circumference, default 0.7; a change rebuilds
        /// the animation at once.
        /// </summary>
        public static readonly DependencyProperty GapModifierProperty = DependencyProperty.Register(
            nameof(GapModifier),
            typeof(double),
            typeof(Spinner),
            new PropertyMetadata(0.7, OnGapModifierPropertyChanged));

        public double GapModifier
        {
            get => (double)GetValue(GapModifierProperty);
            set => SetValue(GapModifierProperty, value);
        }

        /// <summary>
        /// Dash length as a fraction of the circumference, default 0.3; a change rebuilds the
        /// animation at once.
        /// </summary>
        public static readonly DependencyProperty DashLengthModifierProperty = DependencyProperty.Register(
            nameof(DashLengthModifier),
            typeof(double),
            typeof(Spinner),
            new PropertyMetadata(0.3, OnDashLengthModifierPropertyChanged));

        public double DashLengthModifier
        {
            get => (double)GetValue(DashLengthModifierProperty);
            set => SetValue(DashLengthModifierProperty, value);
        }

        private static void OnGapModifierPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is Spinner spinner)
            {
                spinner.BeginAnimation();
            }
        }

        private static void OnDashLengthModifierPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is Spinner spinner)
            {
                spinner.BeginAnimation();
            }
        }

        /// <summary>
        /// Gets or sets Brush.
        /// </summary>
        public System.Windows.Media.Brush Brush
        {
            get { return (System.Windows.Media.Brush)GetValue(BrushProperty); }
            set { SetValue(BrushProperty, value); }
        }

        private static void OnVisibilityPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not Spinner spinner)
            {
                return;
            }

            object value = e.NewValue;
            // Hidden and Collapsed both fall to the else branch and stop the animation.
            if (value is Visibility visibility && visibility == Visibility.Visible)
            {
                spinner.BeginAnimation();
            }
            else
            {
                spinner.EndAnimation();
            }
        }

        /// <inheritdoc/>
        public override void OnApplyTemplate()
        {
            // Only the shape is looked up here; no animation starts, so the first start comes from
            // a later size, visibility or modifier change.
            _animationObject = Template.FindName(AnimationObjectName, this) as System.Windows.Shapes.Shape;
            base.OnApplyTemplate();
        }


        /// <inheritdoc/>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            // Render size changes arrive after layout, so the ActualHeight read by BeginAnimation
            // already holds the new height.
            OnSizeChanged(sizeInfo.NewSize);
        }

        /// <summary>
        /// Begins the animation.
        /// </summary>
        private void BeginAnimation()
        {
            if (_animationObject == null)
            {
                return;
            }

            // Stopping first also clears Resources, without which the two Add calls below would
            // throw on keys already present.
            EndAnimation();

            _doubleAnimation = new DoubleAnimation()
            {
                From = 0,
                To = 360,
                RepeatBehavior = RepeatBehavior.Forever
            };

            // Example with ActualHeight 40: radius 20 and circumference about 125.66, so Gap is
            // about 87.96 and To about 37.70, or about 32.70 after subtracting 40 / 8 = 5 when
            // ScaleThicknessWithSize is true.
            _dashArrayAnimation = new DashArrayAnimation()
            {
                Gap = GetCircleCircumference(ActualHeight / 2) * GapModifier,
                From = 0,
                To = GetCircleCircumference(ActualHeight / 2) * DashLengthModifier - (ScaleThicknessWithSize ? ActualHeight / EyeballThicknessModifier : 0),
                RepeatBehavior = RepeatBehavior.Forever,
                AutoReverse = true
            };

            Storyboard rotateStoryboard = new();
            // The rotate storyboard targets the named RotateTransform, while the dash storyboard
            // has no target name and so animates the shape it is begun on.
            Storyboard.SetTargetName(rotateStoryboard, RotateTransformElementName);
            Storyboard.SetTargetProperty(rotateStoryboard, new PropertyPath(System.Windows.Media.RotateTransform.AngleProperty));

            Storyboard dashStoryboard = new();
            Storyboard.SetTargetProperty(dashStoryboard, new PropertyPath(System.Windows.Shapes.Shape.StrokeDashArrayProperty));

            rotateStoryboard.Children.Add(_doubleAnimation);
            dashStoryboard.Children.Add(_dashArrayAnimation);

            Resources.Add(RotateAnimationName, rotateStoryboard);
            Resources.Add(DashAnimationName, dashStoryboard);

            // The stroke is fixed at 2 unless ScaleThicknessWithSize is true, in which case it is
            // the height over 8, the same amount subtracted from the dash length above.
            _animationObject.StrokeThickness = ScaleThicknessWithSize ? ActualHeight / EyeballThicknessModifier : 2;
            // Beginning the storyboards as controllable is what lets the Stop(_animationObject)
            // calls in EndAnimation halt them.
            rotateStoryboard.Begin(_animationObject, true);
            dashStoryboard.Begin(_animationObject, true);
        }

        private double GetCircleCircumference(double radius)
        {
            return 2 * System.Math.PI * radius;
        }

        /// <summary>
        /// Call this method to check if the control is visible.
        /// Useful when used with a control which can hide.
        /// </summary>
        private void OnSizeChanged(Size size)
        {
            // A zero width or height stops the animation rather than rebuilding it with a zero
            // radius.
            if (size.Height == 0 || size.Width == 0)
            {
                EndAnimation();
            }
            else
            {
                BeginAnimation();
            }
        }

        /// <summary>
        /// Ends the animation.
        /// </summary>
        private void EndAnimation()
        {
            if (_animationObject == null)
            {
                return;
            }

            // The Contains checks make this a no-op when nothing has been started yet.
            if (Resources.Contains(RotateAnimationName))
            {
                (Resources[RotateAnimationName] as Storyboard)?.Stop(_animationObject);
            }

            if (Resources.Contains(DashAnimationName))
            {
                (Resources[DashAnimationName] as Storyboard)?.Stop(_animationObject);
            }

            // Removes every entry in this control's Resources, not only the two storyboards.
            Resources.Clear();
        }
    }
}
