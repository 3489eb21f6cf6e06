using Microsoft.VisualStudio.TestTools.UnitTesting;
using SelbeLia.Hlp;
using SelbeLiaLib;

namespace RuntimeHost.Tests
{
    /// <summary>The project's shift schedule, as the runtime's clients read it by shift name.</summary>
    [TestClass]
    public class WorktimesTests
    {
        [TestMethod]
        public void ARenamedShiftIsFoundByItsNewName()
        {
            var project = Host.OpenProject("Смены");
            // a new project's system root starts with the three default shifts
            var worktimes = ((IProjectHlp)Host.HoldServices(project)).SystemTreeRootItem.Worktimes;
            worktimes.Initialize();

            worktimes["Смена 1"].Name = "Дневная";

            ((IWorktimesCOM)worktimes).GetWorktime("Дневная", out int id, out _, out _);
            Assert.AreEqual(1, id);
            Assert.IsFalse(worktimes.TryGetWorktime("Смена 1", out _));
        }
    }
}
