using System;
using System.IO;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace BusinessLogic.Tests
{
    /// <summary>
    /// The cleaner that Global keeps for TempImage: copies of documents whose last access is older than the
    /// keeping time go, with the ".files" folder of an html copy; it looks again only after a third of that time.
    /// </summary>
    [TestClass]
    public class FolderCleanerTests
    {
        private string _folder;

        [TestInitialize]
        public void Init()
        {
            _folder = Path.Combine(Path.GetTempPath(), "TempImage_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_folder);
        }

        [TestCleanup]
        public void Cleanup()
        {
            Directory.Delete(_folder, true);
        }

        private string Copy(string name, TimeSpan age)
        {
            string path = Path.Combine(_folder, name);
            File.WriteAllText(path, "x");
            File.SetLastAccessTime(path, DateTime.Now - age);
            return path;
        }

        [TestMethod]
        public void Check_RemovesOldCopiesAndTheFilesFolderOfAnHtmlCopy()
        {
            // the unique name of a copy: project guid, attribute id, then the copy's own "date time" name
            string oldHtml = Copy("{0A1B}_7_2026-12-13_10_15_00.html", TimeSpan.FromMinutes(10));
            string filesFolder = Path.Combine(_folder, "2026-12-13 10_15_00.files");
            Directory.CreateDirectory(filesFolder);
            string oldJpg = Copy("{0A1B}_8_2026-12-13_10_16_00.jpg", TimeSpan.FromMinutes(10));
            string freshJpg = Copy("{0A1B}_8_2026-12-13_10_24_00.jpg", TimeSpan.FromMinutes(1));

            new FolderCleaner(_folder, TimeSpan.FromMinutes(5)).Check();

            Assert.IsFalse(File.Exists(oldHtml));
            Assert.IsFalse(Directory.Exists(filesFolder));
            Assert.IsFalse(File.Exists(oldJpg));
            Assert.IsTrue(File.Exists(freshJpg));
        }

        [TestMethod]
        public void Check_WithinAThirdOfTheKeepingTime_DoesNotLookAgain()
        {
            var cleaner = new FolderCleaner(_folder, TimeSpan.FromMinutes(5));
            cleaner.Check();
            string old = Copy("{0A1B}_8_2026-12-13_10_16_00.jpg", TimeSpan.FromMinutes(10));

            cleaner.Check();

            Assert.IsTrue(File.Exists(old));
        }
    }
}
