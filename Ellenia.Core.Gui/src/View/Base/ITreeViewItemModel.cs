/*
 * Describes a tree node that raises property change notifications. It has expanded and selected
 * state, path strings for the selected value and the displayed value, and separate access to its
 * children and to its hierarchy.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace Ellenia.Core.Gui.View.Base
{
    public interface ITreeViewItemModel : INotifyPropertyChanged
    {
        string SelectedValuePath { get; }
        string DisplayValuePath { get; }

        bool IsExpanded { get; set; }
        bool IsSelected { get; set; }

        IEnumerable<ITreeViewItemModel> GetHierarchy();
        IEnumerable<ITreeViewItemModel> GetChildren();
    }
}
