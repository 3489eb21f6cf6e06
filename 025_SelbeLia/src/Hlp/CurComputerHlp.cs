using System;
using System.ComponentModel;
using System.Linq;
using AlvaVio.Library.Network;

namespace SelbeLia.Hlp
{
    /// <summary>
    /// The computer the program runs on, as the computer information control lists it: its
    /// name, its addresses and the project computer it is.
    /// </summary>
    public class CurComputerHlp
    {
        public CurComputerHlp()
        {
            Name = Environment.MachineName;
            Addresses = string.Join(", ", IPAddressHlp.LocalAddresses.Select(a => a.ToString()));
            var project = RT.RTManager.DirectInstance?.Project;
            ProjectComputer = project?.CurrentComputer?.Name ?? string.Empty;
        }

        [DisplayName("Компьютер")]
        public string Name { get; private set; }

        [DisplayName("Адреса")]
        public string Addresses { get; private set; }

        [DisplayName("Компьютер проекта")]
        public string ProjectComputer { get; private set; }
    }
}
