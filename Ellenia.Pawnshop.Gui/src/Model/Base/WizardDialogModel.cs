/*
 * Extends the dialog model into a multi-page wizard with Next and Back commands over a zero-based
 * page index. Moving forward validates only the current page. Save validates every page in order
 * and jumps to the first one that fails. The page setter toggles Next and Save visibility so that
 * Save appears only on the last page.
 */
using System;
using System.Windows;

namespace Ellenia.Pawnshop.Gui.Model.Base
{
    public class WizardDialogModel : DialogModel
    {
        /// <summary>
        /// Total page count; valid SelectedPage values run from 0 to _pages - 1.
        /// </summary>
        private int _pages;
        private int _selectedPage;
        private bool _nextVisible;
        private bool _backVisible;

        public WizardDialogModel(Window view, int pages)
            : base(view)
        {
            _pages = pages;

            NextCommand = new DelegateCommand(OnMovingNext, CanNext);
            BackCommand = new DelegateCommand(OnMovingBack, CanBack);

            NextVisible = true;
            BackVisible = true;

            // Save is hidden at the start, since the wizard begins on page 0.
            SaveVisible = false;
            CancelVisible = true;
        }

        public int SelectedPage
        {
            
            get { return _selectedPage; }
            // With 3 pages, pages 0 and 1 show Next, and page 2 hides Next and shows Save. The
            // commands are re-queried because CanNext and CanBack depend on the page.
            set
            {
                SetProperty(ref _selectedPage, value, () => SelectedPage);
                NextVisible = value < _pages - 1;
                SaveVisible = value == _pages - 1;
                RaiseCanExecuteCommand();
            }
        }

        public DelegateCommand NextCommand { get; set; }

        public DelegateCommand BackCommand { get; set; }

        public bool NextVisible
        {
            get { return _nextVisible; }
            set { SetProperty(ref _nextVisible, value, () => NextVisible); }
        }

        public bool BackVisible
        {
            get { return _backVisible; }
            set { SetProperty(ref _backVisible, value, () => BackVisible); }
        }
        
        /// <summary>
        /// Subclasses can override this to change how a step advances; the base steps forward by
        /// one page.
        /// </summary>
        protected virtual bool OnNext()
        {
            SelectedPage += 1;
            return true;
        }
        protected virtual bool CanNext()
        {
            return SelectedPage < _pages - 1;
        }

        protected virtual bool OnBack()
        {
            SelectedPage -= 1;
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

        /// <summary>
        /// Results are reset once and then accumulate across pages; because base OnValidate fails
        /// when any message exists, the first failing page stops the loop and is selected so the
        /// user sees its errors.
        /// </summary>
        protected override bool RunValidation()
        {
            ResetValidation();
            for (var i = 0; i < _pages; i++)
            {
                if (!OnValidate(i))
                {
                    SelectedPage = i;
                    return false;
                }
            }
            return true;
        }

        private void OnMovingNext()
        {
            try
            {
                // Only the current page is validated here, so later pages are not checked before
                // the user reaches them.
                ResetValidation();
                if (OnValidate(SelectedPage))
                {
                    // Set only after validation passes; the finally block clears it whether OnNext
                    // succeeds or throws.
                    IsWorking = true;
                    OnNext();
                }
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

        /// <summary>
        /// Going back runs no validation.
        /// </summary>
        private void OnMovingBack()
        {
            try
            {
                IsWorking = true;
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
