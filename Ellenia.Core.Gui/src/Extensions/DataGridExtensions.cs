/*
 * Writes the rows of a WPF DataGrid to a semicolon-separated UTF-8 text file: first a line of
 * column headers, then one line per item of the grid's default collection view. Template columns
 * are left out and the rest are taken in display order. Bound columns read the property named by
 * their binding path through reflection and apply its StringFormat. Combo box columns turn the
 * bound value into display text by finding the matching element in the column's ItemsSource. Grid
 * and column properties are read through the grid's dispatcher when the caller is on another
 * thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Ellenia.Core.Gui.Extensions
{
   public static class DataGridExtensions
   {
       /// <summary>
       /// Извличане на данни от DataGrid и записване като .csv
       /// </summary>
       /// <param name="grid"></param>
       /// <param name="exportPath">Път до изходния файл</param>
       public static void ExportToCsv(this DataGrid grid, string exportPath)
       {
           // Nothing is written for an unbound or empty grid, so an existing file at the path
           // stays unchanged. The grid is read on its own thread, whichever thread calls.
           if(grid.Dispatcher.Invoke(() => grid.ItemsSource == null || grid.Items.Count.Equals(0))) return;

           // Collects the header line and then one entry per row; nothing reaches the disk until
           // the final write, so an exception part-way leaves the target file untouched.
           var lines = new List<string>();

           // CheckAccess is true when the caller runs on the grid's dispatcher thread; the flag is
           // reused below to decide whether combo column settings need Invoke.
           var isStaThread = grid.Dispatcher.CheckAccess();

           ICollectionView collectionView = null;
           IList<DataGridColumn> columns = null;

           if (isStaThread)
           {
               // Header and row fields both come from this one list, so each line has the same
               // number of fields. Sorting by DisplayIndex follows the order the user sees after
               // dragging columns.
               columns =
                   grid.Columns
                       .Where(x => !(x is DataGridTemplateColumn))
                       .OrderBy(c => c.DisplayIndex).ToList();

               // The default view carries the sort and filter applied to it, so rows are written
               // in that order and filtered-out items are skipped.
               collectionView = CollectionViewSource.GetDefaultView(grid.ItemsSource);
           }
           else
           {
               grid.Dispatcher.Invoke(new Action(() =>
                   {
                       columns =
                          grid.Columns
                              .Where(x => !(x is DataGridTemplateColumn))
                              .OrderBy(c => c.DisplayIndex).ToList();
                   }));

               grid.Dispatcher.Invoke(new Action(() =>
                   {
                       collectionView = CollectionViewSource.GetDefaultView(grid.ItemsSource);
                   }));
           }

           //Слага имена на колоните
           lines.Add(string.Join(";", columns.Select(x => x.Header)));

           foreach (var item in collectionView)
           {
               // Skips the empty new-row placeholder that the grid shows when users can add rows.
               if(item.Equals(CollectionView.NewItemPlaceholder)) continue;

               // Each column adds exactly one entry, empty when no value can be resolved, which
               // keeps the fields aligned with the header.
               var tempLines = new List<string>();
               string res = string.Empty;

               // Минава през всяка колона
               foreach (var column in columns)
               {
                   //Стойността
                   res = string.Empty;

                   // Проверява дали колоната е BindingColumn
                   if(column is DataGridBoundColumn)
                   {
                       // A bound column with no binding leaves the field empty.
                       var bindingBase = ((column as DataGridBoundColumn).Binding);

                       //Ако колоната няма Binding пропуска да я обработи
                       if(bindingBase == null)
                       {
                           tempLines.Add(res);
                           continue;
                       }

                       // Only a plain Binding is read; a MultiBinding or PriorityBinding leaves
                       // the field empty.
                       var binding = bindingBase as Binding;

                       if(binding != null)
                       {
                           //Проверява дали колоната има задължително свойство в класа за показване на данните.
                           var propName = binding.Path?.Path;

                           //Ако няма име на свойство, взима като стойност Item-a
                           if(string.IsNullOrEmpty(propName))
                               res = item?.ToString();
                           else
                           {
                               //Взима свойството от класа на item-a
                               var rowProp = item.GetType().GetProperty(propName);
                               // The path is used as a single property name on the item's runtime
                               // type, so a dotted or indexed path finds no property and the field
                               // stays empty.
                               if(rowProp != null)
                               {
                                   //Взима стойността на свойството от item-a
                                   var val = rowProp.GetValue(item, null);
                                   // A format without braces is wrapped: "N2" becomes "{0:N2}". A
                                   // format that already contains a brace, such as "Total:
                                   // {0:N2}", is used as it stands. Formatting follows the current
                                   // culture.
                                   if (val != null)
                                   {
                                       //Ако има формат го прилага
                                       res = string.IsNullOrEmpty(binding.StringFormat)
                                                 ? val.ToString()
                                                 : string.Format(binding.StringFormat.Contains("{") ? binding.StringFormat : "{0:" + binding.StringFormat + "}", val);

                                       // Removes all whitespace from decimal values, so a culture
                                       // that groups digits with spaces turns "1 234,50" into
                                       // "1234,50".
                                       if(val is decimal || val is decimal?)
                                           res = Regex.Replace(res, @"\s+", "");
                                   }
                               }
                           }
                       }
                   }
                   else if(column is DataGridComboBoxColumn)
                   {
                       var cmbColumn = (column as DataGridComboBoxColumn);

                       // These three column settings are read directly on the UI thread, or
                       // through Invoke otherwise.
                       string displayMemberPath = string.Empty;
                       System.Collections.IEnumerable cmbItemsSource = null;
                       string selectedValuePath = string.Empty;

                       if (isStaThread)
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
                       // Only SelectedValueBinding is used; a column relying on
                       // SelectedItemBinding or TextBinding has no binding here and exports an
                       // empty field.
                       var bindingBase = cmbColumn.SelectedValueBinding;

                       // A missing binding leaves the field empty.
                       if (bindingBase == null)
                       {
                           tempLines.Add(res);
                           continue;
                       }
                       
                       var binding = bindingBase as Binding;
                       if(binding != null)
                       {
                           // Проверява кое източник е свойството
                           var boundProperyName = binding.Path.Path;

                           // As with bound columns, the path is taken as one property name on the
                           // row item.
                           var itemProps = item.GetType().GetProperty(boundProperyName);
                           if(itemProps != null)
                           {
                               // Взима бидната свойствота
                               var boundProperyValue = itemProps.GetValue(item, null);

                               if(boundProperyValue != null)
                               {
                                   var propType = boundProperyValue.GetType();

                                   //Проверява дали е примитивен тип или низ 
                                   if(propType.IsPrimitive || propType.Equals(typeof (string)))
                                   {
                                       // Проверява дали Combobox-a има таблица с данни
                                       if(cmbItemsSource != null)
                                       {
                                           // Търси обекта от таблицата с данни
                                           var comboboxObject = cmbItemsSource.Cast<object>().Select(oo => new { oo, prop = oo.GetType().GetProperty(selectedValuePath) })
                                               .Where(a => a.prop != null && object.Equals(a.prop.GetValue(a.oo, null), boundProperyValue))
                                               .Select(a => a.oo).FirstOrDefault();

                                           if (comboboxObject != null)
                                           {
                                               // Проверява дали има свойство за показване
                                               if(string.IsNullOrEmpty(displayMemberPath))
                                                   res = comboboxObject?.ToString();
                                               else
                                               {
                                                   // Проверява свойстото е част от обекта
                                                   var displayProperty = comboboxObject.GetType().GetProperty(displayMemberPath);
                                                   if(displayProperty != null)
                                                   {
                                                       var val = displayProperty.GetValue(comboboxObject, null);
                                                       if(val != null)
                                                           res = val.ToString();
                                                   }
                                               }
                                           }

                                       }
                                       else
                                           res = boundProperyValue.ToString();

                                   }
                                   else// Ако свойството е комплексен тип взима обекта от него
                                   {
                                       // For a non-primitive bound value, DisplayMemberPath is
                                       // read from the value itself. Without a DisplayMemberPath,
                                       // the row item's ToString is exported, not the value's.
                                       if(!string.IsNullOrEmpty(displayMemberPath))
                                       {
                                           var displayProperty = boundProperyValue.GetType().GetProperty(displayMemberPath);
                                           if(displayProperty != null)
                                           {
                                               var val = displayProperty.GetValue(boundProperyValue, null);
                                               if(val != null)
                                                   res = val.ToString();
                                           }
                                       }
                                       else
                                           res = item?.ToString();
                                   }
                               }
                           }
                       }
                   }

                   // Добавя обекта
                   tempLines.Add(res?.Replace("\n", ", ")?.Replace(";", ","));
               }

               // Добавя резултата като цяла линия в краен масив
               lines.Add(string.Join(";", tempLines));
           }

           // An existing file at exportPath is overwritten. Encoding.UTF8 writes a byte order mark
           // before the text.
           File.WriteAllLines(exportPath, lines, Encoding.UTF8);
       }
   }
}
