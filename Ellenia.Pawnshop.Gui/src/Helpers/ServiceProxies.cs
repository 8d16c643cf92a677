using System;
using System.Collections;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters;
using System.Xml.Linq;
using Autofac;
using Autofac.Builder;
using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Gui.Model;
using Ellenia.Pawnshop.Services.Model;

namespace Ellenia.Pawnshop.Gui.Helpers
{
    /// <summary>
    /// The client's side of the server's remoting: a proxy for each service interface the server
    /// (Core.Services.Host) publishes at tcp://server_name:server_port/InterfaceName, and the
    /// current point's settings. It touches no WPF type, so it also runs where WPF does not.
    /// </summary>
    public static class ServiceProxies
    {
        /// <summary>
        /// The interfaces the server publishes (Core.Services.Host Program.Interfaces).
        /// </summary>
        public static readonly Type[] Interfaces =
        {
            typeof(IConfigurationService), typeof(ICoreConfigurationService), typeof(ICompanyService), typeof(IUserService),
            typeof(ISchemeService), typeof(ISettingsService), typeof(IMaintenanceService), typeof(ICoreMaintenanceService),
            typeof(IUpdatesService), typeof(ISecurityService), typeof(IDatabaseService), typeof(ISmsService),
            typeof(ICustomerService), typeof(ICoreCustomerService), typeof(IScheduleService), typeof(ICoreScheduleService),
            typeof(IEventsService), typeof(IStoreService), typeof(IStatisticsService)
        };

        /// <summary>
        /// The container of proxies for the server that server_name and server_port of the
        /// settings file name.
        /// </summary>
        public static IContainer Build(string settingsFile)
        {
            var settings = XElement.Load(settingsFile);
            return Build(settings.Element("server_name").Value.Trim(), int.Parse(settings.Element("server_port").Value));
        }

        public static IContainer Build(string serverName, int serverPort)
        {
            // One TCP channel per process; port 0 lets the server call back (events, Full filter).
            if (ChannelServices.GetChannel("tcp") == null)
                ChannelServices.RegisterChannel(new TcpChannel(new Hashtable { { "port", 0 } }, new BinaryClientFormatterSinkProvider(),
                    new BinaryServerFormatterSinkProvider { TypeFilterLevel = TypeFilterLevel.Full }), false);

            var builder = new ContainerBuilder();
            foreach (var type in Interfaces)
            {
                var uri = string.Format("tcp://{0}:{1}/{2}", serverName, serverPort, type.Name);
                builder.RegisterComponent(RegistrationBuilder.ForDelegate(type, (c, p) => Activator.GetObject(type, uri))
                    .As(type).SingleInstance().CreateRegistration());
            }
            // The settings of the current point, read anew after the point or its settings change.
            builder.Register<CoreSettings>(c => Global.Settings).ExternallyOwned();
            return builder.Build();
        }
    }
}
