/*
 * A TextBox subclass that adds dependency properties for a prompt string, the prompt's brush, a
 * border corner radius, and a highlight border's corner radius, thickness and brush. Each CLR
 * property is a plain wrapper around GetValue and SetValue, so styles, bindings and animations can
 * set these values. The constructor points the default style key at this type. The class itself
 * never reads these properties, so any visual effect must come from the style and template applied
 * to it.
 */
namespace RalleLio.WPF.Controls
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    public class PromptTextBox : TextBox
    {
        /// <summary>
        /// Unless a style, binding or local value overrides it, PromptText reads "Enter Text:".
        /// </summary>
        public static readonly DependencyProperty PromptTextProperty =
            DependencyProperty.Register("PromptText", typeof(string), typeof(PromptTextBox), new PropertyMetadata("Enter Text:"));

        /// <summary>
        /// The prompt brush defaults to the shared, frozen DimGray brush.
        /// </summary>
        public static readonly DependencyProperty PromptTextBrushProperty =
            DependencyProperty.Register("PromptTextBrush", typeof(Brush), typeof(PromptTextBox), new PropertyMetadata(Brushes.DimGray));

        /// <summary>
        /// This property and the next three are registered without metadata, so their defaults are
        /// the type defaults: a CornerRadius of zero on all corners, a Thickness of zero on all
        /// sides, and a null Brush.
        /// </summary>
        public static readonly DependencyProperty BorderCornerRadiusProperty =
            DependencyProperty.Register("BorderCornerRadius", typeof(CornerRadius), typeof(PromptTextBox));

        public static readonly DependencyProperty HighlightBorderCornerRadiusProperty =
            DependencyProperty.Register("HighlightBorderCornerRadius", typeof(CornerRadius), typeof(PromptTextBox));

        public static readonly DependencyProperty HighlightBorderThicknessProperty =
            DependencyProperty.Register("HighlightBorderThickness", typeof(Thickness), typeof(PromptTextBox));

        public static readonly DependencyProperty HighlightBorderBrushProperty = 
            DependencyProperty.Register("HighlightBorderBrush", typeof(Brush), typeof(PromptTextBox));

        public string PromptText
        {
            get
            {
                return (string)GetValue(PromptTextProperty);
            }
            set
            {
                SetValue(PromptTextProperty, value);
            }
        }

        public Brush PromptTextBrush
        {
            get
            {
                return (Brush)GetValue(PromptTextBrushProperty);
            }
            set
            {
                SetValue(PromptTextBrushProperty, value);
            }
        }

        public CornerRadius BorderCornerRadius
        {
            get
            {
                return (CornerRadius)GetValue(BorderCornerRadiusProperty);
            }
            set
            {
                SetValue(BorderCornerRadiusProperty, value);
            }
        }

        public CornerRadius HighlightBorderCornerRadius
        {
            get
            {
                return (CornerRadius)GetValue(HighlightBorderCornerRadiusProperty);
            }
            set
            {
                SetValue(HighlightBorderCornerRadiusProperty, value);
            }
        }

        public Brush HighlightBorderBrush
        {
            get
            {
                return (Brush)GetValue(HighlightBorderBrushProperty);
            }
            set
            {
                SetValue(HighlightBorderBrushProperty, value);
            }
        }

        public Thickness HighlightBorderThickness
        {
            get
            {
                return (Thickness)GetValue(HighlightBorderThicknessProperty);
            }
            set
            {
                SetValue(HighlightBorderThicknessProperty, value);
            }
        }

        public PromptTextBox()
        {
            // Setting DefaultStyleKey makes WPF look up the default style by this type instead of
            // by TextBox, so the template that shows the prompt and highlight border comes from
            // that style.
            this.DefaultStyleKey = typeof(PromptTextBox);
        }

        /// <summary>
        /// This override only calls the base implementation and adds nothing of its own.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }
    }

}
