/*
 * Declares four add-in methods: Init and InitProject take services or a project, and CloseProject
 * and Close take nothing.
 */
using AlvaVio.Framework.Core.DataModel.Instances;
using System;

namespace AlvaVio.Framework.Core.Addins
{
    public interface IMS4DAddin
    {
        void Init(IServiceProvider serviceProvider);

        void InitProject(ProjectInstance projectInstance, IServiceProvider visualServices);

        void CloseProject();

        void Close();
    }
}
