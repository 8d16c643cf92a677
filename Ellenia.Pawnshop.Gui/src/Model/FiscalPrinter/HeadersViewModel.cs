/*
 * Edits the printer's header lines in HeadersView. Each incoming Header is wrapped in a
 * HeaderViewModel and the list is padded to six rows. On confirmation, fresh Header objects are
 * built from the rows, with each description passed through TruncatedDescription so no line
 * exceeds its width. HeaderViewModel holds the formatting flags and derives the width limit and
 * the remaining characters from Wide and Description.
 */
namespace Ellenia.Pawnshop.Gui.Model.FiscalPrinter
{
  using System.Collections.Generic;
  using System.Linq;
  using Ellenia.Core.Gui.FiscalPrinter;
  using Ellenia.Core.Gui.Model.Base;
  using Ellenia.Pawnshop.Gui.View.FiscalPrinter;
  using Expression = System.Linq.Expressions.Expression;

  public class HeadersViewModel : DialogModel
  {
    private IList<HeaderViewModel> _headers;

    public HeadersViewModel()
      : base(new HeadersView())
    {
    }

    public bool Show(ref IList<Header> headers)
    {
      Headers = headers.Select((x, i) => new HeaderViewModel(x)).ToList();

      // Pads to six rows so the view always has blank slots; a list that already holds six or more
      // is left as it is.
      for (var i = Headers.Count; i < 6; i++)
        Headers.Add(new HeaderViewModel());

      if (Show())
      {
        // Every row becomes a Header, blank ones included, and an empty description yields a null
        // Description.
        headers = Headers.Select(x => new Header
        {
          Bold = x.Bold,
          Center = x.Center,
          Description = x.TruncatedDescription,
          High = x.High,
          Italic = x.Italic,
          Underline = x.Underline,
          Wide = x.Wide
        }).ToList();

        return true;
      }

      return false;
    }

    public IList<HeaderViewModel> Headers
    {
      get { return _headers; }
      set { SetProperty(ref _headers, value, () => Headers); }
    }
  }

  public class HeaderViewModel : ViewModel
  {
    private bool _wide;
    private bool _bold;
    private bool _center;
    private bool _underline;
    private bool _high;
    private bool _italic;
    private string _description;

    public HeaderViewModel()
    {
    }

    public HeaderViewModel(Header header)
    {
      Bold = header.Bold;
      Center = header.Center;
      Description = header.Description;
      High = header.High;
      Italic = header.Italic;
      Underline = header.Underline;
      Wide = header.Wide;
    }

    /// <summary>
    /// Wide lines get half the width: 20 characters instead of 40.
    /// </summary>
    public int MaxLength => Wide ? 20 : 40;
    /// <summary>
    /// Characters left, floored at zero: a 25-character description gives max(0, 20 - 25) = 0 on a
    /// wide line and 40 - 25 = 15 on a normal one.
    /// </summary>
    public int Remain => string.IsNullOrEmpty(Description) ? MaxLength : System.Math.Max(0, MaxLength - Description.Length);

    public bool LargeFont { get; set; }

    public bool Wide
    {
      get { return _wide; }
      set
      {
        SetProperty(ref _wide, value, () => Wide);
        // MaxLength and Remain are computed from Wide, so bindings are told that they changed too.
        OnPropertyChanged(() => MaxLength);
        OnPropertyChanged(() => Remain);
      }
    }

    public bool Bold
    {
      get { return _bold; }
      set { SetProperty(ref _bold, value, () => Bold); }
    }

    public bool Center
    {
      get { return _center; }
      set { SetProperty(ref _center, value, () => Center); }
    }

    public bool Underline
    {
      get { return _underline; }
      set { SetProperty(ref _underline, value, () => Underline); }
    }

    public bool High
    {
      get { return _high; }
      set { SetProperty(ref _high, value, () => High); }
    }

    public bool Italic
    {
      get { return _italic; }
      set { SetProperty(ref _italic, value, () => Italic); }
    }

    public string Description
    {
      get { return _description; }
      set
      {
        SetProperty(ref _description, value, () => Description);
        OnPropertyChanged(() => Remain);
      }
    }

    /// <summary>
    /// Cuts the text to MaxLength, so 25 characters on a wide line keep only the first 20; null or
    /// empty text becomes null.
    /// </summary>
    public string TruncatedDescription => string.IsNullOrEmpty(Description) ? null : Description.Substring(0, System.Math.Min(MaxLength, Description.Length));
  }
}
