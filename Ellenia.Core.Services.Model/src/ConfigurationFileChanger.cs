/*
 * Regenerates the running application's configuration file from a template and a settings file,
 * then makes the process read it anew. The constructor drives everything: it stores both paths in
 * static fields and has ConfigurationMerger write the merged text over the file named by the
 * AppDomain setup. It then resets ConfigurationManager so the next read comes from disk. The merge
 * must run before the reset, otherwise the reload would read the old file, and each failure is
 * rethrown as a plain Exception naming the config path, with the original as inner exception.
 */
using System;
using System.Configuration;
using System.Reflection;

namespace Ellenia.Core.Services.Model
{
	public class ConfigurationFileChanger
	{
		/// <summary>
		/// Static, so every new instance overwrites the paths seen by all others.
		/// </summary>
		public static string TemplateFile;
		public static string SettingsFile;

		/// <summary>
		/// Null arguments fall back to Template.config and Settings.config; constructing the object
		/// performs the whole merge and reload.
		/// </summary>
		public ConfigurationFileChanger(string settingsFile = null, string templateFile = null)
		{
			TemplateFile = templateFile ?? "Template.config";
			SettingsFile = settingsFile ?? "Settings.config";

			UpdateConfigFile();

			ChangeConfigFile();
		}

		private void UpdateConfigFile()
		{
			var mergeConfig = new ConfigurationMerger();

			mergeConfig.OutputFilePath = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
			mergeConfig.ParameterFilePath = SettingsFile;
			mergeConfig.TemplateFilePath = TemplateFile;

			mergeConfig.MergeConfiguration();
			mergeConfig.UpdateOutputConfiguration();
		}

		/// <summary>
		/// Order matters: the domain path is set first, the cached configuration state is cleared
		/// second, and the Save call last makes ConfigurationManager initialize again from that
		/// path.
		/// </summary>
		private void ChangeConfigFile()
		{
			ChangeConfigFilePathForCurrentDomain();
			PrepareConfigFileReloading();
			ForceConfigFileReloading();
		}

		private static void ForceConfigFileReloading()
		{
			try
			{
				// Prevented caching and started loading configuration from file
				ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).Save();
			}
			catch (Exception exception)
			{
				throw new Exception(String.Format("Exception occured while forcing reloading for config file: {0}.",
				                                   AppDomain.CurrentDomain.SetupInformation.ConfigurationFile), exception);
			}
		}

		private static void PrepareConfigFileReloading()
		{
			try
			{
				// Warning: Specific field counts and names used - May throw excetions in furhter versions of .Net Framework
				FieldInfo[] configurationSystemFields = null;
				Type configurationSystemFieldsType = typeof(ConfigurationManager).GetNestedType("InitState", BindingFlags.NonPublic);

				if (configurationSystemFieldsType != null)
				{
					configurationSystemFields = configurationSystemFieldsType.GetFields();
				}

				FieldInfo initStateStaticField = typeof(ConfigurationManager).GetField("s_initState", BindingFlags.Static |
				                                                                                      BindingFlags.NonPublic);
				FieldInfo configSystemStaticField = typeof(ConfigurationManager).GetField("s_configSystem",
				                                                                           BindingFlags.Static |
				                                                                           BindingFlags.NonPublic);

				// The reset happens only when all three reflected members were found; otherwise it
				// is skipped without error and the cached settings stay.
				if (initStateStaticField != null && configSystemStaticField != null && configurationSystemFields != null)
				{
					// Sets the private init-state field to the value of the second public field of
					// the nested InitState type and drops the cached config system, so it is built
					// again on next use.
					initStateStaticField.SetValue(null, configurationSystemFields[1].GetValue(null));
					configSystemStaticField.SetValue(null, null);
				}
			}
			catch (Exception exception)
			{
				throw new Exception(String.Format("Exception occured while preparing reloading for config file: {0}.",
				                                   AppDomain.CurrentDomain.SetupInformation.ConfigurationFile), exception);
			}
		}

		private static void ChangeConfigFilePathForCurrentDomain()
		{
			try
			{
				// Set configuration file path for current Domain
				AppDomain.CurrentDomain.SetData("APP_CONFIG_FILE", AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
			}
			catch (Exception exception)
			{
				throw new Exception(
					String.Format("Exception occured while configuration file path for domain {0} to {1}.", AppDomain.CurrentDomain.
						FriendlyName, AppDomain.CurrentDomain.SetupInformation.ConfigurationFile), exception);
			}
		}
	}
}
