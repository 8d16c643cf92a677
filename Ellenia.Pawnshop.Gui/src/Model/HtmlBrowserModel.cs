/*
 * Shows a web page in a window. The constructor creates the view and binds this model as its data
 * context, and Show navigates to the address, then displays it.
 */
namespace Ellenia.Pawnshop.Gui.Model
{
    using System;

    using Ellenia.Core.Gui.Model.Base;
    using Ellenia.Pawnshop.Gui.View;

    public class HtmlBrowserModel : ViewModel
    {
        private HtmlBrowserView _view;

        public HtmlBrowserModel()
        {
            _view = new HtmlBrowserView();
            _view.DataContext = this;
        }

        public void Show(Uri url)
        {
            _view.webBrowser.Navigate(url);
            _view.Show();
        }
    }
}
