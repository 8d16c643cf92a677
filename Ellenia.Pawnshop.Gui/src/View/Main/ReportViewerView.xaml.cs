/*
 * Report viewer dialog owned by the main window; clicking its hyperlink closes it and reports true
 * to the caller.
 */
using System;
using System.Windows;

namespace Ellenia.Pawnshop.Gui.View.Main
{
    public partial class ReportViewerView
    {
        public ReportViewerView()
        {
            this.InitializeComponent();
            // Ownership keeps this window above the main window.
            this.Owner = Application.Current.MainWindow;
        }

        private void Hyperlink_Click(Object sender, RoutedEventArgs e)
        {
            // Setting DialogResult only works when the window was opened with ShowDialog.
            this.DialogResult = true;
            this.Close();
        }
    }
}
