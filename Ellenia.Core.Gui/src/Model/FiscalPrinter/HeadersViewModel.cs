/*
 * Dialog model for editing a list of Header print settings. Show wraps each incoming Header in a
 * HeaderViewModel and pads the list with empty rows. On a true dialog result it builds new Header
 * objects from the rows and swaps the caller's list for them through the ref argument.
 */
namespace Ellenia.Core.Gui.Model.FiscalPrinter
{
    using System.Linq;
    using System.Collections.Generic;

    using Ellenia.Core.Gui.Model.Base;
    using Ellenia.Core.Gui.View.FiscalPrinter;
    using Ellenia.Core.Gui.FiscalPrinter;

    public class HeadersViewModel : DialogModel
    {
        #region Fields

        private IList<HeaderViewModel> _headers;

        #endregion Fields

        #region Constructors

        public HeadersViewModel()
            : base(new HeadersView())
        {
        }

        #endregion Constructors

        #region Methods

        public bool Show(ref IList<Header> headers)
        {
            this.Headers = headers.Select((x, i) => new HeaderViewModel(x)).ToList();
            // Pads the list to six rows, so 2 incoming headers get 4 blank HeaderViewModels. A
            // list of six or more gets no padding. Blank rows are also returned on confirm, so the
            // result has at least six entries.
            for (int i = this.Headers.Count; i < 6; i++)
            {
                this.Headers.Add(new HeaderViewModel());
            }

            if (this.Show())
            {   
                // Description comes from TruncatedDescription, not the raw text. The caller's ref
                // then points to a newly built list.
                headers = this.Headers
                    .Select(x => new Header
                    {
                        Bold = x.Bold,
                        Center = x.Center,
                        Description = x.TruncatedDescription,
                        High = x.High,
                        Italic = x.Italic,
                        Underline = x.Underline,
                        Wide = x.Wide
                    })
                    .ToList();
                return true;
            }
            return false;
        }
        #endregion Methods

        #region Properties

        public IList<HeaderViewModel> Headers
        {
            get { return this._headers; }
            set { this.SetProperty(ref this._headers, value, () => this.Headers); }
        }

        #endregion Properties
    }
}
