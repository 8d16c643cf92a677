using System;
using System.Collections;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Remoting.Lifetime;
using System.Runtime.Serialization.Formatters;
using System.Threading;
using Autofac;
using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Services;
using Ellenia.Pawnshop.Services.Model;
using log4net;
using log4net.Config;

namespace Core.Services.Host
{
    /// <summary>
    /// The server: merges the configuration, registers the services, starts them and publishes
    /// each service interface over .NET Remoting TCP at tcp://server:server_port/InterfaceName.
    /// </summary>
    public class Program
    {
        /// <summary>
        /// The service interfaces published, each served by the class registered for it.
        /// </summary>
        public static readonly Type[] Interfaces =
        {
            typeof(IConfigurationService), typeof(ICoreConfigurationService), typeof(ICompanyService), typeof(IUserService),
            typeof(ISchemeService), typeof(ISettingsService), typeof(IMaintenanceService), typeof(ICoreMaintenanceService),
            typeof(IUpdatesService), typeof(ISecurityService), typeof(IDatabaseService), typeof(ISmsService),
            typeof(ICustomerService), typeof(ICoreCustomerService), typeof(IScheduleService), typeof(ICoreScheduleService),
            typeof(IEventsService), typeof(IStoreService), typeof(IStatisticsService)
        };

        public static void Main(string[] args)
        {
            var folder = AppDomain.CurrentDomain.BaseDirectory;
            // The merge comes before anything reads the configuration (log4net's first logger
            // does): Mono keeps the configuration it read first.
            new ConfigurationFileChanger(Path.Combine(folder, "settings.config"), Path.Combine(folder, "Template.config"));
            XmlConfigurator.Configure();
            var logger = LogManager.GetLogger(typeof(Program));

            var builder = new ContainerBuilder();
            builder.RegisterType<ConfigurationService>().As(typeof(IConfigurationService), typeof(ICoreConfigurationService), typeof(ICompanyService), typeof(IUserService), typeof(ISchemeService), typeof(ISettingsService));
            builder.RegisterType<MaintenanceService>().As(typeof(IMaintenanceService), typeof(ICoreMaintenanceService), typeof(IUpdatesService), typeof(ISecurityService), typeof(IDatabaseService), typeof(ISmsService));
            builder.RegisterType<CustomerService>().As(typeof(ICustomerService), typeof(ICoreCustomerService));
            builder.RegisterType<ScheduleService>().As(typeof(IScheduleService), typeof(ICoreScheduleService));
            builder.RegisterType<EventsService>().As(typeof(IEventsService));
            builder.RegisterType<StoreService>().As(typeof(IStoreService));
            builder.RegisterType<StatisticsService>().As(typeof(IStatisticsService));
            var container = builder.Build();
            ServiceLocator.Start(container);

            var maintenance = container.Resolve<IMaintenanceService>();
            // A database the start leaves to the client's licence gets its starting actions from
            // the client's start.
            if (maintenance.Start(Assembly.GetEntryAssembly().GetName().Version))
                foreach (var company in container.Resolve<ICompanyService>().GetCompanies(null))
                    maintenance.StartingActions(company.Id);

            // The services live as long as the server: their leases never run out.
            LifetimeServices.LeaseTime = TimeSpan.FromDays(36500);
            var port = int.Parse(ConfigurationManager.AppSettings["server_port"]);
            var formatter = new BinaryServerFormatterSinkProvider { TypeFilterLevel = TypeFilterLevel.Full };
            ChannelServices.RegisterChannel(new TcpChannel(new Hashtable { { "port", port } }, new BinaryClientFormatterSinkProvider(), formatter), false);
            foreach (var type in Interfaces)
                RemotingServices.Marshal((MarshalByRefObject)container.Resolve(type), type.Name, type);

            logger.Info(string.Format("Services published on port {0}", port));
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
