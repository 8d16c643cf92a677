/*
 * Holds one editable header line for a fiscal printer: its text and its bold, center, underline,
 * high, italic and wide flags. MaxLength depends on Wide, and Remain and TruncatedDescription are
 * worked out from it and the text. The Wide and Description setters raise change notifications for
 * the values that depend on them.
 */
using System;
using Ellenia.Core.Gui.Model.Base;
using Header = Ellenia.Core.Gui.FiscalPrinter.Header;

namespace Ellenia.Core.Gui.Model.FiscalPrinter
{
    public class HeaderViewModel : ViewModel
    {
        public HeaderViewModel() { }

        /// <summary>
        /// Copies every flag and the text through the setters, so notifications fire; LargeFont is
        /// not copied.
        /// </summary>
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

        public int MaxLength
        {
            // A wide line allows half as many characters: 20 instead of 40.
            get { return Wide ? 20 : 40; }
        }

        public int Remain
        {
            // Example: a 25-character text gives 40 − 25 = 15 when narrow, and max(0, 20 − 25) = 0
            // when wide. An empty text gives the full MaxLength.
            get { return string.IsNullOrEmpty(Description) 
                ? MaxLength
                : Math.Max(0, MaxLength - Description.Length); }
        }

        /// <summary>
        /// A plain auto-property that raises no change notification.
        /// </summary>
        public bool LargeFont { get; set; }

        private bool _wide;
        public bool Wide
        {
            get { return _wide; }
            set
            { 
                SetProperty(ref _wide, value, () => Wide);
                // MaxLength and Remain are worked out from Wide, so bound views are told they
                // changed too.
                OnPropertyChanged(() => MaxLength);
                OnPropertyChanged(() => Remain);
            }
        }

        private bool _bold;
        public bool Bold
        {
            get { return _bold; }
            set { SetProperty(ref _bold, value, () => Bold); }
        }

        private bool _center;
        public bool Center
        {
            get { return _center; }
            set { SetProperty(ref _center, value, () => Center); }
        }

        private bool _underline;
        public bool Underline
        {
            get { return _underline; }
            set { SetProperty(ref _underline, value, () => Underline); }
        }

        private bool _high;
        public bool High
        {
            get { return _high; }
            set { SetProperty(ref _high, value, () => High); }
        }

        private bool _italic;
        public bool Italic
        {
            get { return _italic; }
            set { SetProperty(ref _italic, value, () => Italic); }
        }

        private string _description;
        public string Description
        {
            get { return _description; }
            set 
            { 
                SetProperty(ref _description, value, () => Description);
                // Remain depends on the text length, so it is raised too.
                OnPropertyChanged(() => Remain);
            }
        }

        public string TruncatedDescription
        {
            get
            {
                // Example: a 45-character text keeps its first 40 characters when narrow, or its
                // first 20 when wide. A shorter text is returned whole, and null or an empty text
                // gives null.
                return string.IsNullOrEmpty(Description)
                    ? null
                    : Description.Substring(0, Math.Min(MaxLength, Description.Length));
            }
        }
    }
}
