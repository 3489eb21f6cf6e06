/*
 * Works out which configured computer the local machine is and returns the answer as XML
 * attributes of a Result. With exactly one computer, that computer is always chosen. It counts as
 * main unless redundancy is on, in which case it is main only if its main IP list holds a local
 * address. With several computers, each one's main IP list is checked, and so is its redundant
 * list when redundancy is on.
 */
using System.Xml.Serialization;
using AlvaVio.Library;
using AlvaVio.Library.Network;
using SelbeLia.Hlp;

namespace SelbeLia.Services
{
    /// <summary>
    /// If nothing matches, the defaults stay: DefineInfoByIP false, CurrentComputer null and
    /// MainComputer false.
    /// </summary>
    public class Result
    {
        [XmlAttribute]
        public bool DefineInfoByIP { get; set; } = false;

        [XmlAttribute]
        public string CurrentComputer { get; set; }

        [XmlAttribute]
        public bool MainComputer { get; set; }
    }

    class StartupInfoService:IRequestProcessor
    {               
        public string Process(IProjectHlp project, string request)
        {
            Result result = new Result();
            if (project.Computers.Count == 1)
            {
                result.DefineInfoByIP = true;
                ComputerHlp pc = project.Computers[0];
                result.CurrentComputer = pc.DisplayName;

                if (pc.UseReserv)
                {
                    result.MainComputer = CheckIPs(pc.Settings.MainIP);
                }  
                else
                {
                    result.MainComputer = true;
                }
            }
            else
            {
                // The loop never exits early, so a later matching computer overwrites an earlier
                // one. Within one computer, a redundant-IP match overrides a main-IP match: if
                // both lists contain a local address, MainComputer ends up false.
                foreach (ComputerHlp pc in project.Computers)
                {
                    if (CheckIPs(pc.Settings.MainIP))
                    {
                        result.DefineInfoByIP = true;
                        result.CurrentComputer = pc.DisplayName;
                        result.MainComputer = true;
                    }

                    if (pc.UseReserv && CheckIPs(pc.Settings.RedundantIP)) 
                    {
                        result.DefineInfoByIP = true;
                        result.CurrentComputer = pc.DisplayName;
                        result.MainComputer = false;
                    }
                }
            }

            return XmlSerializerCache.SaveToString(result);
        }

        /// <summary>
        /// Returns true when the given address string contains an address of this machine, as
        /// decided by IPAddressHlp.ContainLocalAddress.
        /// </summary>
        private bool CheckIPs(string ips)
        {
            return IPAddressHlp.ContainLocalAddress(ips);
        }
    }    
}
