/*
 * Gives EventsTable its own default style key and runs InitializeCommands once, when the type is
 * first used.
 */
using System.Windows;
using AlvaVio.Framework.Core;
using AlvaVio.Framework.UI.Editors;
using AlvaVio.Library.CustomControls;

namespace AlvaVio.Framework.UI.Tables
{
    public class EventsTable : LegendTable
    {
        static EventsTable()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(EventsTable), new FrameworkPropertyMetadata(typeof(EventsTable)));
            InitializeCommands();
        }
    }
}
