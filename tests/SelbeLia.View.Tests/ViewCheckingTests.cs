using AlvaVio.Framework.Core.DataModel.Types;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using SelbeLia.View.Common;

namespace SelbeLia.View.Tests
{
    /// <summary>
    /// The view checks (040's ViewCheckingService) that the shipped SelbeLia project type carries, run by the project check.
    /// </summary>
    [TestClass]
    public class ViewCheckingTests : ViewTestBase
    {
        [TestMethod]
        public void ProjectCheckReportsConverterWithoutPointsAndDeletesItWhenCorrecting()
        {
            string folder;
            var project = CreateProject(out folder, TypesManager.Instance.GetProjectTemplate("SelbeLia.Project.GeneralProject"));
            var converter = project.RootItem.ManagementService.InsertChild(ViewTypes.InterpolationConverter);
            converter.ManagementService.InsertChild(ViewTypes.InterpolationPoint);

            // a check alone reports the converter with a single point and keeps it
            CollectionAssert.Contains(project.ManagementService.CheckProject(false), "Конвертация не имеет опорных точек и скорее всего подлежит удалению");
            Assert.IsFalse(converter.Disposed);

            // correcting deletes it
            project.ManagementService.CheckProject(true);
            Assert.IsTrue(converter.Disposed);
        }
    }
}
