// Stand-in for the Windows service manager's System.ServiceProcess.ServiceController, whose
// GetServices Mono does not implement: the services installed on this machine are Debian's
// /etc/init.d scripts.
using System.Collections.Generic;
using System.IO;

namespace System.ServiceProcess
{
    public class ServiceController
    {
        public ServiceController(string name) { ServiceName = name; }

        public string ServiceName { get; private set; }

        public static ServiceController[] GetServices()
        {
            List<ServiceController> list = new List<ServiceController>();
            if (Directory.Exists("/etc/init.d"))
            {
                foreach (string f in Directory.GetFiles("/etc/init.d")) list.Add(new ServiceController(Path.GetFileName(f)));
            }
            return list.ToArray();
        }
    }
}
