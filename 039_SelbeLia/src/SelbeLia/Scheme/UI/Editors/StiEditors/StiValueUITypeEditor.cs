/*
 * Declares an empty class with no members or behaviour of its own.
 */
using System.Drawing.Design;
using System.Windows;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Base.PropertiesPresenter;
using AlvaVio.Framework.SelbeLia.Windows;
using SelbeLia.Scheme.Common;

namespace SelbeLia.Scheme.UI.Editors.StiEditors
{
    public class StiValueUITypeEditor
    {
    }
}
