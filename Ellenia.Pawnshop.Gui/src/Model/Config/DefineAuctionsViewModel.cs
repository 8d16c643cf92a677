/*
 * Lets the user edit the list of auction definitions in a dialog. OnInitialize gets the
 * configuration service through the service locator and loads the existing auctions into the
 * observable Auctions collection. The add and delete commands change only that collection in
 * memory, and OnSaving hands the whole collection to the service at once. OnValidate checks the
 * collection before saving for blank symbols, repeated symbols and blank descriptions. The delete
 * command uses the service field, which stays null until OnInitialize has run.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Input;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Gui.View.Config;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Store;

namespace Ellenia.Pawnshop.Gui.Model.Config
{
    public class DefineAuctionsViewModel : DialogModel
    {
        #region Constructor

            public DefineAuctionsViewModel()
                : base(new DefineAuctionsView())
            {
                // Created in the constructor, before OnInitialize, so OnInitialize and the
                // commands can add to it without a null check; OnInitialize only fills it.
                Auctions = new ObservableCollection<Auction>();

                AddAuctionCommand = new DelegateCommand(OnAddAuction);
                DeleteAuctionCommand = new DelegateCommand<Auction>(OnDeleteAuction);
            }

        #endregion

        #region Fields

            private IConfigurationService _configurationService;

        #endregion

        #region Properties

            public ObservableCollection<Auction> Auctions { get; set; }

        #endregion

        #region Commands

            public ICommand AddAuctionCommand { get; set; }
            public ICommand DeleteAuctionCommand { get; set; }

        #endregion

        #region Methods

            protected override void OnInitialize()
            {
                base.OnInitialize();

                _configurationService = ServiceLocator.GetService<IConfigurationService>();

                foreach (var item in _configurationService.GetAuctions())
                {
                    Auctions.Add(item);
                }
            }

            protected override bool OnValidate(int page)
            {
                Validate(() => Auctions, x => x.Any(y => string.IsNullOrWhiteSpace(y.Symbol)), "Wprowadź symbol aukcji");
                // Groups the auctions by symbol and fails if any group has more than one member;
                // for symbols A, B, A the group A has two entries. The default string comparer is
                // used, so the check is case-sensitive.
                Validate(() => Auctions, x => x.GroupBy(k => k.Symbol).Any(y => y.Count() > 1), "Wprowadź unikalne symbole aukcji");
                Validate(() => Auctions, x => x.Any(y => string.IsNullOrWhiteSpace(y.Description)), "Wprowadź opis aukcji");

                return base.OnValidate(page);
            }

            protected override bool OnSaving()
            {
                // Sends a list copy of every auction currently shown, new ones included; removed
                // auctions are simply absent from it.
                _configurationService.SaveAuctions(Auctions.ToList());

                return base.OnSaving();
            }

            private void OnAddAuction()
            {
                var item = new Auction();

                // A new auction starts with default values, so it fails validation until a symbol
                // and a description are entered.
                Auctions.Add(item);
            }

            private void OnDeleteAuction(Auction item)
            {
                if (item != null)
                {
                    // When the service reports the auction's Id as in use, a message is shown and
                    // the item stays in the list.
                    if (!_configurationService.CanDeleteAuction(item.Id))
                    {
                        MessageBox.ShowMessage("Wybrana pozycja jest używana i nie może być usunięta!", false);

                        return;
                    }

                    Auctions.Remove(item);
                }
            }

        #endregion
    }
}
