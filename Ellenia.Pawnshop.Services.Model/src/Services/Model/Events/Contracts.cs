using System;
using System.Linq;

using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Security;
using Ellenia.Pawnshop.Services.Model.Store;

namespace Ellenia.Pawnshop.Services.Model.Events
{
	#region ContractSummaryView

	/// <summary>
	/// Обобщени данни за договорите за заем и покупка.
	/// </summary>
	[Serializable]
	public class ContractSummaryView
	{
		/// <summary>
		/// Състояние.
		/// </summary>
		public int Status { get; set; }
		/// <summary>
		/// Признак за удължени за заем или рекасиран за покупка.
		/// </summary>
		public bool Prolonged { get; set; }
		/// <summary>
		/// Броя договори.
		/// </summary>
		public int Count { get; set; }		
		/// <summary>
		/// Заета сума / сума на продажна цена.
		/// </summary>
		public decimal Amount { get; set; }		
	}
	#endregion

	#region EmployeeSettlementView

	/// <summary>
	/// Оперативен отчет на служител.
	/// </summary>
	[Serializable]
	public class EmployeeSettlementView
	{
		#region Properties

		/// <summary>
		/// Филиал, в който е извършена операцията.
		/// </summary>
        public int IdCompany { get; set; }
		/// <summary>
		/// Изпълнител.
		/// </summary>
		public string UserSymbol { get; set; }
		/// <summary>
		/// Дата.
		/// </summary>
		public DateTime Date { get; set; }

		/// <summary>
		/// Сума на взетите заеми.
		/// </summary>
		public decimal? LoanAmount { get; set; }
		/// <summary>
		/// Сума на закупени артикули.
		/// </summary>
		public decimal? PurchaseAmount { get; set; }
		/// <summary>
		/// Сума на внесени артикули.
		/// </summary>
		public decimal? InternalAmount { get; set; }

		/// <summary>
		/// Сума на плащанията по заеми.
		/// </summary>
		public decimal? LoanPaymentAmount { get; set; }
		/// <summary>
		/// Сума на плащанията по закупени артикули.
		/// </summary>
		public decimal? PurchasePaymentAmount { get; set; }

		/// <summary>
		/// Сума на продажбите по заеми.
		/// </summary>
		public decimal? LoanSaleAmount { get; set; }
		/// <summary>
		/// Сума на продажбите на закупени артикули.
		/// </summary>
		public decimal? PurchaseSaleAmount { get; set; }
		/// <summary>
		/// Сума на продажбите на внесени артикули.
		/// </summary>
		public decimal? InternalSaleAmount { get; set; }

		#endregion

		#region Methods

		/// <summary>
		/// Сравнява обекти с този екземпляр.
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool Equals(object obj)
		{
			// Equality compares only the branch and the performer, so two rows for different dates
			// or with different amounts are equal. Hash-based collections and Distinct therefore
			// keep one row per branch and performer, and the Date and amount fields do not count.
			var esv = obj as EmployeeSettlementView;

            // UserSymbol is compared with the string equality operator, so two null symbols are
            // equal here.
            return esv != null && esv.IdCompany == this.IdCompany && esv.UserSymbol == this.UserSymbol;
		}

		/// <summary>
		/// Хеш код на типа.
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
            // Must hash exactly the fields that Equals compares, or equal rows could land in
            // different buckets. UserSymbol.GetHashCode throws when UserSymbol is null, even
            // though Equals accepts two nulls, so a row used as a dictionary key or in Distinct
            // needs a symbol.
            return HashCodeHelper.Get(new int[] { this.IdCompany, this.UserSymbol.GetHashCode() });
		}

		#endregion
	}
	#endregion

	#region EmployeeSettlementGroupedView

	/// <summary>
	/// Сп./ група на оперативен отчет на служител (групиран по изпълнител и клон) . Не е пълен оперативнен отчет!
	/// </summary>
	[Serializable]
	public class EmployeeSettlementGroupedView
	{
		#region Properties

		/// <summary>
		/// Идентификатор на фирмата.
		/// </summary>
        public int IdCompany { get; set; }
		/// <summary>
		/// Потребител.
		/// </summary>
		public string UserSymbol { get; set; }

		/// <summary>
		/// Брой на взетите заеми.
		/// </summary>
		public int? LoanCount { get; set; }
		/// <summary>
		/// Сума на взетите заеми.
		/// </summary>
		public decimal? LoanAmount { get; set; }

		/// <summary>
		/// Брой на закупените автикули.
		/// </summary>
		public int? PurchaseCount { get; set; }
		/// <summary>
		/// Сума на закупени артикули.
		/// </summary>
		public decimal? PurchaseAmount { get; set; }
		/// <summary>
		/// Брой на внесените автикули.
		/// </summary>
		public int? InternalCount { get; set; }
		/// <summary>
		/// Сума на внесени артикули.
		/// </summary>
		public decimal? InternalAmount { get; set; }

		/// <summary>
		/// Брой на плащанията по заеми.
		/// </summary>
		public int? LoanPaymentCount { get; set; }
		/// <summary>
		/// Сума на плащанията по заеми.
		/// </summary>
		public decimal? LoanPaymentAmount { get; set; }

		/// <summary>
		/// Брой на плащанията по закупени артикули.
		/// </summary>
		public int? PurchasePaymentCount { get; set; }
		/// <summary>
		/// Сума на плащанията по закупени артикули.
		/// </summary>
		public decimal? PurchasePaymentAmount { get; set; }

		/// <summary>
		/// Брой на продажбите по заеми.
		/// </summary>
		public int? LoanSaleCount { get; set; }
		/// <summary>
		/// Сума на продажбите по заеми.
		/// </summary>
		public decimal? LoanSaleAmount { get; set; }

		/// <summary>
		/// Брой на продажбите на закупени артикули.
		/// </summary>
		public int? PurchaseSaleCount { get; set; }
		/// <summary>
		/// Сума на продажбите на закупени артикули.
		/// </summary>
		public decimal? PurchaseSaleAmount { get; set; }

		/// <summary>
		/// Брой на продажбите на внесени артикули.
		/// </summary>
		public int? InternalSaleCount { get; set; }
		/// <summary>
		/// Сума на продажбите на внесени артикули.
		/// </summary>
		public decimal? InternalSaleAmount { get; set; }

		#endregion
	}
	#endregion

	
	#region RefundView

	/// <summary>
	/// Преглед на възстановяванията.
	/// </summary>
	[Serializable]
	public class RefundView
	{	
		#region Properties

		/// <summary>
		/// Уникален % (клонирани).
		/// </summary>
		public int Id { get; set; }
		/// <summary>
		/// Филиал (клонирани).
		/// </summary>
        public int IdCompany { get; set; }
		/// <summary>
		///  Идентификатор.
		/// </summary>
		public int? IdContract { get; set; }

		/// <summary>
		///  Дата.
		/// </summary>
		public DateTime? Date { get; set; }
		/// <summary>
		/// Номер - комбинация от Номер, Серия и тип документи.
		/// </summary>
		public Number RefundNo { get; set; }
		/// <summary>
		/// Форма на плащане.
		/// </summary>
		public int? PaymentForm { get; set; }
		/// <summary>
		/// Форма на плащане за печат.
		/// </summary>
		public string PaymentFormDesc
		{
			// The print text is worked out again on every read from PaymentForm, so it never goes
			// stale when the form changes. It is null when no payment form is set, and the lookup
			// runs only when a value is present.
			get { return PaymentForm == null ? null : Ellenia.Pawnshop.Services.Model.Store.PaymentForm.GetPaymentFormDesc(PaymentForm.Value); }
		}

		/// <summary>
		/// Дата на договора.
		/// </summary>
		public DateTime? ContractDate { get; set; }	
		/// <summary>
		/// Номер на договора - комбинация от Номер, Серия и тип документи.
		/// </summary>
		public Number ContractNo { get; set; }
		/// <summary>
		/// Клиент.
		/// </summary>
		public string Customer { get; set; }
		/// <summary>
		/// изостава.
		/// </summary>
		public decimal? LoanArrears { get; set; }
		/// <summary>
		/// Продажна цена.
		/// </summary>
		public decimal? Sale { get; set; }
		/// <summary>
		/// Погасена част от продажната цена.
		/// </summary>
		public decimal? SaleSettled { get; set; }
		/// <summary>
		/// Дължим остатък.
		/// </summary>
		public decimal? SaleToSettle { get; set; }  
		/// <summary>
		/// Излишък.
		/// </summary>
		public decimal Surplus { get; set; }	
		/// <summary>
		/// Комисионна за маркета.
		/// </summary>
		public decimal SurplusFee { get; set; } 	
		/// <summary>
		/// възстановена сума.
		/// </summary>
		public decimal Refund { get; set; }
		/// <summary>
		/// Баланс.
		/// </summary>
		public decimal? Balance { get; set; }

		#endregion
	}
	#endregion

	#region AccountingContractView

	/// <summary>
	/// Преглед на договорите за счетоводен отчет.
	/// </summary>
	[Serializable]
	public class AccountingContractView
	{	
		#region Properties

		/// <summary>
		/// Уникален % (клонирани).
		/// </summary>
		public int Id { get; set; }
		/// <summary>
		/// Филиал (клонирани).
		/// </summary>
        public int IdCompany { get; set; }

		/// <summary>
		///  Дата.
		/// </summary>
		public DateTime? Date { get; set; }

		/// <summary>
		/// Номер - комбинация от Номер, Серия и тип документи.
		/// </summary>
		public Number ContractNo { get; set; }
		/// <summary>
		/// Падеж.
		/// </summary>
		public DateTime? DueDate { get; set; }

		/// <summary>
		/// Идентификатор на клиента.
		/// </summary>
		public int IdCustomer { get; set; }
		/// <summary>
		/// Клиент.
		/// </summary>
        private string _customer;
		/// <summary>
		/// Only the getter is checked, so serialized or copied instances carry the unchecked name
		/// in the backing field.
		/// </summary>
		public string Customer
		{
            // The stored name is passed through the personal data access check for IdCustomer on
            // every read, so callers get whatever AuthorizedAccess returns, not the raw name.
            // IdCustomer should be set before the name is read, because the check uses its current
            // value. A null name skips the check and stays null.
            get { return _customer == null ? null : PersonalDataAccess.AuthorizedAccess(_customer, IdCustomer); }
            // The setter stores the raw value unchecked, so the check happens only when the name
            // is read, under the access rights in force at that moment.
            set { _customer = value; }
		}

		/// <summary>
		/// Взета сума.
		/// </summary>
		public decimal? Amount { get; set; }
		/// <summary>
		/// Начислен лихвен остатък.
		/// </summary>
		public decimal? Costs { get; set; }
		
		/// <summary>
		/// Дата на отчетено отчуждаване.
		/// </summary>
		public DateTime? AlienationDate { get; set; }
		/// <summary>
		/// Дата на продажба.
		/// </summary>
		public DateTime? SaleDate { get; set; }
		/// <summary>
		/// Дата на плащане.
		/// </summary>
		public DateTime? PaidDate { get; set; }
		/// <summary>
		/// Дата на възстановяване.
		/// </summary>
		public DateTime? RefundDate { get; set; }

        /// <summary>
        /// Надценка при продажба.
        /// </summary>
        public decimal? SaleProfit { get; set; }
        /// <summary>
		/// Сума при продажба.
		/// </summary>
		public decimal? SaleAmount { get; set; }

		/// <summary>
		/// Текстово описание на залога
		/// </summary>
		public string Things { get; set; }
		/// <summary>
		/// Текстово описание на категориите на залога
		/// </summary>
        public string Categories { get; set; }
		/// <summary>
		/// Сума при плащане.
		/// </summary>
		public decimal? PaidAmount { get; set; }
		/// <summary>
		/// Лихва при плащане.
		/// </summary>
		public decimal? Interest { get; set; }
		/// <summary>
		/// Начална такса при плащане.
		/// </summary>
		public decimal? InitialFee { get; set; }
		/// <summary>
		/// Процент при плащане.
		/// </summary>
		public decimal? Charges { get; set; }
		/// <summary>
		/// Фиксирани разходи при плащане.
		/// </summary>
		public decimal? FixedCosts { get; set; }
		/// <summary>
		/// Такса за просрочване.
		/// </summary>
		public decimal? LatePaymentFee { get; set; }

		/// <summary>
		/// Излишък при продажба.
		/// </summary>
		public decimal? Surplus { get; set; }
		/// <summary>
		/// Комисионна при продажба.
		/// </summary>
		public decimal? SurplusFee { get; set; }
		/// <summary>
		/// Възстановена сума.
		/// </summary>
		public decimal? Refund { get; set; }

		/// <summary>
		/// Общо разходи при плащане.
		/// </summary>
		public decimal? TotalCosts { get { return FixedCosts + Charges + InitialFee + Interest + LatePaymentFee; } }
		/// <summary>
		/// Общо плащания при плащане.
		/// </summary>
		public decimal? TotalPayment { get { return PaidAmount + TotalCosts; } }
		/// <summary>
		/// Общо печалба от плащането
		/// </summary>
		public decimal? TotalProfit { get { return SaleProfit + TotalCosts + SurplusFee - Refund; } }

		#endregion
	}
	#endregion

	#region AccountingLoansView

	/// <summary>
	/// Преглед на движение на заеми за счетоводен отчет.
	/// </summary>
	[Serializable]
	public class AccountingLoansView
	{	
		#region Properties

		/// <summary>
		/// Уникален % (клонирани).
		/// </summary>
		public int Id { get; set; }
		/// <summary>
		/// Филиал (клонирани).
		/// </summary>
        public int IdCompany { get; set; }

		/// <summary>
		/// Идентификатор на клиента.
		/// </summary>
		public int IdCustomer { get; set; }

		/// <summary>
		///  Дата.
		/// </summary>
		public DateTime? Date { get; set; }

		/// <summary>
		/// Основание.
		/// </summary>
		public string Description { get; set; }
		/// <summary>
		/// Номер на документ - комбинация от Номер, Серия и тип документи.
		/// </summary>
		public Number DocumentNo { get; set; }

		/// <summary>
		/// Сума.
		/// </summary>
		public decimal? Loans { get; set; }
		/// <summary>
		/// Лихва - нето.
		/// </summary>
		public decimal? InterestNet { get; set; }
		/// <summary>
		/// Лихва - ДДС.
		/// </summary>
		public decimal? InterestVat { get; set; }
		/// <summary>
		/// Лихва с ДДС.
		/// </summary>
		public decimal? Interest { get { return InterestNet + InterestVat; } }
		/// <summary>
		/// Начална такса - нето.
		/// </summary>
		public decimal? InitialFeeNet { get; set; }
		/// <summary>
		/// Начална такса - ДДС.
		/// </summary>
		public decimal? InitialFeeVat { get; set; }
		/// <summary>
		/// Начална такса с ДДС.
		/// </summary>
		public decimal? InitialFee { get { return InitialFeeNet + InitialFeeVat; } }
		/// <summary>
		/// Процент - нето.
		/// </summary>
		public decimal? ChargesNet { get; set; }
		/// <summary>
		/// Процент - ДДС.
		/// </summary>
		public decimal? ChargesVat { get; set; }
		/// <summary>
		/// Процент с ДДС.
		/// </summary>
		public decimal? Charges { get { return ChargesNet + ChargesVat; } }
		/// <summary>
		/// Фиксирани разходи - нето.
		/// </summary>
		public decimal? FixedCostsNet { get; set; }
		/// <summary>
		/// Фиксирани разходи - ДДС.
		/// </summary>
		public decimal? FixedCostsVat { get; set; }
		/// <summary>
		/// Фиксирани разходи с ДДС.
		/// </summary>
		public decimal? FixedCosts { get { return FixedCostsNet + FixedCostsVat; } }
		/// <summary>
		/// Такса за просрочване - нето.
		/// </summary>
		public decimal? LatePaymentFeeNet { get; set; }
		/// <summary>
		/// Такса за просрочване - ДДС.
		/// </summary>
		public decimal? LatePaymentFeeVat { get; set; }
		/// <summary>
		/// Такса за просрочване с ДДС.
		/// </summary>
		public decimal? LatePayment { get { return LatePaymentFeeNet + LatePaymentFeeVat; } }

		/// <summary>
		/// Общо разходи с ДДС.
		/// </summary>
		public decimal? TotalCosts { get { return Sum(FixedCostsNet, FixedCostsVat, ChargesNet, ChargesVat, InitialFeeNet, InitialFeeVat, InterestNet, InterestVat, LatePaymentFeeNet, LatePaymentFeeVat); } }
		/// <summary>
		/// Общо разходи - нето.
		/// </summary>
		public decimal? TotalCostsNet { get { return Sum(FixedCostsNet, ChargesNet, InitialFeeNet, InterestNet, LatePaymentFeeNet); } }
		/// <summary>
		/// Общо разходи - ДДС.
		/// </summary>
		public decimal? TotalCostsVat { get { return Sum(FixedCostsVat, ChargesVat, InitialFeeVat, InterestVat, LatePaymentFeeVat); } }

		/// <summary>
		/// Транфер - нето.
		/// </summary>
		public decimal? ShiftNet { get; set; }
		/// <summary>
		/// Транфер - ДДС.
		/// </summary>
		public decimal? ShiftVat { get; set; }
		/// <summary>
		/// Транфер с ДДС.
		/// </summary>
		public decimal? Shift { get { return ShiftNet + ShiftVat; } }

		/// <summary>
		/// Отчуждаване - нето.
		/// </summary>
		public decimal? Alienation { get; set; }
		/// <summary>
		/// Продажби - нето.
		/// </summary>
		public decimal? Sales { get; set; }

		/// <summary>
		/// Печалба - нето.
		/// </summary>
		public decimal? ProfitNet { get; set; }
		/// <summary>
		/// Печалба - ДДС.
		/// </summary>
		public decimal? ProfitVat { get; set; }
		/// <summary>
		/// Печалба с ДДС.
		/// </summary>
		public decimal? Profit { get { return ProfitNet + ProfitVat; } }

		/// <summary>
		/// Излишък при продажба.
		/// </summary>
		public decimal? Surplus { get; set; }
		/// <summary>
		/// Комисионна при продажба.
		/// </summary>
		public decimal? SurplusFee { get; set; }
		/// <summary>
		/// Възстановена сума.
		/// </summary>
		public decimal? Refund { get; set; }

		/// <summary>
		/// Общо приходи / финансирания с ДДС.
		/// </summary>
		public decimal? Income { get { return Sum(Profit, TotalCosts, SurplusFee, -Refund, -Shift); } }
		/// <summary>
		/// Общо приходи / финансирания - нето.
		/// </summary>
		public decimal? IncomeNet { get { return Sum(ProfitNet, TotalCostsNet, SurplusFee, -Refund, -ShiftNet); } }
		/// <summary>
		/// Общо приходи / финансирания - ДДС.
		/// </summary>
		public decimal? IncomeVat { get { return Sum(ProfitVat, TotalCostsVat, -ShiftVat); } }

		/// <summary>
		/// Used by the income totals because plain addition of nullable decimals gives null when
		/// any term is null. A movement usually carries only some of the cost, shift or refund
		/// parts, and plain addition would then lose the whole income.
		/// </summary>
		private decimal? Sum(params decimal?[] amounts)
		{
			// Null only when every amount is null, so a row with no figures shows empty instead of
			// a zero total. Without this check, Sum over no values would return 0.
			if (!amounts.Any(a => a != null))
				return null;

			// Null amounts are skipped rather than propagated, so one missing component does not
			// blank the total. Example: Sum(10, null, -2) gives 8, while plain decimal? addition
			// of the same values gives null. The call sites negate Refund and Shift before passing
			// them, and negating a null stays null, so a missing refund or shift just drops out.
			return amounts.Where(a => a != null).Sum(a => a);
		}

		/// <summary>
		/// Признак за приходи.
		/// </summary>
		public bool IsIncome { get { return Income > 0; } }		

		#endregion
	}
	#endregion
}
