/*
 * Access kind with explicit values 0 and 1, carrying no display attributes or type converter.
 */
using System.ComponentModel.DataAnnotations;
using AlvaVio.Framework.Core.DataModel.Types;
using SelbeLia.Resources.Localization;
using SelbeLia.Scheme.Properties;

namespace SelbeLia.Types
{
    /// <summary>
    /// Тип доступа.
    /// </summary>
    public enum LocalAccessTypes
    {
        Local = 0,
        Temp  = 1,
    }
}
