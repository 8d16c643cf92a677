/*
 * Declares the layout properties LayoutMode, ColumnsCount and ColumnsWidth, along with
 * SearchMemberPath. Layout values are pushed to the ListPanel that PrepareContainerForItemOverride
 * captures. Before that panel exists, changes are only stored, and their current values are copied
 * when it is first captured. SearchMemberPath is read by UpdateFilteredItems during filtering; its
 * change callback does nothing. Defaults are Vertical layout, two columns and a column width of
 * 100.
 */
using System.Windows.Controls;
using RalleLio.Utilities;
using System.Windows;
using System.ComponentModel;

namespace RalleLio.WPF.Controls
{
    public partial class ListBox : System.Windows.Controls.ListBox
    {
        #region Dependency properties

        /// <summary>
        /// Identifies the LayoutModes dependency property.
        /// </summary>
        public static readonly DependencyProperty LayoutModesProperty =
                     DependencyProperty.Register("LayoutModes", typeof(LayoutModes), typeof(ListBox),
                                                 new PropertyMetadata(LayoutModes.Vertical, OnLayoutModesPropertyChanged));

        /// <summary>
        /// Identifies the ColumnsWidth dependency property.
        /// </summary>
        public static readonly DependencyProperty ColumnsWidthProperty =
                     DependencyProperty.Register("ColumnsWidth", typeof(double), typeof(ListBox),
                                                 new PropertyMetadata((double)100, OnColumnsWidthPropertyChanged));

        /// <summary>
        /// Identifies the ColumnsCount dependency property.
        /// </summary>
        public static readonly DependencyProperty ColumnsCountProperty =
                     DependencyProperty.Register("ColumnsCount", typeof(int), typeof(ListBox),
                                                 new PropertyMetadata(2, OnColumnsCountPropertyChanged));

        /// <summary>
        /// Identifies the SearchMemberPath dependency property.
        /// </summary>
        public static readonly DependencyProperty SearchMemberPathProperty =
                     DependencyProperty.Register("SearchMemberPath", typeof(string), typeof(ListBox),
                                                 new PropertyMetadata(string.Empty, OnSearchMemberPathTemplatePropertyChanged));

        #endregion

        #region Dependency property handlers

        /// <summary>
        /// Layout modes
        /// </summary> 
        public LayoutModes LayoutMode
        {
            // Backed by LayoutModesProperty; changes are forwarded to the captured ListPanel.
            get { return (LayoutModes)GetValue(LayoutModesProperty); }
            set { SetValue(LayoutModesProperty, value); }
        }

        /// <summary>
        /// In the designer the new width is not forwarded.
        /// </summary>
        private static void OnColumnsWidthPropertyChanged(DependencyObject d,
                                                          DependencyPropertyChangedEventArgs e)
        {
            ListBox box = d as ListBox;
            if (DesignerProperties.GetIsInDesignMode(box))
            {
                return;
            }
            if (box != null &&
                box.GetListPanel() != null)
            {
                // GetListPanel returns the cached field, so all three calls act on the same panel.
                box.GetListPanel().ColumnsWidth = (double)e.NewValue;
                // InvalidateMeasure followed by UpdateLayout forces a synchronous relayout, so the
                // new column width shows at once.
                box.GetListPanel().InvalidateMeasure();
                box.GetListPanel().UpdateLayout();
            }
        }

        /// <summary>
        /// Columns count
        /// </summary>
        public int ColumnsCount
        {
            get { return (int)GetValue(ColumnsCountProperty); }
            set { SetValue(ColumnsCountProperty, value); }
        }

        /// <summary>
        /// The count is forwarded without invalidating or updating layout, and there is no designer
        /// check, unlike the width and layout-mode callbacks.
        /// </summary>
        protected static void OnColumnsCountPropertyChanged(DependencyObject d,
                                                            DependencyPropertyChangedEventArgs e)
        {
            ListBox box = d as ListBox;
            if (box != null &&
                box.GetListPanel() != null)
            {
                box.GetListPanel().ColumnsCount = (int)e.NewValue;
            }
        }

        private static void OnLayoutModesPropertyChanged(DependencyObject d,
                                                         DependencyPropertyChangedEventArgs e)
        {
            ListBox box = d as ListBox;
            if (box != null)
            {
                if (DesignerProperties.GetIsInDesignMode(box))
                {
                    return;
                }
                if (box.GetListPanel() != null)
                {
                    // The new layout mode is applied and the panel relaid out synchronously.
                    box.GetListPanel().LayoutMode = (LayoutModes)e.NewValue;
                    box.GetListPanel().InvalidateMeasure();
                    box.GetListPanel().UpdateLayout();
                }
            }
        }

        /// <summary>
        /// Columns width
        /// </summary>
        public double ColumnsWidth
        {
            get { return (double)GetValue(ColumnsWidthProperty); }
            set { SetValue(ColumnsWidthProperty, value); }
        }

        #endregion

        #region Dependency property handlers
        /// <summary>
        /// Gets or sets the SearchMemberPath.
        /// </summary>		
        [Description("Gets or sets the SearchMemberPath.")]
        [Category("Behavior")]
        public string SearchMemberPath
        {
            get
            {
                return (string)GetValue(SearchMemberPathProperty);
            }
            set
            {
                SetValue(SearchMemberPathProperty, value);
            }
        }

        /// <summary>
        /// Intentionally empty; a new SearchMemberPath takes effect on the next filtering pass.
        /// </summary>
        private static void OnSearchMemberPathTemplatePropertyChanged(DependencyObject d,
                                                                      DependencyPropertyChangedEventArgs e)
        {
           
        }

        #endregion
    }
}
