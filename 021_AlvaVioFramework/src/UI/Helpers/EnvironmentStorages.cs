/*
 * Five storage location names; CommonDocuments is the zero default value.
 */
namespace AlvaVio.Framework.UI.Helpers
{
    public enum EnvironmentStorages
    {
        CommonDocuments,
        ApplicationData,
        CommonAppData,
        Program,
        MyDocuments
    }
}
