using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Xaml;

namespace RalleLio.WPF.Controls
{
    /// <summary>
    /// Edit filter .Net delegate
    /// </summary>
    /// <typeparam name="T">Represents the filter type</typeparam>
    /// <param name="search">The search pattern</param>
    /// <param name="item">The item to be checked against the search text</param>
    /// <returns>True if the item matches the search criteria, false otherwise</returns>
    public delegate bool EditFilterPredicate<T>(string search, T item);
}
