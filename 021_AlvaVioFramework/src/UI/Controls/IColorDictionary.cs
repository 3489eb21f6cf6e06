/*
 * Contract exposing a list of colour strings through a getter-only property.
 */
using AlvaVio.Framework.Core.Addins;
using System.Collections.Generic;

namespace AlvaVio.Framework.UI.Controls
{
    public interface IColorDictionary
    {
        List<string> Colors { get; }
        
    }
}
