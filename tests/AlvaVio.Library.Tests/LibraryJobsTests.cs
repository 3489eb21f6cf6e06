using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using AlvaVio.Library;
using AlvaVio.Library.Settings;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace AlvaVio.Library.Tests
{
    /// <summary>
    /// The jobs other parts rely on, through the library's own code.
    /// </summary>
    [TestClass]
    public class LibraryJobsTests
    {
        [TestMethod]
        public void XmlSerializerCache_SavesAndLoadsSettings()
        {
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            try
            {
                var settings = new PersistMonitoringSettings { UdpPort = 5005, UdpTimeoutStr = "00:00:07", ScadaProjectName = "Проект" };
                XmlSerializerCache.Save(settings, file);
                var loaded = XmlSerializerCache.Load<PersistMonitoringSettings>(file);

                Assert.AreEqual(5005, loaded.UdpPort);
                Assert.AreEqual("Проект", loaded.ScadaProjectName);
                Assert.AreEqual(TimeSpan.FromSeconds(7), loaded.UdpTimeout);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [TestMethod]
        public void Crc_OfKnownBytes_IsModbusCrc16_AndChecksAppendedCrc()
        {
            var message = Encoding.ASCII.GetBytes("123456789");
            var crc = CRC.Calculate(message);

            Assert.AreEqual((ushort) 0x4B37, crc);
            var framed = message.Concat(BitConverter.GetBytes(crc)).ToArray();
            Assert.IsTrue(CRC.CheckCrc(framed));
            framed[0] ^= 1;
            Assert.IsFalse(CRC.CheckCrc(framed));
        }

        [TestMethod]
        public void Archiver_PacksAndUnpacksBytes()
        {
            foreach (var gZip in new[] { true, false })
            {
                var data = Encoding.UTF8.GetBytes(string.Concat(Enumerable.Repeat("архив данных ", 200)));
                var packed = new MemoryStream();
                Archiver.Compress(new MemoryStream(data), packed, data.Length, gZip);
                Assert.IsTrue(packed.Length < data.Length);

                packed.Position = 0;
                var unpacked = new MemoryStream();
                Archiver.Decompress(packed, unpacked, (int) packed.Length, gZip);
                CollectionAssert.AreEqual(data, unpacked.ToArray());
            }
        }

        [TestMethod]
        public void ApplicationHlp_Initialize_CreatesLogFolder_AndTimedTraceWritesIntoIt()
        {
            var home = Path.Combine(Path.GetTempPath(), "AlvaVioLibraryTests_" + Guid.NewGuid().ToString("N"));
            try
            {
                ApplicationHlp.Initialize(home, "test_net.log", ApplicationHlpOptions.UseAssemblyResolver);
                TimedTrace.WriteTimed("Проверка {0}", 42);

                var logFile = Path.Combine(home, "sys_log", "test_net.log");
                Assert.IsTrue(ApplicationHlp.LogEnabled);
                Assert.AreEqual(Path.Combine(home, "sys_log"), ApplicationHlp.LogFolder);
                string text;
                using (var stream = new FileStream(logFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (var reader = new StreamReader(stream, Encoding.GetEncoding(1251)))
                    text = reader.ReadToEnd();
                StringAssert.Contains(text, "Проверка 42");
            }
            finally
            {
                System.Diagnostics.Trace.Listeners.Clear();
            }
        }

        [TestMethod]
        public void LocalizedEnumConverter_ShowsMyDisplayNames_AndReadsThemBack()
        {
            var converter = TypeDescriptor.GetConverter(typeof(DaysOfWeek));

            Assert.AreEqual("Вторник", LocalizedEnumConverter.GetDisplayValue(DaysOfWeek.Tuesday));
            Assert.AreEqual("Вторник", converter.ConvertToString(DaysOfWeek.Tuesday));
            Assert.AreEqual(DaysOfWeek.Friday, converter.ConvertFrom("Пятница"));
            Assert.AreEqual("Понедельник, Среда", LocalizedEnumConverter.GetDisplayValue(DaysOfWeek.Monday | DaysOfWeek.Wednesday));
        }
    }
}
