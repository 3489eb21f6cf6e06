using System;
using System.ComponentModel.Design;

namespace SelbeLia.Services
{
    /// <summary>
    /// Service container of the host, a project or a runtime: a service not found here is asked of
    /// the parent provider (a project's container asks the host's).
    /// </summary>
    public class DefaultServiceContainer : ServiceContainer
    {
        public DefaultServiceContainer()
        {
        }

        public DefaultServiceContainer(IServiceProvider parentProvider)
            : base(parentProvider)
        {
        }
    }
}
