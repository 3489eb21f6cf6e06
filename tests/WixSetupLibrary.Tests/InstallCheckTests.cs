using System;
using System.IO;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using WixSetupLibrary.WixCommon;

namespace WixSetupLibrary.Tests
{
    [TestClass]
    public class InstallCheckTests
    {
        private string _dir;
        private string _msi;
        private string _exe;

        [TestInitialize]
        public void Init()
        {
            _dir = Path.Combine(Path.GetTempPath(), "installcheck_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_dir);
            _msi = Path.Combine(_dir, "Product.msi");
            _exe = Path.Combine(_dir, "Product.exe");
        }

        [TestCleanup]
        public void Cleanup()
        {
            Directory.Delete(_dir, true);
        }

        // BuildSetupExe rebuilds while Check answers false: a missing msi or a too small exe asks
        // for another pass.
        [TestMethod]
        public void Check_MissingMsiOrSmallExe_AsksForAnotherBuild()
        {
            File.WriteAllText(_exe, "exe");
            Assert.IsFalse(new InstallCheck(_exe, _msi, 5, 1, 200).Check());

            File.WriteAllText(_msi, "msi");
            Assert.IsFalse(new InstallCheck(_exe, _msi, 5, 1, 200).Check());
        }

        // Once the attempts are used up the outputs are deleted and the build fails.
        [TestMethod]
        public void Check_AttemptsUsedUp_DeletesOutputsAndThrows()
        {
            File.WriteAllText(_exe, "exe");
            File.WriteAllText(_msi, "msi");

            var e = Assert.ThrowsException<Exception>(() => new InstallCheck(_exe, _msi, 5, 5, 200).Check());

            StringAssert.Contains(e.Message, "5");
            Assert.IsFalse(File.Exists(_exe));
            Assert.IsFalse(File.Exists(_msi));
        }
    }
}
