/*
 * Wraps payment forms as items for a two-level tree. Get groups the forms by Type and makes one
 * parent per type. Each parent wraps a new PaymentForm that carries only that Type and holds one
 * leaf view model per form. The constructor links each child back to its parent. That Parent link
 * drives FullDescription and the root-first path returned by GetHierarchy.
 */
using System.Collections.Generic;
using System.Linq;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.View.Base;
using Ellenia.Pawnshop.Services.Model.Store;

namespace Ellenia.Pawnshop.Gui.Model.Events
{
    public class PaymentFormViewModel : ViewModel, ITreeViewItemModel
    {
        private bool _isExpanded;
        private bool _isSelected;

        public PaymentFormViewModel(PaymentForm paymentForm, List<PaymentFormViewModel> children)
        {
            PaymentForm = paymentForm;
            Children = children;

            // Leaves built by Get pass null children, so nothing is linked here and GetChildren
            // returns null for them.
            if(Children != null)
                Children.ForEach(ch => ch.Parent = this);
        }

        public PaymentForm PaymentForm { get; private set; }

        public int Id
        {
            get { return PaymentForm.Id; }
        }

        public string Description
        {
            get { return PaymentForm.Description; }
        }

        public string FullDescription
        {
            // For a leaf under a type group this gives "parent description - own description"; a
            // node without a parent shows only its own description.
            get { return Parent == null ? Description : string.Format("{0} - {1}", Parent.Description, Description); }
        }

        public PaymentFormViewModel Parent { get; set; }

        public List<PaymentFormViewModel> Children { get; set; }

        public string SelectedValuePath
        {
            get { return Description; }
        }

        public string DisplayValuePath
        {
            get { return Description; }
        }

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set { SetProperty(ref _isExpanded, value, () => IsExpanded); }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set { SetProperty(ref _isSelected, value, () => IsSelected); }
        }

        public IEnumerable<ITreeViewItemModel> GetHierarchy()
        {
            // Reverses the walk from this item up to the root so the root comes first, e.g.
            // [group, form] for a leaf under a group.
            return GetAscendingHierarchy().Reverse();
        }

        public IEnumerable<ITreeViewItemModel> GetChildren()
        {
            return Children;
        }

        private IEnumerable<PaymentFormViewModel> GetAscendingHierarchy()
        {
            PaymentFormViewModel current = this;
            yield return current;
            while (current.Parent != null)
            {
                yield return current.Parent;
                current = current.Parent;
            }
        }

        public static IList<PaymentFormViewModel> Get(IList<PaymentForm> paymentForms)
        {
            return paymentForms.GroupBy(x => x.Type).ToList().Select(c => new PaymentFormViewModel(new PaymentForm { Type = c.Key }, c.Select(x => new PaymentFormViewModel(x, null)).ToList())).ToList();
        }
    }
}
