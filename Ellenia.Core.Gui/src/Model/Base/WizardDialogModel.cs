/*
 * Multi-page dialog model that moves SelectedPage through the indices 0 to pages−1. Next validates
 * the current page through OnValidate before advancing. Back moves with no check. Each page change
 * recomputes which of Next and Save show and refreshes the commands' enabled state. RunValidation
 * checks every page and jumps to the first failing one. The generic form adds an Item that carries
 * the edited object with change notice.
 */
using System;
using Ellenia.Core.Gui.View.Base;
using System.Windows;
using System.Linq.Expressions;

namespace Ellenia.Core.Gui.Model.Base
{
    public class WizardDialogModel<T> : WizardDialogModel
    {
        public WizardDialogModel(Window view, int pages) : base(view, pages) { }

        private T _item;

        public T Item
        {
            get { return _item; }
            set { SetProperty(ref _item, value, () => Item); }
        }
    }

    public class WizardDialogModel : DialogModel
    {
        /// <summary>
        /// Number of pages. The last page's index is _pages − 1.
        /// </summary>
        protected int _pages;

        public WizardDialogModel(Window view, int pages) : base(view)
        {
            _pages = pages;

            NextCommand = new DelegateCommand(OnMovingNext, CanNext);
            BackCommand = new DelegateCommand(OnMovingBack, CanBack);

            NextVisible = true;
            BackVisible = true;
            SaveVisible = false;
            CancelVisible = true;
        }

        private int _selectedPage;

        public int SelectedPage
        {
            get { return _selectedPage; }
            set
            {
                // The hooks below run even when the value did not change, so setting the same page
                // still refreshes visibility and command state.
                SetProperty(ref _selectedPage, value, () => SelectedPage);
                OnSelectedPageChanged();
                RaiseCanExecuteCommand();
            }
        }

        protected virtual void OnSelectedPageChanged()
        {
            // For example, with 3 pages, page 1 shows Next and hides Save, while page 2 hides Next
            // and shows Save.
            NextVisible = SelectedPage < _pages - 1;
            SaveVisible = SelectedPage == _pages - 1;
        }

        public DelegateCommand NextCommand { get; set; }

        public DelegateCommand BackCommand { get; set; }

        private bool _nextVisible;

        public bool NextVisible
        {
            get { return _nextVisible; }
            set { SetProperty(ref _nextVisible, value, () => NextVisible); }
        }

        private bool _backVisible;

        public bool BackVisible
        {
            get { return _backVisible; }
            set { SetProperty(ref _backVisible, value, () => BackVisible); }
        }

        protected virtual bool OnNext()
        {
            // The return value is not used by OnMovingNext. Overrides that refuse to move should
            // simply leave SelectedPage as it is.
            SelectedPage++;
            return true;
        }

        protected virtual bool CanNext()
        {
            return SelectedPage < _pages - 1;
        }

        protected virtual bool OnBack()
        {
            SelectedPage--;
            return true;
        }

        protected virtual bool CanBack()
        {
            return SelectedPage > 0;
        }

        protected override void RaiseCanExecuteCommand()
        {
            base.RaiseCanExecuteCommand();

            NextCommand.RaiseCanExecuteCommand();
            BackCommand.RaiseCanExecuteCommand();
        }

        protected bool IsLastPage(int page)
        {
            return page == _pages - 1;
        }

        public override bool RunValidation()
        {
            // Pages are checked in order from 0. The first failure selects that page and stops the
            // check, so later pages are not validated.
            ResetValidation();

            for (var page = 0; page < _pages; page++)
            {
                if (!OnValidate(page))
                {
                    SelectedPage = page;
                    return false;
                }
            }

            return true;
        }

        private void OnMovingNext()
        {
            try
            {
                ResetValidation();

                // Only the current page is validated before moving forward. A failure leaves the
                // page unchanged.
                if (!OnValidate(SelectedPage)) return;

                IsWorking = true;
                OnNext();
            }
            catch (Exception ex)
            {
                // An exception thrown by validation or by OnNext is shown to the user rather than
                // passed up, and IsWorking is cleared in every case.
                MessageBox.ShowError(ex.Message, ex);
            }
            finally
            {
                IsWorking = false;
            }
        }

        private void OnMovingBack()
        {
            try
            {
                IsWorking = true;
                // Back does not validate, so users can leave a page that has errors.
                OnBack();
            }
            catch (Exception ex)
            {
                MessageBox.ShowError(ex.Message, ex);
            }
            finally
            {
                IsWorking = false;
            }
        }
    }
}
