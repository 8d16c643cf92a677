/*
 * Reads command-line options and either edits the database and server entries in a settings.config
 * file next to the executable, or makes sure a named Windows service is running. Each outcome is
 * reported as one of the integer exit codes declared on Program. Any exception is turned into
 * OtherError. Settings mode saves the XML only if an edit event actually fired on the loaded
 * document.
 */
using System;
using Fclp;
using System.ServiceProcess;
using System.Linq;
using System.IO;
using System.Xml.Linq;
using System.Text.RegularExpressions;

namespace Ellenia.Core.Diagnostic
{
	/// <summary>
	/// Settings is the zero value, so an Options whose Action is never assigned goes to
	/// SaveSettings; Close has no case in Main and returns NoArguments.
	/// </summary>
	enum InitialAction
	{
		Settings,
		RestartService,
		Close
	}

	class Options
	{
		public InitialAction Action { get; set; }

		public string DbName { get; set; }

		public string DbPwd { get; set; }

		public string SrvName { get; set; }

		public string SrvPort { get; set; }

		public string Service { get; set; }
	}

	class Program
	{
		public const Int32 Success = 0;
		public const Int32 NoArguments = 1;
		public const Int32 NoService = 2;
		public const Int32 ServiceNotRunning = 3;
		public const Int32 OtherError = 100;

		/// <summary>
		/// Options left unset stay null, and SaveSettings skips null or empty values.
		/// </summary>
		static Int32 Main(String[] args)
		{
			try
			{
				FluentCommandLineParser<Options> p = new FluentCommandLineParser<Options>();
				p.Setup(x => x.Action)
				 .As('a', "action");
				p.Setup<String>(x => x.DbName)
				 .As('d', "dbName");
				p.Setup<String>(x => x.DbPwd)
				 .As('p', "dbPwd");
				p.Setup<String>(x => x.SrvName)
				 .As('s', "srvName");
				p.Setup<String>(x => x.SrvPort)
				 .As('o', "srvPort");
				p.Setup<String>(x => x.Service)
				 .As('e', "service");
				p.Parse(args);
				Options opt = p.Object;
				switch (opt.Action)
				{
					case InitialAction.Settings:
						return Program.SaveSettings(opt.DbName, opt.DbPwd, opt.SrvName, opt.SrvPort);
					case InitialAction.RestartService:
						return Program.RestartService(opt.Service);
					default:
						return NoArguments;
				}
			}
			catch
			{
				return Program.OtherError;
			}
		}

		static Int32 RestartService(String instanceName)
		{
			try
			{
				// The name match is exact and case-sensitive; a miss returns NoService.
				ServiceController item = ServiceController.GetServices().FirstOrDefault(x => x.ServiceName.Equals(instanceName));
				if (item == null)
				{
					return Program.NoService;
				}
				// The service is started only when fully stopped; a running service is left alone,
				// not restarted.
				if (item.Status == ServiceControllerStatus.Stopped)
				{
					item.Start();
				}
				// If Running is not reached within 60 seconds, WaitForStatus throws, and the catch
				// returns OtherError.
				item.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(60));
				item.Refresh();
				return item.Status == ServiceControllerStatus.Running ? Program.Success : Program.ServiceNotRunning;
			}
			catch
			{
				return Program.OtherError;
			}
		}

		static Int32 SaveSettings(String dbName, String dbPwd, String srvName, String srvPort)
		{
			try
			{
				String file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "settings.config");
				XDocument xdoc = XDocument.Load(file);
				Boolean changed = false;
				// This flag is what decides whether the file is written.
				xdoc.Changed += (sender, e) => { changed = true; };
				if (!String.IsNullOrEmpty(dbName) || !String.IsNullOrEmpty(dbPwd))
				{
					XElement ds = xdoc.Descendants("data_source").FirstOrDefault();
					if (ds != null)
					{
						if (!String.IsNullOrEmpty(dbPwd))
						{
							// Dollar signs are doubled so the regex replacement keeps them
							// literally; for example, "Password=old;" becomes "Password=new;".
							ds.Value = Regex.Replace(ds.Value, @"Password=([^;,]+(,\d+)?)", String.Format("Password={0}", dbPwd.Replace("$", "$$")), RegexOptions.IgnoreCase);
						}
						if (!String.IsNullOrEmpty(dbName))
						{
							ds.Value = Regex.Replace(ds.Value, @"Initial Catalog=([^;,]+(,\d+)?)", String.Format("Initial Catalog={0}", dbName.Replace("$", "$$")), RegexOptions.IgnoreCase);
						}
					}
					if (!String.IsNullOrEmpty(dbName))
					{
						// For example, a dbName of "Sales" gives "Sales.dbo".
						Program.SetElementValue(xdoc, "default_schema", String.Format("{0}.dbo", dbName));
					}
				}
				// This must run before the two calls below, which otherwise find no server_name or
				// server_port element to fill.
				Program.ReplaceElement(xdoc, "server_address", "server_name", "server_port");
				Program.SetElementValue(xdoc, "server_name", srvName);
				Program.SetElementValue(xdoc, "server_port", srvPort);
				if (changed)
				{
					xdoc.Save(file);
				}
				return Program.Success;
			}
			catch
			{
				return Program.OtherError;
			}
		}

		/// <summary>
		/// Only the first matching element is changed; a missing element or an empty value leaves
		/// the document untouched.
		/// </summary>
		static void SetElementValue(XDocument doc, String key, String value)
		{
			if (String.IsNullOrEmpty(value))
			{
				return;
			}
			XElement element = doc.Descendants(key).FirstOrDefault();
			if (element != null)
			{
				element.Value = value;
			}
		}

		static void ReplaceElement(XDocument doc, String oldKey, String newKey1, String newKey2)
		{
			XElement element = doc.Descendants(oldKey).FirstOrDefault();
			if (element != null)
			{
				String[] list = element.Value.Split(':');
				// "host:1433" splits into "host" and "1433"; a value with no colon or several
				// colons is kept as is.
				if (list.Length == 2)
				{
					element.ReplaceWith(new XElement(XName.Get(newKey1), list[0]), new XElement(XName.Get(newKey2), list[1]));
				}
			}
		}
	}
}
