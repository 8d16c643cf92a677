/*
 * Links a customer to a contract as its guarantor; the second constructor attaches the contract up
 * front.
 */
using System;
using Ellenia.Core.Services.Model.Customers;

namespace Ellenia.Pawnshop.Services.Model.Contracts
{
	[Serializable]
	public class Guarantor
	{
		public Guarantor()
		{
		}

		public Guarantor(Contract contract)
		{
			Contract = contract;
		}

		public int Id { get; set; }
		public Customer Customer { get; set; }
		public Contract Contract { get; set; }
	}
}
