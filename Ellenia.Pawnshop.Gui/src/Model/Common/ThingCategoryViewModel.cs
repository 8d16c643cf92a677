/*
 * Builds a two-level tree of thing categories from a flat list and exposes each node to a tree
 * view. The static Get groups the categories by IdParent and makes a view model for each root. It
 * gives each root view models for the categories whose IdParent equals the root's Id, and the
 * constructor points each of those children's Parent back at that root. The hierarchy methods walk
 * these Parent links upward, and FullDescription joins the parent's description and the node's own
 * with " - ".
 */
using System.Collections.Generic;
using System.Linq;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.View.Base;
using Ellenia.Pawnshop.Services.Model.Contracts;

namespace Ellenia.Pawnshop.Gui.Model.Common
{
    /// <summary>
    /// Модель представления. Репрезентирует категорию вещи. 
    /// </summary>
    public class ThingCategoryViewModel: ViewModel, ITreeViewItemModel
    {
        public ThingCategoryViewModel(ThingCategory thingCategory, List<ThingCategoryViewModel> children)
        {
            ThingCategory = thingCategory;
            Children = children;
            if (Children != null)
            {
                // Parent is only set here, so a node that is never passed into another node's
                // constructor stays a root with a null Parent.
                Children.ForEach(ch => ch.Parent = this);
            }
        }

        public ThingCategory ThingCategory { get; private set; }
        public int Id { get { return ThingCategory.Id; } }
        public string Description { get { return ThingCategory.Description; } }
        /// <summary>
        /// Полное имя категории. Состоит из имени родительской категории и текушей через дефис.
        /// </summary>
        public string FullDescription { get { return Parent == null ? Description : Parent.Description + " - " + Description; } }
        public ThingCategoryViewModel Parent { get; set; }
        public List<ThingCategoryViewModel> Children { get; set; }

        #region Реализация ITreeViewItemModel

        public string SelectedValuePath { get { return Description; } }
        public string DisplayValuePath { get { return Description; } }

        private bool _isExpanded;
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set { SetProperty(ref _isExpanded, value, () => IsExpanded); }
        }

        private bool _isSelected;
        /// <summary>
        /// Выбран ли элемент.
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set { SetProperty(ref _isSelected, value, () => IsSelected); }
        }

        /// <summary>
        /// Иерархия классов.
        /// </summary>
        /// <returns>Иерархия классов от корневого к исходному.</returns>
        public IEnumerable<ITreeViewItemModel> GetHierarchy()
        {
            // For a child under a root, the ascending walk yields the child and then the root, and
            // Reverse returns them as root then child.
            return GetAscendingHierarchy().Reverse();
        }

        /// <summary>
        /// Дочерние элементы.
        /// </summary>
        /// <returns>Последовательность дочерних элементов.</returns>
        public IEnumerable<ITreeViewItemModel> GetChildren()
        {
            // Leaf nodes built by Get have a null Children list, so for them this returns null
            // rather than an empty sequence.
            return Children;
        }

        /// <summary>
        /// Получение иерархии объектов. Начало - текущий элемент.
        /// </summary>
        /// <returns>Иерархия объектов.</returns>
        private IEnumerable<ThingCategoryViewModel> GetAscendingHierarchy()
        {
            // The sequence is lazy, and each step reads Parent only when it is enumerated.
            yield return this;
            for (var current = this; current.Parent != null; current = current.Parent)
            {
                yield return current.Parent;
            }
        }

        #endregion Реализация ITreeViewItemModel

        /// <summary>
        /// Получение иерархии категорий вещей.
        /// </summary>
        /// <returns>Иерархия категорий вещей.</returns>
        public static IList<ThingCategoryViewModel> Get(IList<ThingCategory> thingCategories)
        {
            // Roots are the categories whose IdParent is null.
            var grouped = thingCategories.GroupBy(x => x.IdParent).ToList();
            // First throws if the list holds no root category. Children are built with null
            // children, so a category whose parent is itself a child gets no node.
            return grouped.First(x => x.Key == null).ToList().Select(c =>
                                        {
                                            // A root with no matching group gets a null Children
                                            // list.
                                            var childGroup = grouped.FirstOrDefault(g => g.Key == c.Id);
                                            return new ThingCategoryViewModel(
                                                     c, childGroup == null ? null : childGroup.Select(x => new ThingCategoryViewModel(x, null)).ToList());
                                        }).ToList();
        }

    }
}
