using System;
using System.Collections.Generic;
using System.Linq;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Pawnshop.Services.Model.Store;

namespace Ellenia.Pawnshop.Gui.Model.Store
{
	/// <summary>
	/// The auctions to tick for a thing or for the store filter: every defined auction, with those
	/// whose ids stand in the ';'-separated list checked.
	/// </summary>
	public class AuctionViewModel : MultiCheckViewModel
	{
		public AuctionViewModel(IList<Auction> auctions, string ids)
			: base(auctions.Select(x => Tuple.Create(x.Id, x.Description, x.Symbol)).ToList(), ids)
		{
			SelectedItemsChanged += (s, e) => Changed?.Invoke(this, e);
		}

		/// <summary>
		/// Raised whenever an auction is ticked or cleared.
		/// </summary>
		public event EventHandler Changed;

		/// <summary>
		/// Ticks the first auction of the list (none when no auction is defined).
		/// </summary>
		public void SelectFirst()
		{
			var first = Items.FirstOrDefault();
			if (first != null)
				first.IsChecked = true;
		}
	}
}
