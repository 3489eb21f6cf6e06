/*
 * Carries the scaled item, its Value input, the scale type item and the parameter items that
 * CompileScaleUsageService works from.
 */
using System.Collections.Generic;
using AlvaVio.Framework.Core.DataModel.Instances;

namespace SelbeLia.Controllers.Services.CompileUsageService
{
    public class ScaleSettings
    {
        public ItemInstance ScaledItem;

        public ItemInstance Input;

        public ItemInstance Scale;

        public List<ItemInstance> ScaleParams = new List<ItemInstance>();
    }
}
