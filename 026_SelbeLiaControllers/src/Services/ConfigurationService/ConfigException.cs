/*
 * Exception that carries the item instance it concerns alongside the message, so handlers can read
 * it through Instance.
 */
using AlvaVio.Framework.Core.DataModel.Instances;
using SelbeLia.Controllers.Adapters;
using System;

namespace SelbeLia.Controllers.Services.ConfigurationService
{
    public class ConfigException : Exception
    {
        public ItemInstance Instance;

        public ConfigException(string msg, ItemInstance inst) : base(msg)
        {
            Instance = inst;
        }

    }
}
