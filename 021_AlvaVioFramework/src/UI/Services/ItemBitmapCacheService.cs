/*
 * Declares an internal class that has no members, fields or behaviour of its own.
 */
using System.Windows;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Library;
using AlvaVio.Library.Persistence;

namespace AlvaVio.Framework.UI.Services
{
    internal class ItemBitmapCacheService
    {
    }
}
