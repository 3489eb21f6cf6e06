/*
 * Process-wide singleton, reachable only through Instance because the constructor is private, that
 * holds a service container and the standalone cycle registry.
 */
using SelbeLia.Services;
using System.ComponentModel.Design;

namespace SelbeLia.Standalone
{
    public class StandaloneManager
    {
        private StandaloneManager() { }

        public readonly IServiceContainer Services = new DefaultServiceContainer();
        public readonly StandaloneCycles Cycles = new StandaloneCycles();

        public static readonly StandaloneManager Instance = new StandaloneManager();
    }
}
