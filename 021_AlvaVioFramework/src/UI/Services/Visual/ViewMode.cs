/*
 * View layouts List, Table and Wrap; List is explicitly zero.
 */
namespace AlvaVio.Framework.UI.Services.Visual
{
    public enum ViewMode
    {
        List = 0,
        Table,
        Wrap
    }
}
