/*
 * Makes sure the Windows service named by the first argument is running and reports the outcome as
 * the exit code: 0 running, 1 no argument, 2 no such service, 3 not running afterwards, 4 any
 * exception.
 */
using System;
using System.Linq;
using System.ServiceProcess;

namespace Pawnshop.Diagnostic
{
    class Program
    {
        static int Main(string[] args)
        {
            if (args.Length > 0)
            {
                return RepairDatabaseConnection(args[0]);
            }

            return 1;
        }

        static private int RepairDatabaseConnection(string instanceName)
        {
            try
            {
                var servicesControllers = ServiceController.GetServices();

                // The name match is case-sensitive and ordinal, so "mssql" does not find "MSSQL".
                var serviceController = servicesControllers
                    .FirstOrDefault(x => x.ServiceName.Equals(instanceName));

                if (serviceController == null)
                {
                    return 2;
                }

                // Only a stopped service is started; a pending or paused service is just waited
                // on.
                if (serviceController.Status == ServiceControllerStatus.Stopped)
                {
                    serviceController.Start();
                }

                // If the service is not running within 60 seconds this throws a timeout exception,
                // which the catch turns into 4.
                serviceController.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(60));

                // Status is cached by the controller, so it is re-read before the final check.
                serviceController.Refresh();

                return serviceController.Status == ServiceControllerStatus.Running
                    ? 0
                    : 3;
            }
            catch (Exception)
            {
                return 4;
            }
        }
    }
}
