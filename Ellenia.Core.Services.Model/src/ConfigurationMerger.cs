/*
 * Produces a configuration file by replacing brace-delimited names in a template with values from
 * an XML settings file. MergeConfiguration must run first: it fills the parameter dictionary,
 * loads the template text and stores the merged result, which UpdateOutputConfiguration then
 * writes to OutputFilePath. Each step wraps its failure in an Exception naming the file involved.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;

namespace Ellenia.Core.Services.Model
{
	internal class ConfigurationMerger
	{
		/// <summary>
		/// Lazy match, so "{a}x{b}" yields two placeholders rather than one spanning both; any
		/// brace pair in the template, such as {0}, is treated as a placeholder.
		/// </summary>
		private const string ReplaceParameterRegExpression = @"\{(.+?)\}";
		
		private readonly Dictionary<string, string> _parameters = new Dictionary<string, string>();
		private readonly char[] _parameterMarkers = new[] { '{', '}' };
		private string _templateFile;
		private string _mergedConfig;

		public string ParameterFilePath { get; set; }
		public string TemplateFilePath { get; set; }
		public string OutputFilePath { get; set; }

		public void MergeConfiguration()
		{
			ReadParameters();
			ReadTemplate();
			MergeParametersWithTemplate();
		}

		public void UpdateOutputConfiguration()
		{
			// Nothing is written when the merge gave an empty string or never ran, leaving the
			// existing output file as it was.
			if (string.IsNullOrEmpty(_mergedConfig))
				return;
			
			try
			{
				File.WriteAllText(OutputFilePath, _mergedConfig);
			}
			catch (Exception exception)
			{
				throw new Exception(String.Format("Error occured while writing merged configuration to file: {0}.", OutputFilePath), exception);
			}
		}

		private void ReadParameters()
		{
			try
			{
				var readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
				using (var reader = XmlReader.Create(ParameterFilePath, readerSettings))
				{
					var xElement = XElement.Load(reader);
					// Every element at any depth becomes a key by local name, with its
					// concatenated text as value; a repeated name makes Add throw, so a second
					// MergeConfiguration on the same instance fails as well.
					foreach (var element in xElement.Descendants())
					{
						_parameters.Add(element.Name.LocalName, element.Value);
					}
				}
			}
			catch (Exception exception)
			{
				throw new Exception(String.Format("Error occured while reading configuration parameters from file: {0}.", ParameterFilePath), exception);
			}
		}

		private void ReadTemplate()
		{
			try
			{
				_templateFile = File.ReadAllText(TemplateFilePath);
			}
			catch (Exception exception)
			{
				throw new Exception(String.Format("Error occured while reading configuration template from file: {0}.", TemplateFilePath), exception);
			}
		}

		private void MergeParametersWithTemplate()
		{
			try
			{
				_mergedConfig = (Regex.Replace(_templateFile, ReplaceParameterRegExpression, (m) => GetParameter(m.Value)));
			}
			catch (Exception exception)
			{
				throw new Exception("Error occured while replacing configuration parameters in configuration template.", exception);
			}
		}

		private string GetParameter(string name)
		{
			var keyName = ExtractKeyName(name);
			if (_parameters.ContainsKey(keyName))
			{
				return _parameters[keyName];
			}
			return null;
		}

		private string ExtractKeyName(string templateParameter)
		{
			// Trim strips every leading and trailing brace, e.g. "{db}" gives "db".
			return templateParameter.Trim(_parameterMarkers);
		}
	}
}
