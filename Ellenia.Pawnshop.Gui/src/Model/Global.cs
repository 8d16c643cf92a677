/*
 * Holds the client's shared reference data in static fields, each filled from
 * IConfigurationService on first read and then kept until cleared. Pawnshop picks the current
 * point, PawnshopId and Settings depend on it, and the dictionaries are independent lists.
 * SetPoint records a chosen id and calls Reset, which nulls the caches so the next reads go back
 * to the service. The Reset* helpers clear single caches without touching the rest.
 */
using System.Collections.Generic;
using System.Linq;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Config;
using Ellenia.Pawnshop.Gui.Model.Common;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Config;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Pawnshop.Services.Model.Store;

namespace Ellenia.Pawnshop.Gui.Model
{
    /// <summary>
    /// What the whole client reads: the current point, its settings from the database and the
    /// dictionaries. Each is read from the services when first asked for after a reset.
    /// </summary>
    public static class Global
    {
        private static int? _pointId;
        private static Company _pawnshop;
        private static Settings _settings;
        private static IList<ThingStore> _thingStores;
        private static IList<ThingMark> _thingMarks;
        private static IList<ThingParameter> _thingParameters;
        private static IList<Auction> _auctions;
        private static IList<PaymentForm> _paymentForms;
        private static IList<CorrectionReason> _correctionReasons;
        private static IList<ReportSet> _reportSets;

        /// <summary>
        /// Resolved through ServiceLocator on every read; no service reference is kept in a field.
        /// </summary>
        private static IConfigurationService Service => ServiceLocator.GetService<IConfigurationService>();

        /// <summary>
        /// The current point: the one chosen by SetPoint, else the licence's point, else the main
        /// company. TotalCount holds the number of all points.
        /// </summary>
        public static Company Pawnshop
        {
            get
            {
                if (_pawnshop == null)
                {
                    // Example: with no point chosen and a licence Id of 0, GetCompany(id) is
                    // skipped and GetCompany(false) is used. A null result from GetCompany(id)
                    // also falls back to it.
                    var id = _pointId ?? Core.Services.Model.License.Current.Id;
                    var pawnshop = (id != 0 ? Service.GetCompany(id) : null) ?? Service.GetCompany(false);
                    // TotalCount is set only when the company is loaded, so it keeps that count
                    // until the next Reset.
                    pawnshop.TotalCount = Service.GetCompanies(null).Count;
                    // The field is assigned last, so if any service call throws, _pawnshop stays
                    // null and the next read tries again.
                    _pawnshop = pawnshop;
                }
                return _pawnshop;
            }
        }

        public static int PawnshopId => Pawnshop.Id;

        public static int IdCompany => Pawnshop.Id;

        /// <summary>
        /// Reading Settings may load Pawnshop first. Because Reset clears both, the settings of a
        /// newly chosen point are read after SetPoint.
        /// </summary>
        public static Settings Settings => _settings ?? (_settings = Service.GetSettings(PawnshopId));

        /// <summary>
        /// ThingCategories and ThingCategoriesTree are rebuilt from this list on every read and are
        /// not cached, so they change when this cache is reset.
        /// </summary>
        public static IList<ThingStore> ThingStores => _thingStores ?? (_thingStores = Service.GetThingStores());

        /// <summary>The categories of every store.</summary>
        public static IList<ThingCategory> ThingCategories => ThingStores.SelectMany(x => x.Categories ?? new List<ThingCategory>()).ToList();

        /// <summary>The category tree of each store, by the store's id.</summary>
        public static IDictionary<int, IList<ThingCategoryViewModel>> ThingCategoriesTree =>
            ThingStores.ToDictionary(x => x.Id, x => x.Categories != null && x.Categories.Any() ? ThingCategoryViewModel.Get(x.Categories) : new List<ThingCategoryViewModel>());

        public static IList<ThingMark> ThingMarks => _thingMarks ?? (_thingMarks = Service.GetThingMarks());

        public static IList<ThingParameter> ThingParameters => _thingParameters ?? (_thingParameters = Service.GetThingParameters());

        public static IList<Auction> Auctions => _auctions ?? (_auctions = Service.GetAuctions());

        public static IList<PaymentForm> PaymentForms => _paymentForms ?? (_paymentForms = Service.GetPaymentForms());

        public static IList<CorrectionReason> CorrectionReasons => _correctionReasons ?? (_correctionReasons = Service.GetCorrectionReasons());

        public static IList<ReportSet> ReportSets => _reportSets ?? (_reportSets = Service.GetReportSets());

        /// <summary>
        /// Forwards PaymentForm.DeliveryTypes directly; Reset has no effect on it.
        /// </summary>
        public static IDictionary<int, string> DeliveryKinds => PaymentForm.DeliveryTypes;

        /// <summary>Makes the point with the given id current and reads everything again.</summary>
        public static void SetPoint(int id)
        {
            // _pointId is not cleared by Reset, so the chosen point stays current until SetPoint
            // is called again.
            _pointId = id;
            Reset();
        }

        public static void Reset()
        {
            _pawnshop = null;
            ResetSettings();
            ResetThingStores();
            ResetPaymentForms();
            ResetCorrectionReasons();
            ResetReportSets();
            // These three caches have no reset method of their own and are cleared only here.
            _thingMarks = null;
            _thingParameters = null;
            _auctions = null;
        }

        public static void ResetSettings() => _settings = null;

        public static void ResetThingStores() => _thingStores = null;

        public static void ResetPaymentForms() => _paymentForms = null;

        public static void ResetCorrectionReasons() => _correctionReasons = null;

        public static void ResetReportSets() => _reportSets = null;
    }
}
