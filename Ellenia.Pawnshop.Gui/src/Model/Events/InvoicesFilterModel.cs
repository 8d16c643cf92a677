/*
 * Holds the invoice list filter values and turns them into query criteria. BuildCriterions starts
 * from the base period criteria and adds one criterion for each field that differs from its
 * no-filter value. It also appends that field's label to CriterionDescription, looked up in the
 * same dictionaries the form binds to. The no-filter values are -1 for VatType, PaymentForm and
 * DeliveryKind, 0 for DocType and OperationType, and null or empty for the two text fields. The
 * constructor and ClearCriterions restore these values, and Copy duplicates all nine filter
 * values.
 */
using System;
using System.Collections.Generic;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Store;
using Ellenia.Core.Services.Model.Criteria;
using Ellenia.Core.Gui.Model;
using Ellenia.Core.Gui.Extensions;

namespace Ellenia.Pawnshop.Gui.Model.Events
{
	public class InvoicesFilterModel : PeriodFilterModel
	{
		#region filtering properties

		private String _documentNo;
		public String DocumentNo
		{
			get { return _documentNo; }
			set { SetProperty(ref _documentNo, value, () => DocumentNo); }
		}

		private String _customer;
		public String Customer
		{
			get { return _customer; }
			set { SetProperty(ref _customer, value, () => Customer); }
		}

		private Int32 _operationType;
		public Int32 OperationType
		{
			get { return _operationType; }
			set { SetProperty(ref _operationType, value, () => OperationType); }
		}

		public IDictionary<Int32, String> OperationTypes
		{
			// Each of these getters builds a new dictionary on every access, keyed by the codes
			// stored in the matching property.
			get { return new Dictionary<Int32, String>() { { 0, "" }, { 1, "Sprzedaż" }, { 2, "Korekta" } }; }
		}

		private Int32 _vatType;
		public Int32 VatType
		{
			get { return _vatType; }
			set { SetProperty(ref _vatType, value, () => VatType); }
		}

		public IDictionary<Int32, String> VatTypes
		{
			get { return new Dictionary<Int32, String>() { { -1, "" }, { 0, "Od marży" }, { 1, "Od kwoty sprzedaży" }, { 2, "Odwrotne obciążenie" } }; }
		}

		private Int32 _docType;
		public Int32 DocType
		{
			get { return _docType; }
			set { SetProperty(ref _docType, value, () => DocType); }
		}

		public IDictionary<Int32, String> DocTypes
		{
			get { return new Dictionary<Int32, String>() { { 0, "" }, { 1, "Paragon" }, { 2, "Faktura" }, { 3, "Faktura do paragonu" }, { 4, "Faktura (z NIP)" } }; }
		}

		private Int32 _paymentForm;
		public Int32 PaymentForm
		{
			get { return _paymentForm; }
			set { SetProperty(ref _paymentForm, value, () => PaymentForm); }
		}

		public IDictionary<Int32, String> PaymentForms
		{
			get
			{
				// Copies the shared PaymentForm.PaymentForms into a new dictionary so the extra
				// entries never change the shared one. The initializer and Add throw if the source
				// already holds key 0, -10, -11 or -12.
				var dict = new Dictionary<int, string>(Pawnshop.Services.Model.Store.PaymentForm.PaymentForms) { { 0, "" } };
				dict.Add(-10, "");
				dict.Add(-11, "Wszystkie gotówkowe");
				dict.Add(-12, "Wszystkie bezgotówkowe");
				return dict;
			}
		}

		private Int32 _deliveryKind;
		public Int32 DeliveryKind
		{
			get { return _deliveryKind; }
			set { SetProperty(ref _deliveryKind, value, () => DeliveryKind); }
		}

		public IDictionary<Int32, String> DeliveryKinds
		{
			get { return new Dictionary<int, string>(Pawnshop.Services.Model.Store.PaymentForm.DeliveryTypes) { { 0, "" } }; }
		}
		#endregion

		public InvoicesFilterModel()
		{
			// -1 means no filter for these three properties. For VatType, 0 is a listed option, so
			// 0 cannot serve as no filter; DocType and OperationType keep the int default of 0.
			VatType = -1;
			PaymentForm = -1;
			DeliveryKind = -1;
		}

		public override IList<ICriterion> BuildCriterions()
		{
			IList<ICriterion> criterions = base.BuildCriterions();

			if (VatType != -1)
			{
				criterions.Add(Core.Services.Model.Criteria.Expression.Eq("Type", VatType));
				CriterionDescription += String.Format("  Sposób nal. VAT: {0}", VatTypes[VatType]);
			}
			if (PaymentForm != -1)
			{
				// -12 (all cashless) becomes Balance equal to 0, and -11 (all cash) becomes
				// Balance not equal to 0. Any other code filters PaymentForm by equality.
				switch (PaymentForm)
				{
					case -12:
						criterions.Add(Core.Services.Model.Criteria.Expression.Eq("Balance", 0m));
						break;
					case -11:
						criterions.Add(Core.Services.Model.Criteria.Expression.Not(Core.Services.Model.Criteria.Expression.Eq("Balance", 0m)));
						break;
					default:
						criterions.Add(Core.Services.Model.Criteria.Expression.Eq("PaymentForm", PaymentForm));
						break;
				};

				CriterionDescription += String.Format("  Forma płatności: {0}", PaymentForms[PaymentForm]);
			}
			if (DeliveryKind != -1)
			{
				criterions.Add(Core.Services.Model.Criteria.Expression.Eq("Delivery", DeliveryKind));
				CriterionDescription += String.Format("  Rodzaj dostawy: {0}", DeliveryKinds[DeliveryKind]);
			}

			if (DocType != 0)
			{
				// DocType 1 matches stored DocType 1, 3 or 4, and 2 matches 0 or 2. 3 matches any
				// invoice with a RelatedDate, which InvoiceToReceiptViewModel.OnSaving sets. 4
				// matches 0 or 2 with a non-null Nip.
				switch (DocType)
				{
					case 1:
						criterions.Add(Core.Services.Model.Criteria.Expression.In("DocType", new Int32[] { 1, 3, 4 }));
						break;
					case 2:
						criterions.Add(Core.Services.Model.Criteria.Expression.In("DocType", new Int32[] { 0, 2 }));
						break;
					case 3:
						criterions.Add(Core.Services.Model.Criteria.Expression.IsNotNull("RelatedDate"));
						break;
					case 4:
						criterions.Add(Core.Services.Model.Criteria.Expression.In("DocType", new Int32[] { 0, 2 }));
						criterions.Add(Core.Services.Model.Criteria.Expression.IsNotNull("Nip"));
						break;
				};

				CriterionDescription += String.Format("  Rodzaj dokumentu: {0}", DocTypes[DocType]);
			}
			if (!String.IsNullOrEmpty(Customer))
			{
				criterions.Add(Core.Services.Model.Criteria.Expression.MultiLike("Name", Customer));
				CriterionDescription += String.Format("  Nazwa klienta: {0}", Customer);
			}
			if (OperationType > 0)
			{
				// 1 keeps rows with no IdParent and 2 keeps those with one; higher values add no
				// criterion.
				switch (OperationType)
				{
					case 1:
						criterions.Add(Core.Services.Model.Criteria.Expression.IsNull("IdParent"));
						break;
					case 2:
						criterions.Add(Core.Services.Model.Criteria.Expression.IsNotNull("IdParent"));
						break;
				};

				CriterionDescription += String.Format("  Typ operacji : {0}", OperationTypes[OperationType]);
			}
			if (!String.IsNullOrEmpty(DocumentNo))
			{
				// The entered number matches either the invoice's own number or its
				// RelatedInvoiceNo, so an invoice for a receipt can be found by either number.
				criterions.Add(Core.Services.Model.Criteria.Expression.Or(DocNumberCriterion("InvoiceNo", DocumentNo), DocNumberCriterion("RelatedInvoiceNo", DocumentNo)));
				CriterionDescription += String.Format("  Numer faktury: {0}", DocumentNo);
			}

			return criterions;
		}

		public override void ClearCriterions()
		{
			base.ClearCriterions();
			// Restores the no-filter values the constructor sets, and also clears the dates and
			// the text fields.
			OperationType = 0;
			DocType = 0;
			VatType = -1;
			PaymentForm = -1;
			DeliveryKind = -1;

			FromDate = null;
			ToDate = null;
			Customer = null;
			DocumentNo = null;
		}

		public InvoicesFilterModel Copy()
		{
			// The object initializer runs after the constructor, so the copied values replace its
			// -1 defaults.
			return new InvoicesFilterModel()
			{
				DocType = DocType,
				VatType = VatType,
				PaymentForm = PaymentForm,
				OperationType = OperationType,
				DeliveryKind = DeliveryKind,
				FromDate = FromDate,
				ToDate = ToDate,
				Customer = Customer,
				DocumentNo = DocumentNo
			};
		}
	}
}
