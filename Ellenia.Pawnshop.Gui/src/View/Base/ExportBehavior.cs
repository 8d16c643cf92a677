/*
 * Writes a DataGrid's rows to a semicolon-separated text file whenever a path is assigned to the
 * attached ForceExport property on that grid. The change callback hands the grid and path to
 * ExportToCsv, which collects the columns in display order and the grid's default collection view,
 * reading grid objects through its Dispatcher when called from another thread. Each row becomes
 * one line: bound columns are read by reflection on the row object using the binding's path and
 * StringFormat, and combo-box columns map the stored value to a display text. The header line and
 * all row lines are then written in one call, replacing any existing file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Reflection;
using Ellenia.Pawnshop.Gui.View.Base;
using System.IO;

namespace Ellenia.Pawnshop.Gui.View.Base
{
    public static class ExportBehavior
    {
        #region Properties
        /// <summary>
        /// Attached string property holding a target file path, defaulting to null. Each change to
        /// a non-null value triggers an export. Setting the same path again raises no change, so a
        /// second export to that path needs the value to change first, for instance through null.
        /// </summary>
        public static readonly DependencyProperty ForceExportProperty =
            DependencyProperty.RegisterAttached("ForceExport", typeof(string), typeof(ExportBehavior), new FrameworkPropertyMetadata((null), FrameworkPropertyMetadataOptions.None,
                                                                                                                                      new PropertyChangedCallback(ForceExportChanged)));
        public static string GetForceExport(DependencyObject d)
        {
            return (string)d.GetValue(ForceExportProperty);
        }
        #endregion
        public static void SetForceExport(DependencyObject d, string val)
        {
            d.SetValue(ForceExportProperty, val);
        }

        #region Event
        /// <summary>
        /// Only DataGrid targets are exported. On any other element, or when the value is cleared
        /// to null, the change is ignored. The new value is turned into a path with ToString.
        /// </summary>
        private static void ForceExportChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null)
            {
                if (d is DataGrid)
                {
                    ExportToCsv(d as DataGrid, e.NewValue.ToString());
                }
            }
        }
        #endregion
        
        //....................................................................
        //		Export Only Rows Shown on Screen
        //....................................................................
        public static void ExportToCsv(DataGrid grid, string exportPath)
        {
            // With no source or no rows, nothing is written and any existing file at the path is
            // left as it was. The grid is read on its own thread, whichever thread calls.
            if (grid.Dispatcher.Invoke(() => grid.ItemsSource == null || grid.Items.Count.Equals(0)))
                return;
            List<string> lineCol = new List<string>();
            // True when already on the grid's UI thread. The same flag later decides whether
            // combo-box column settings are read directly or marshalled through Invoke.
            bool access = grid.Dispatcher.CheckAccess();
            ICollectionView view = null;
            IList<DataGridColumn> columns = null;
            if (access)
            {
                // Sorting by DisplayIndex makes the file follow the on-screen column order, so a
                // column the user dragged to the front comes first even if it was declared last.
                columns = grid.Columns.OrderBy(c => c.DisplayIndex).ToList();
                // The default view applies whatever sorting and filtering is set on that source,
                // so rows come out in the order and subset the view exposes rather than the raw
                // source order.
                view = CollectionViewSource.GetDefaultView(grid.ItemsSource);
            }
            else
            {
                // Each Invoke blocks the calling thread until the UI thread has run the delegate,
                // so columns and view are both set before they are used below.
                grid.Dispatcher.Invoke(new Action(() =>
                {
                    columns = grid.Columns.OrderBy(c => c.DisplayIndex).ToList();
                }));
                grid.Dispatcher.Invoke(new Action(() =>
                {
                    view = CollectionViewSource.GetDefaultView(grid.ItemsSource);
                }));
            }
            // Headers are objects and are joined by their ToString text. A null header yields an
            // empty field.
            lineCol.Add(string.Join(";", columns.Select(x => x.Header)));
            
            // Read rows from visible DataGrid
            foreach (object rowItem in view)
            {
                // The placeholder for the grid's new-item row is skipped, so an editable grid does
                // not add an empty trailing line.
                if (!rowItem.Equals(CollectionView.NewItemPlaceholder))
                {
                    // Read columns from visible DataGrid
                    List<string> line = new List<string>();
                    string strVal = string.Empty;
                    foreach (DataGridColumn col in columns)
                    {
                        // Reset for each column so that any unhandled column type, or any failed
                        // lookup below, yields an empty field and keeps the fields aligned with
                        // the header.
                        strVal = string.Empty;
                        if (col is DataGridBoundColumn)
                        {
                            if ((col as DataGridBoundColumn).Binding != null)
                            {
                                Binding bnd = (col as DataGridBoundColumn).Binding as Binding;
                                if (bnd != null)
                                {
                                    // Only the path text is used, looked up as a single public
                                    // property by name. A dotted path such as Customer.Name finds
                                    // no property and leaves the field empty.
                                    string propName = bnd.Path.Path;
                                    // Only export bound columns
                                    PropertyInfo prop = rowItem.GetType().GetProperty(propName);

                                    if (prop != null)
                                    {
                                        object propValue = prop.GetValue(rowItem, null);

                                        // The binding's StringFormat is used as a composite
                                        // format, so "{0:N2}" turns 1234.5 into 1,234.50 under an
                                        // en-US culture. Without a format, ToString is used.
                                        if (propValue != null)
                                            strVal = string.IsNullOrEmpty(bnd.StringFormat) ? propValue.ToString() : string.Format(bnd.StringFormat, propValue);
                                    }
                                }
                            }
                        }
                        else if (col is DataGridComboBoxColumn)
                        {
                            DataGridComboBoxColumn cmbColumn = col as DataGridComboBoxColumn;
                            string displayMemberPath = string.Empty;
                            IEnumerable cmbItemsSource = null;
                            string selectedValuePath = string.Empty;
                            if (access)
                            {
                                displayMemberPath = cmbColumn.DisplayMemberPath;
                                cmbItemsSource = cmbColumn.ItemsSource;
                                selectedValuePath = cmbColumn.SelectedValuePath;
                            }
                            else
                            {
                                grid.Dispatcher.Invoke(new Action(() =>
                                {
                                    displayMemberPath = cmbColumn.DisplayMemberPath;
                                    cmbItemsSource = cmbColumn.ItemsSource;
                                    selectedValuePath = cmbColumn.SelectedValuePath;
                                }));
                            }

                            BindingBase bndItem = cmbColumn.SelectedValueBinding;
                            if (bndItem != null)
                            {
                                Binding bnd = bndItem as Binding;
                                if (bnd != null)
                                {
                                    string propName = bnd.Path.Path;
                                    PropertyInfo prop = rowItem.GetType().GetProperty(propName);
                                    if (prop != null)
                                    {
                                        object boundProperyValue = prop.GetValue(rowItem, null);
                                        if (boundProperyValue != null)
                                        {
                                            Type boundedType = boundProperyValue.GetType();
                                            // A primitive or string value is treated as a key into
                                            // the column's items: the item whose SelectedValuePath
                                            // property equals it supplies the text.
                                            if (boundedType.IsPrimitive || boundedType.Equals(typeof(string)))
                                            {
                                                if (cmbItemsSource != null)
                                                {
                                                    var items = cmbItemsSource.Cast<object>();
                                                    // Each item is paired with its own SelectedValuePath
                                                    // property, so items of different types are looked
                                                    // up separately. Items lacking the property are
                                                    // never matched.
                                                    var withSelectedValuePropValues = items.Select(oo => new { oo, prop = oo.GetType().GetProperty(selectedValuePath) });
                                                    // object.Equals compares the boxed values by type
                                                    // and value, so an int 3 matches an item key of int
                                                    // 3 but not a long 3.
                                                    var withSelectedValuePropValueEqualToBoundValue = withSelectedValuePropValues.Where(a => { return a.prop != null && object.Equals(a.prop.GetValue(a.oo, null), boundProperyValue); });
                                                    // The first matching item wins. With no match, the
                                                    // field stays empty.
                                                    var foundItem = withSelectedValuePropValueEqualToBoundValue.Select(a => a.oo).FirstOrDefault();
                                                    if (foundItem != null)
                                                    {
                                                        if (string.IsNullOrEmpty(displayMemberPath))
                                                        {
                                                            // Without a DisplayMemberPath, the field holds the
                                                            // matched item's full type name rather than any of
                                                            // its values.
                                                            strVal = foundItem.GetType().ToString();
                                                        }
                                                        else
                                                        {
                                                            PropertyInfo foundItemDisplayProp = foundItem.GetType().GetProperty(displayMemberPath);
                                                            if (foundItemDisplayProp != null)
                                                            {
                                                                object foundItemDisplayValue = foundItemDisplayProp.GetValue(foundItem, null);
                                                                if (foundItemDisplayValue != null)
                                                                    strVal = foundItemDisplayValue.ToString();
                                                            }
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // With no items to search, the raw key itself is
                                                    // written, for example 3.
                                                    strVal = boundProperyValue.ToString();
                                                }
                                            }
                                            else if (!string.IsNullOrEmpty(displayMemberPath))
                                            {
                                                // A non-primitive value is taken as the selected
                                                // item itself, and its DisplayMemberPath property
                                                // gives the text.
                                                PropertyInfo boundPropertyDisplayMemberPath = boundedType.GetProperty(displayMemberPath);
                                                if (boundPropertyDisplayMemberPath != null)
                                                {
                                                    object displayMemberValue = boundPropertyDisplayMemberPath.GetValue(boundProperyValue, null);
                                                    if (displayMemberValue != null)
                                                        strVal = displayMemberValue.ToString();
                                                }
                                            }
                                            else
                                            {
                                                // A non-primitive value with no DisplayMemberPath
                                                // writes the row object's full type name.
                                                strVal = rowItem.GetType().ToString();
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // A field is added for every column, including empty ones, so each line
                        // has the same field count as the header.
                        line.Add(strVal);
                    }
                    lineCol.Add(string.Join(";", line));
                }
            }
            // WriteAllLines creates or overwrites the file using UTF-8 encoding. An invalid path
            // or a locked file raises an exception to the caller, which for the attached property
            // is whatever code set the value.
            File.WriteAllLines(exportPath, lineCol);
        }
    }
}
