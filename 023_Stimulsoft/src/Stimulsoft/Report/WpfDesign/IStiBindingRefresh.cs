/*
 * Contract for items whose bindings StiPropertyGrid.RefreshBinding refreshes while walking the
 * item tree.
 */
namespace Stimulsoft.Report.WpfDesign
{
    public interface IStiBindingRefresh
    {
        void RefreshBinding();
    }
}
