using System.ComponentModel;
using System.Configuration.Install;
using System.Reflection;
using System.ServiceProcess;
using System.Xml;

namespace SoltaRio.Topshelf
{
    /// <summary>
    /// What the prompt's WinServiceInstaller (ManagedInstallerClass, as InstallUtil) looks for in the
    /// service program: registers it as the Windows service SoltaRio_[Suffix], the name the prompt then
    /// starts, under LocalSystem as Program asks; the suffix comes from this program's config, which the
    /// prompt writes before the install.
    /// </summary>
    [RunInstaller(true)]
    public class ProjectInstaller : Installer
    {
        public ProjectInstaller()
        {
            var config = new XmlDocument();
            config.Load(Assembly.GetExecutingAssembly().Location + ".config");
            var suffix = ((XmlElement)config.SelectSingleNode("//GlobalSection/add[@key='Suffix']")).GetAttribute("value");
            Installers.Add(new ServiceProcessInstaller { Account = ServiceAccount.LocalSystem });
            Installers.Add(new ServiceInstaller { ServiceName = "SoltaRio_" + suffix });
        }
    }
}
