/*
 * Backs a dialog that collects a reporting period and a document type, starting from the first of
 * the current month through today with type 2, and checks that both dates are set before the base
 * validation runs.
 */
using System;
using System.Collections.Generic;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Pawnshop.Gui.View.Events;

namespace Ellenia.Pawnshop.Gui.Model.Events
{
    public class JpkFaViewModel : DialogModel
    {
        private DateTime? _fromDate;
        private DateTime? _toDate;
        private int _docType;

        public JpkFaViewModel()
            : base(new JpkFaView())
        {
            // 2 is one of the keys offered by DocTypes, so the selector starts on an existing
            // entry.
            DocType = 2;
            FromDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
            ToDate = DateTime.Today;
            SaveText = "Generuj";
        }
        
        protected override bool OnValidate(int page)
        {
            // Each condition is true while its date is null; the method returns whatever
            // base.OnValidate reports.
            Validate(() => FromDate, x => !FromDate.HasValue, "Data początku okresu musi być wypełniona");
            Validate(() => ToDate, x => !ToDate.HasValue, "Data końca okresu musi być wypełniona");
            return base.OnValidate(page);
        }

        public DateTime? FromDate
        {
            get { return _fromDate; }
            set { SetProperty(ref _fromDate, value, () => FromDate); }
        }
        
        public DateTime? ToDate
        {
            get { return _toDate;  }
            set { SetProperty(ref _toDate, value, () => ToDate); }
        }

        public int DocType
        {
            get { return _docType;  }
            set { SetProperty(ref _docType, value, () => DocType); }
        }

        public IDictionary<int, string> DocTypes
        {
            // A new dictionary is built on every read; key 0 has an empty label.
            get { return new Dictionary<int, string> { { 0, "" }, { 2, "Faktura" }, { 4, "Faktura (z NIP)" } }; }
        }
    }
}
