// Stands in for the OPC .NET API (OpcNetApi.dll), namespace Opc: item identifiers, results and URLs.
using System;

namespace Opc
{
    public class ItemIdentifier
    {
        public ItemIdentifier(string itemName)
        {
            ItemName = itemName;
        }

        public ItemIdentifier(string itemPath, string itemName)
        {
            ItemPath = itemPath;
            ItemName = itemName;
        }

        public ItemIdentifier(ItemIdentifier item)
        {
            if (item == null) return;
            ItemPath = item.ItemPath;
            ItemName = item.ItemName;
            ServerHandle = item.ServerHandle;
        }

        public string ItemName { get; set; }
        public string ItemPath { get; set; }
        public object ServerHandle { get; set; }
    }

    /// <summary>An item identifier with the outcome of the operation on it.</summary>
    public class IdentifiedResult : ItemIdentifier
    {
        public IdentifiedResult(ItemIdentifier item, ResultID resultID) : base(item)
        {
            ResultID = resultID;
        }

        public ResultID ResultID { get; set; }
    }

    public struct ResultID
    {
        public static readonly ResultID S_OK = new ResultID("S_OK");
        public static readonly ResultID E_UNKNOWN_ITEM_NAME = new ResultID("E_UNKNOWN_ITEM_NAME");

        public ResultID(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public override string ToString() => Name;
    }

    /// <summary>A server URL: scheme://host[:port]/path, e.g. opcda://localhost/Vendor.Server.1.</summary>
    public class URL
    {
        public URL(string url)
        {
            if (url == null) throw new ArgumentNullException(nameof(url));
            int schemeEnd = url.IndexOf("://", StringComparison.Ordinal);
            if (schemeEnd <= 0) throw new ArgumentException("Not a server URL: " + url, nameof(url));

            Scheme = url.Substring(0, schemeEnd);
            string rest = url.Substring(schemeEnd + 3);
            int pathStart = rest.IndexOf('/');
            string host = pathStart < 0 ? rest : rest.Substring(0, pathStart);
            Path = pathStart < 0 ? string.Empty : rest.Substring(pathStart + 1);

            int portStart = host.IndexOf(':');
            if (portStart >= 0)
            {
                Port = int.Parse(host.Substring(portStart + 1));
                host = host.Substring(0, portStart);
            }
            HostName = host;
        }

        public string Scheme { get; }
        public string HostName { get; }
        public int Port { get; }
        public string Path { get; }

        public override string ToString() =>
            Scheme + "://" + HostName + (Port != 0 ? ":" + Port : "") + "/" + Path;
    }
}
