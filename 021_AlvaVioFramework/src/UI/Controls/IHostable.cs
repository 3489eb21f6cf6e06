/*
 * Contract for objects that expose a host control and a collection of legend items.
 */
using AlvaVio.Framework.UI.Services.Visual;

namespace AlvaVio.Framework.UI.Controls
{
    public interface IHostable
    {
        HostControl Host { get; }

        UICollection LegendItems { get; }
    }
}
