/*
 * Holds the search filter for items in the pawnshop store and turns it into query criteria. Most
 * filter values are plain fields set through the base class's SetProperty. BuildCriterions starts
 * from the base list, adds one criterion for each active filter and appends a matching label to
 * CriterionDescription. ClearCriterions sets the filters back to the same defaults the constructor
 * uses. Copy builds a second model with the same filter values.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.Model.Common;
using Ellenia.Core.Services.Model.Criteria;
using Ellenia.Pawnshop.Gui.Model.Common;
using Ellenia.Pawnshop.Gui.Model.Store;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Contracts;

namespace Ellenia.Pawnshop.Gui.Model
{
    /// <summary>
    /// Фильтр поиска по складу.
    /// </summary>
    public class StoreFilterModel : PointFilterModel
    {
        /// <summary>
        /// Статусы
        /// </summary>
        public IDictionary<int, string> Statuses { get; set; }

        /// <summary>
        /// Категории
        /// </summary>
        public IList<ThingCategoryViewModel> ThingCategories { get { return Global.ThingCategoriesTree[1]; } }

        /// <summary>
        /// Состояния в терминах существующих значений
        /// </summary>
        public IDictionary<int, string> ThingTypes
        {
            // Builds a new dictionary on every read. Key 0 has an empty label and means no filter,
            // which matches the ThingType > 0 check in BuildCriterions. BuildCriterions also looks
            // up the chosen label here, so a selected ThingType is expected to be one of these
            // keys.
            get
            {
                return new Dictionary<int, string>
                           {
                               {0, ""}, {1, "Nowy"}, {2, "Używany"}
                           };
            }
        }

        /// <summary>
        /// Backing value for ThingType. Zero leaves the Type column unfiltered.
        /// </summary>
        private int _thingType;

        /// <summary>
        /// Тип товара
        /// </summary>
        public int ThingType { get { return _thingType; } set { SetProperty(ref _thingType, value, () => ThingType); } }

        /// <summary>
        /// Дополнительные обозначения
        /// </summary>
        public IList<ThingMark> ThingAdditionalMarks { get { return Global.ThingMarks; } }

        /// <summary>
        /// Id of the additional mark. Zero means no filter. A positive value is matched against the
        /// IdMark column.
        /// </summary>
        private int _idMark;

        /// <summary>
        /// Иднетификатор дополнительных обозначений
        /// </summary>
        public int IdMark { get { return _idMark; } set { SetProperty(ref _idMark, value, () => IdMark); } }

        /// <summary>
        /// The constructor and ClearCriterions set this to -1, which means no filter. Values 0 and
        /// 1 are both real filters and match the ThingMarks keys.
        /// </summary>
        private int _mark;

        /// <summary>
        /// Стан
        /// </summary>
        public int Mark { get { return _mark; } set { SetProperty(ref _mark, value, () => Mark); } }

        /// <summary>
        /// Zero or a negative value adds no status criterion. Values 10 to 16 are special choices
        /// that BuildCriterions turns into compound criteria; other values are compared with the
        /// Status column directly.
        /// </summary>
        private int _status;

        /// <summary>
        /// Статус
        /// </summary>
        public int Status { get { return _status; } set { SetProperty(ref _status, value, () => Status); } }

        /// <summary>
        /// Chooses which date column FromDate and ToDate apply to: 0 is InDate and 1 is
        /// AlienationDate.
        /// </summary>
        private int _periodType;

        /// <summary>
        /// Вариант периода
        /// </summary>
        public int PeriodType { get { return _periodType; } set { SetProperty(ref _periodType, value, () => PeriodType); } }

        /// <summary>
        /// The keys match the PeriodType switch in BuildCriterions, and the labels are the same
        /// text that goes into the criterion description.
        /// </summary>
        public IDictionary<int, string> PeriodTypes
        {
            get
            {
                return new Dictionary<int, string>
                           {
                               { 0, "Data umowy" },
                               { 1, "Data przejęcia" },
                           };
            }
        }

        /// <summary>
        /// The -1 entry with an empty label stands for "no filter". BuildCriterions looks up Mark
        /// here only when it is 0 or greater.
        /// </summary>
        public IDictionary<int, string> ThingMarks
        {
            get
            {
                return new Dictionary<int, string>
                {
                    { -1, "" },
                    { 1, "Wyróżnione" },
                    { 0, "Niewyróżnione" },
                };
            }
        }


        /// <summary>
        /// Lower bound on the chosen period column, including that moment.
        /// </summary>
        private DateTime? _fromDate;

        /// <summary>
        /// Начало периода
        /// </summary>
        public DateTime? FromDate { get { return _fromDate; } set { SetProperty(ref _fromDate, value, () => FromDate); } }

        /// <summary>
        /// BuildCriterions compares against the day after this date with a strict less-than. A
        /// midnight value therefore still includes the whole chosen day.
        /// </summary>
        private DateTime? _toDate;

        /// <summary>
        /// Конец периода
        /// </summary>
        public DateTime? ToDate { get { return _toDate; } set { SetProperty(ref _toDate, value, () => ToDate); } }

        /// <summary>
        /// Null, or an Id of 0 or less, leaves the category unfiltered.
        /// </summary>
        private ThingCategoryViewModel _category;

        /// <summary>
        /// Категория
        /// </summary>
        public ThingCategoryViewModel Category { get { return _category; } set { SetProperty(ref _category, value, () => Category); } }

        /// <summary>
        /// The same text is matched with MultiLike against Description, MoreDescription, Identifier
        /// and Barcode.
        /// </summary>
        private string _description;

        /// <summary>
        /// Поиск по ключевым словам
        /// </summary>
        public string Description { get { return _description; } set { SetProperty(ref _description, value, () => Description); } }

        /// <summary>
        /// Item ids to leave out through NOT IN. Null skips the criterion, and no label is added to
        /// the description.
        /// </summary>
        private int[] _excludes;

        public int[] Excludes { get { return _excludes; } set { SetProperty(ref _excludes, value, () => Excludes); } }

        /// <summary>
        /// Matched through DocNumberCriterion. A null, empty or whitespace-only value is ignored.
        /// </summary>
        private string _contractNo;

        /// <summary>
        /// Номер договора
        /// </summary>
        public string ContractNo { get { return _contractNo; } set { SetProperty(ref _contractNo, value, () => ContractNo); } }

        /// <summary>
        /// Запрет на ввод номера договора (нужен для кастомизаций без поля Contract)
        /// </summary>
        public bool DisableContractNo { get; set; }

        /// <summary>
        /// Auctions the user can pick from. Picked items become a pattern matched against the three
        /// auction columns.
        /// </summary>
        private AuctionViewModel _auction;

        public AuctionViewModel Auction { get { return _auction; } set { SetProperty(ref _auction, value, () => Auction); } }

        private MultiCheckViewModel _thingParameters;

        /// <summary>
        /// Item parameters the user can pick from. Picked items become a pattern matched against
        /// the Parameters column.
        /// </summary>
        public MultiCheckViewModel ThingParameters
        {
            get { return _thingParameters; }
            set { SetProperty(ref _thingParameters, value, () => ThingParameters); }
        }

        #region Критерии

        /// <summary>
        /// Builds the status list with GetStatuses and passes it to the protected constructor.
        /// </summary>
        public StoreFilterModel()
            : this(GetStatuses())
        {
        }

        /// <summary>
        /// Sets the "no filter" defaults: Status 0 and Mark -1. It also builds new pick lists from
        /// Global.Auctions and Global.ThingParameters.
        /// </summary>
        protected StoreFilterModel(IDictionary<int, string> statuses)
        {
            Status = 0;
            Statuses = statuses;
            Mark = -1;
            Auction = new AuctionViewModel(Global.Auctions, null);
            // Each parameter becomes a tuple of its Id and its Description twice, one Description
            // for each text slot of the tuple.
            ThingParameters = new MultiCheckViewModel(Global.ThingParameters.Select(x => new Tuple<int, string, string>(x.Id, x.Description, x.Description)).ToList(), null);
        }

        /// <summary>
        /// Copies Thing.Statuses without key 4, then adds the empty -1 entry and the special keys
        /// 11 to 16. Dictionary.Add throws on a duplicate key, so Thing.Statuses must not already
        /// use any of these keys.
        /// </summary>
        protected static IDictionary<int, string> GetStatuses()
        {
            var statuses = Thing.Statuses.Where(x => x.Key != 4).ToDictionary(x => x.Key, y => y.Value);

            statuses.Add(-1, "");
            statuses.Add(11, "Do sprzedaży (bez odkupu)");
            statuses.Add(12, "Wystawione na aukcji");
            statuses.Add(13, "Nie wystawione na aukcji");
            statuses.Add(14, "Wymagana aukcja");

            // Key 15 is offered only when the sales settings give a positive obsolete margin.
            if (Global.Settings.SalesObsoleteMargin > 0)
            {
                statuses.Add(15, "Zalegające na magazynie");
            }

            statuses.Add(16, "Zablokowane");

            return statuses;
        }

        /// <summary>
        /// Each active filter adds one criterion and appends a label that starts with two spaces to
        /// CriterionDescription, so the labels follow one another in that order.
        /// </summary>
        public override IList<ICriterion> BuildCriterions()
        {
            var criteria = base.BuildCriterions();

            // Added on every call, whatever the other filters are.
            criteria.Add(Expression.Eq("IdStore", 1)); // Только товары в магазине

            if (!string.IsNullOrWhiteSpace(ContractNo))
            {
                criteria.Add(DocNumberCriterion("ContractNo", ContractNo));
                CriterionDescription += string.Format("  Numer umowy: {0}", ContractNo);
            }

            if (Category != null && Category.Id > 0)
            {
                criteria.Add(Expression.Or(Expression.Eq("Category", Category.Id), Expression.Eq("CategoryParent", Category.Id))); // И родительская категория тоже, так как на данный момент нет связи по parent потому что это значение может отсутствовать (не у всех категорий есть parent)

                // The label comes from the first entry with the same Id in ThingCategories. If
                // none matches, the label is empty.
                CriterionDescription += string.Format("  Kategoria: {0}",
                    ThingCategories.Where(x => x.Id == Category.Id).Select(x => x.FullDescription).FirstOrDefault());
            }

            if (Status > 0)
            {
                // Both 10 and 11 match statuses 1, 3 and 5. Their label lists those three names
                // from Statuses instead of the chosen key.
                if (Status == 10 || Status == 11)
                {
                    criteria.Add(Expression.In("Status", new[] { 1, 3, 5 }));
                    CriterionDescription += string.Format("  Status: {0}, {1}, {2}", Statuses[1], Statuses[3], Statuses[5]);
                }
                else
                {
                    if (Status == 12) // Выставленные на аукцион
                    {
                        // An item counts as put up for auction when at least one of its three
                        // auction columns is not null.
                        criteria.Add(Expression.Or(Expression.Or(Expression.IsNotNull("Auctions1"), Expression.IsNotNull("Auctions2")), Expression.IsNotNull("Auctions3")));
                    }
                    else if (Status == 13) // Невыставленные на аукцион
                    {
                        // Критерия [Auctions] Null оказалась крайне медленной поэтому пришлось обойтись AND'ом
                        criteria.Add(
                            Expression.And(
                                Expression.And(
                                    Expression.IsNull("Auctions1"),
                                    Expression.IsNull("Auctions2")),
                                Expression.IsNull("Auctions3")));
                    }
                    else if (Status == 14) // Требует аукциона
                    {
                        criteria.Add(Expression.Eq("AuctionRequired", true));
                    }
                    else if (Status == 15)
                    {
                        // For example, a margin of 30 gives the day 30 days before today. Items
                        // match if their AlienationDate is before that day, or if AlienationDate
                        // is null and InDate is before it.
                        var date = DateTime.Today.AddDays(-StoreView.ObsoleteMargin);
                        criteria.Add(
                            Expression.And(
                                Expression.Not(Expression.In("Status", new[] { 2, 6, 8, 9 })), // Исключены статусы, выходящие за пределы диапазона
                                Expression.Or(
                                    Expression.Lt("AlienationDate", date), // После полного редактирования товара дата каждый раз теперь будет обновляться, но на случай остальных вариантов пробуем также по InDate
                                    Expression.And(Expression.IsNull("AlienationDate"), Expression.Lt("InDate", date))
                                    )));
                    }
                    else if (Status == 16)
                    {
                        criteria.Add(Expression.Eq("Block", true));
                    }
                    else
                    {
                        criteria.Add(Expression.Eq("Status", Status));
                    }

                    // Statuses[Status] throws KeyNotFoundException for a key missing from the
                    // dictionary, so Status must be a key in Statuses.
                    CriterionDescription += string.Format("  Status: {0}", Statuses[Status]);
                }
            }

            if (!string.IsNullOrEmpty(Description))
            {
                // The text matches if any one of the four columns matches, because the MultiLike
                // checks are joined with OR.
                var expression = Expression.Or(Expression.MultiLike("Description", Description), Expression.Or(Expression.MultiLike("MoreDescription", Description),
                    Expression.Or(Expression.MultiLike("Identifier", Description), Expression.MultiLike("Barcode", Description))));

                criteria.Add(expression);
                CriterionDescription += string.Format("  Opis: {0}", Description);
            }

            if (Excludes != null)
            {
                criteria.Add(Expression.Not(Expression.In("Id", Excludes)));
            }

            string periodField = null;
            string periodDescription = null;
            switch (PeriodType)
            {
                case 0:
                    periodField = "InDate";
                    periodDescription = "Data umowy";
                    break;
                case 1:
                    periodField = "AlienationDate";
                    periodDescription = "Data przejęcia";
                    break;
            }

            if (FromDate != null)
            {
                // Ge keeps items from the FromDate moment onward.
                criteria.Add(Expression.Ge(periodField, FromDate.Value));
                CriterionDescription += string.Format("  {0} od: {1}", periodDescription, FromDate.Value.ToShortDateString());
            }

            if (ToDate != null)
            {
                // For example, a ToDate at midnight becomes less-than midnight of the next day.
                criteria.Add(Expression.Lt(periodField, ToDate.Value.AddDays(1)));
                CriterionDescription += string.Format("  {0} do: {1}", periodDescription, ToDate.Value.ToShortDateString());
            }

            if (ThingType > 0)
            {
                criteria.Add(Expression.Eq("Type", ThingType));
                CriterionDescription += string.Format("  Rodzaj towaru: {0}", ThingTypes[ThingType]);
            }

            // Uses >= so that 0 is a real filter; only -1 is skipped.
            if (Mark >= 0)
            {
                criteria.Add(Expression.Eq("Mark", Mark));
                CriterionDescription += string.Format("  Stan: {0}", ThingMarks[Mark]);
            }

            if (IdMark > 0)
            {
                criteria.Add(Expression.Eq("IdMark", IdMark));
                // The null-conditional operator leaves the label empty when no mark has this Id.
                CriterionDescription += string.Format("  Dodatkowe oznaczenie: {0}", ThingAdditionalMarks.FirstOrDefault(x => x.Id == IdMark)?.Description);
            }

            if (Auction.SelectedItems.Any())
            {
                // Each selected auction id is wrapped in semicolons and the ids are joined with
                // "|". For ids 3 and 7 the pattern is ";3;|;7;". The same pattern is checked
                // against all three auction columns.
                var str = ';' + string.Join(";|;", Auction.SelectedItems.Select(x => x.Id)) + ';';
                // An item matches if any of the three auction columns matches the pattern.
                criteria.Add(Expression.Or(Expression.Or(Expression.MultiLike("Auctions1", str), Expression.MultiLike("Auctions2", str)), Expression.MultiLike("Auctions3", str)));
                // The label uses the pick list's Display text, not the ids.
                CriterionDescription += string.Format("  Aukcje: {0}", Auction.Display);
            }

            if (ThingParameters.SelectedItems.Any())
            {
                // Selected parameters use the same pattern as auctions. For ids 2 and 5 the
                // pattern is ";2;|;5;".
                criteria.Add(Expression.MultiLike("Parameters", ';' + string.Join(";|;", ThingParameters.SelectedItems.Select(x => x.Id)) + ';'));
                // The label uses the pick list's Display text for the chosen parameters.
                CriterionDescription += string.Format("  Parametry towaru: {0}", ThingParameters.Display);
            }

            return criteria;
        }

        /// <summary>
        /// Sets each filter back to the constructor's defaults and builds new pick lists so that
        /// earlier selections are dropped. The base class is cleared last. Excludes and
        /// DisableContractNo are not reset here.
        /// </summary>
        public override void ClearCriterions()
        {
            PeriodType = 0;
            FromDate = null;
            ToDate = null;
            IdMark = 0;
            ThingType = 0;
            Status = 0;
            Category = null;
            Description = null;
            ContractNo = null;
            Mark = -1;
            Auction = new AuctionViewModel(Global.Auctions, null);
            ThingParameters = new MultiCheckViewModel(Global.ThingParameters.Select(x => new Tuple<int, string, string>(x.Id, x.Description, x.Description)).ToList(), null);
            base.ClearCriterions();
        }

        /// <summary>
        /// Passes the existing Statuses to the protected constructor, so GetStatuses does not run
        /// again. The Auction and ThingParameters built by that constructor are then replaced with
        /// this model's values. Excludes and DisableContractNo are not copied.
        /// </summary>
        public StoreFilterModel Copy()
        {
            return new StoreFilterModel(Statuses)
            {
                PeriodType = PeriodType,
                FromDate = FromDate,
                ToDate = ToDate,
                IdMark = IdMark,
                ThingType = ThingType,
                Status = Status,
                Category = Category,
                Description = Description,
                ContractNo = ContractNo,
                Mark = Mark,
                Auction = Auction,
                ThingParameters = ThingParameters
                
            };
        }

        #endregion
    }
}
