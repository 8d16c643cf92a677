using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace RalleLio.WPF.Controls
{
    /// <summary>
    /// The library's button: a WPF button with a corner radius, the brushes its template uses for
    /// the normal, highlighted and pressed looks, and the named shadow borders of its template,
    /// which <see cref="SplitButton"/> hides when it joins two buttons into one.
    /// </summary>
    [TemplatePart(Name = ShadowBorderName, Type = typeof(Border))]
    [TemplatePart(Name = ShadowHighlightBorderName, Type = typeof(Border))]
    [TemplatePart(Name = PressedShadowName1, Type = typeof(Border))]
    [TemplatePart(Name = PressedShadowName2, Type = typeof(Border))]
    public class Button : System.Windows.Controls.Button
    {
        internal const string ShadowBorderName = "ShadowBorder";
        internal const string ShadowHighlightBorderName = "ShadowHighlightBorder";
        internal const string PressedShadowName1 = "BackgroundPressedShadow";
        internal const string PressedShadowName2 = "BackgroundPressedInnerShadow";

        internal Border shadowBorder;
        internal Border shadowHighlightBorder;
        internal Border shadowHighlightBorder2;
        internal Border shadowHighlightBorder3;
        internal Border shadowHighlightBorder4;
        internal Border pressedShadow1;
        internal Border pressedShadow2;

        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register(
            "CornerRadius", typeof(CornerRadius), typeof(Button), new PropertyMetadata(new CornerRadius(0)));

        public static readonly DependencyProperty BackgroundHighlightProperty = DependencyProperty.Register(
            "BackgroundHighlight", typeof(Brush), typeof(Button), new PropertyMetadata(null));

        public static readonly DependencyProperty BackgroundPressedProperty = DependencyProperty.Register(
            "BackgroundPressed", typeof(Brush), typeof(Button), new PropertyMetadata(null));

        public static readonly DependencyProperty BackgroundOpacityProperty = DependencyProperty.Register(
            "BackgroundOpacity", typeof(double), typeof(Button), new PropertyMetadata(1d));

        public static readonly DependencyProperty ForegroundNormalProperty = DependencyProperty.Register(
            "ForegroundNormal", typeof(Brush), typeof(Button), new PropertyMetadata(null));

        /// <summary>Gets or sets the corner radius of the button border.</summary>
        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

        /// <summary>Gets or sets the background shown while the pointer is over the button.</summary>
        public Brush BackgroundHighlight
        {
            get { return (Brush)GetValue(BackgroundHighlightProperty); }
            set { SetValue(BackgroundHighlightProperty, value); }
        }

        /// <summary>Gets or sets the background shown while the button is pressed.</summary>
        public Brush BackgroundPressed
        {
            get { return (Brush)GetValue(BackgroundPressedProperty); }
            set { SetValue(BackgroundPressedProperty, value); }
        }

        /// <summary>Gets or sets the opacity of the background (0 shows only the content).</summary>
        public double BackgroundOpacity
        {
            get { return (double)GetValue(BackgroundOpacityProperty); }
            set { SetValue(BackgroundOpacityProperty, value); }
        }

        /// <summary>Gets or sets the foreground used in the normal state.</summary>
        public Brush ForegroundNormal
        {
            get { return (Brush)GetValue(ForegroundNormalProperty); }
            set { SetValue(ForegroundNormalProperty, value); }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            shadowBorder = GetTemplateChild(ShadowBorderName) as Border;
            shadowHighlightBorder = GetTemplateChild(ShadowHighlightBorderName) as Border;
            shadowHighlightBorder2 = GetTemplateChild(ShadowHighlightBorderName + "2") as Border;
            shadowHighlightBorder3 = GetTemplateChild(ShadowHighlightBorderName + "3") as Border;
            shadowHighlightBorder4 = GetTemplateChild(ShadowHighlightBorderName + "4") as Border;
            pressedShadow1 = GetTemplateChild(PressedShadowName1) as Border;
            pressedShadow2 = GetTemplateChild(PressedShadowName2) as Border;
        }
    }
}
