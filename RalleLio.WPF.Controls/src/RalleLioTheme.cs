using System;
using System.ComponentModel;
using System.Windows;
using System.Linq.Expressions;
using System.Windows.Controls;
using System.Reflection;
using System.Collections.Generic;

namespace RalleLio.WPF.Controls
{
    /// <summary>
    /// Provides the attached Theme property that applies a theme style to RalleLio controls.
    /// </summary>
	public class RalleLioTheme : DependencyObject
    {
        #region Public Static Methods

        /// <summary>
        /// Gets the theme resource dictionary
        /// </summary>
        public static ResourceDictionary GetThemeResourceDictionary(String themeAssemblyName, String typeName)
        {
            if (themeAssemblyName != null)
            {
                // The cache key is the theme assembly name joined directly to the type name, so
                // each theme and control kind pair is loaded from XAML at most once and then
                // shared.
                if (cachedDictionaries != null && cachedDictionaries.ContainsKey(themeAssemblyName + typeName))
                {
                    return cachedDictionaries[themeAssemblyName + typeName];
                }

                // The assembly is loaded from the base name plus ".dll" before the pack URI below
                // can be resolved; if loading fails it throws here, outside the try, so a missing
                // theme file raises an exception instead of returning null.
                Assembly.LoadFrom(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, themeAssemblyName + ".dll"));

                // For example "RalleLio.WPF.Theme.Silver" and "Button" give
                // "/RalleLio.WPF.Theme.Silver;component/Button.xaml", one XAML file per control
                // kind inside the theme assembly.
                String assemblyStyleTheme = "/" + themeAssemblyName + ";component/" + typeName + ".xaml";

                try
                {
                    ResourceDictionary dictionary = Application.LoadComponent(
                        new Uri(assemblyStyleTheme, UriKind.Relative)) as ResourceDictionary;

                    // Checked again before adding because Add throws on a duplicate key.
                    if (!cachedDictionaries.ContainsKey(themeAssemblyName + typeName))
                    {
                        cachedDictionaries.Add(themeAssemblyName + typeName, dictionary);
                    }

                    return dictionary;
                }
                catch (Exception)
                {
                    // A component that fails to load yields null, and the caller then clears the
                    // control's style.
                    return null;
                }
            }

            return null;
        }

        #endregion

        #region Theme

        /// <summary>
        /// Gets or sets the color schema that will be used by the control
        /// </summary>
        public static readonly DependencyProperty ThemeProperty =
            DependencyProperty.RegisterAttached("Theme", typeof(RalleLioThemes), typeof(RalleLioTheme),
            new PropertyMetadata(RalleLioThemes.Default, OnThemeChanged));

		private static void OnThemeChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            // Only Control has a Style to set; any other object with the property attached is
            // ignored.
            var control = d as Control;
            if (control != null)
            {
				// Returns before any theme assembly is loaded, so the designer keeps the control's
				// own style.
				if (DesignerProperties.GetIsInDesignMode(control)){
                    //skip setting new style to control at design time
                    return;
                }
 
                ResourceDictionary dictionary = null;
                RalleLioThemes style = GetTheme(control);
               
                //get control name
                String controlName = d.GetType().Name;

                //style name of the selected theme
                String styleName = null;

                String fullName = d.GetType().FullName;

                String prefix = "";

                // The extra "RalleLio" prefix is used only for RalleLio types whose full name
                // contains one of these words, and matching is by substring, so any type name
                // containing "Button" qualifies.
                if (fullName.Contains("RalleLio"))
                {
                    if (fullName.Contains("Button") ||
                        fullName.Contains("GroupBox") ||
                        fullName.Contains("RepeatButton") ||
                        fullName.Contains("ToggleButton") ||
                        fullName.Contains("RadioButton") ||
                        fullName.Contains("CheckBox"))
                    {
                        prefix = "RalleLio";
                    }
                }

                // Item and part types have no XAML file of their own; their styles live in the
                // parent control's dictionary, so only the file name is mapped while the style key
                // below still uses the real type name.
                String controlNameAdapt = controlName;

                if (controlNameAdapt.Equals("ListBoxItem"))
                {
                    controlNameAdapt = "ListBox";
                }

                if (controlNameAdapt.Equals("ComboBoxItem"))
                {
                    controlNameAdapt = "ComboBox";
                }

                if (controlNameAdapt.Equals("TreeViewItem"))
                {
                    controlNameAdapt = "TreeView";
                }

                if (controlNameAdapt.Equals("MenuItem"))
                {
                    controlNameAdapt = "Menu";
                }

                if (controlNameAdapt.Equals("ScrollBar"))
                {
                    controlNameAdapt = "ScrollViewer";
                }

                // The Office2007 values map to assemblies and style names without the year, such
                // as "OfficeBlack", so the enum name cannot be used directly.
                switch (style)
                {
                    case RalleLioThemes.Office2010Black:
                        {
                            dictionary = GetThemeResourceDictionary("RalleLio.WPF.Theme.Office2010Black", controlNameAdapt);
                            styleName = "Office2010Black";                            
                        }
                        break;
                    case RalleLioThemes.Office2010Blue:
                        {
                            dictionary = GetThemeResourceDictionary("RalleLio.WPF.Theme.Office2010Blue", controlNameAdapt);
                            styleName = "Office2010Blue";                            
                        }
                        break;
                    case RalleLioThemes.Office2010Silver:
                        {
                            dictionary = GetThemeResourceDictionary("RalleLio.WPF.Theme.Office2010Silver", controlNameAdapt);
                            styleName = "Office2010Silver";                            
                        }
                        break;
                    case RalleLioThemes.Silver:
                        {
                            dictionary = GetThemeResourceDictionary("RalleLio.WPF.Theme.Silver", controlNameAdapt);
                            styleName = "Silver";                            
                        }
                        break;
                    case RalleLioThemes.Office2007Black:
                        {
                            dictionary = GetThemeResourceDictionary("RalleLio.WPF.Theme.OfficeBlack", controlNameAdapt);
                            styleName = "OfficeBlack";                            
                        }
                        break;
                    case RalleLioThemes.Office2007Blue:
                        {
                            dictionary = GetThemeResourceDictionary("RalleLio.WPF.Theme.OfficeBlue", controlNameAdapt);

                            styleName = "OfficeBlue";                            
                        }
                        break;
                    case RalleLioThemes.Office2007Silver:
                        {
                            dictionary = GetThemeResourceDictionary("RalleLio.WPF.Theme.OfficeSilver", controlNameAdapt);

                            styleName = "OfficeSilver";                            
                        }
                        break;
                   
                    default:
                        {
                            // With no dictionary, the style name stays null and no lookup is made.
                            dictionary = null;                            
                        }
                        break;
                }

                Style newStyle = null;
                if (dictionary != null && !String.IsNullOrEmpty(styleName))
                {
                    // The key joins theme, prefix, concrete type name and "Style": a ListBoxItem
                    // under Silver looks up "SilverListBoxItemStyle" in the ListBox dictionary,
                    // and a RalleLio button type such as RalleLioButton under OfficeBlue looks up
                    // "OfficeBlueRalleLioRalleLioButtonStyle".
                    newStyle = dictionary[styleName + prefix + controlName + "Style"] as Style;
                }

                // Assigned even when null, so the Default theme, an unknown theme or a missing key
                // removes any style set earlier.
                control.Style = newStyle;
            }
        }

        /// <summary>
        /// Provides the correct value for the dependency property <see cref="ThemeProperty" />
        /// </summary>
        public static RalleLioThemes GetTheme(DependencyObject d)
        {
            return ((RalleLioThemes)d.GetValue(ThemeProperty));
        }
        /// <summary>
        /// Sets the value of the dependency property 
        /// <see cref="ThemeProperty"/>
        /// </summary>
        public static void SetTheme(DependencyObject d, RalleLioThemes value)
        {
            d.SetValue(ThemeProperty, value);
        }

        /// <summary>
        /// Map with Keys the Full Name for the Theme Dictionary and the Dictionary
        /// </summary>
        private static Dictionary<String, ResourceDictionary> cachedDictionaries
            = new Dictionary<String, ResourceDictionary>();
        #endregion
    }
}
