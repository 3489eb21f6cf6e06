/*
 * Bundles what a drop onto a view carries: the dropped instances in Data, plus public fields for
 * related items, a callback and a condition descriptor. It holds no logic of its own.
 */
using System;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Item.PropertiesSet;


namespace SelbeLia.View.Services
{
    public class DropViewParameter : IDropViewParameter
    {
        public ItemInstance[] Data { get; set; }
        public ItemInstance LibraryItem;
        public ItemInstance ConnectItem;
        public Action<ItemInstance> Delegate;
        public ConditionalDescriptor ConditionalDescriptor;
    }
}
