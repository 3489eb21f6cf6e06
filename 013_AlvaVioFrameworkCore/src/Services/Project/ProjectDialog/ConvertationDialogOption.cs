/*
 * Choices of the conversion dialog; None is zero and so the default.
 */
namespace AlvaVio.Framework.Core.Services.Project.ProjectDialog
{
    public enum ConvertationDialogOption
    {
        None,
        Convert,
        DontConvert,
        OpenProject,
        Cancel,
    }
}
