using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Threading;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using SelbeLia.Resources.Localization;

namespace SelbeLia.Resources.Localization.Tests
{
    /// <summary>
    /// An enum declared the way the product's enums use the converter (e.g. ScaleType in 025).
    /// </summary>
    [TypeConverter(typeof(SelbeLiaLocalizedResourcesEnumConverter<ScaleType>))]
    public enum ScaleType
    {
        [Display(Name = "en-US,Resolution")]
        Разрешение = 0,
        [Display(Name = "en-US,Size")]
        Размеры = 1,
    }

    [TestClass]
    public class EnumConverterTests
    {
        private CultureInfo _savedCulture;

        [TestInitialize]
        public void SaveCulture()
        {
            _savedCulture = Thread.CurrentThread.CurrentUICulture;
        }

        [TestCleanup]
        public void RestoreCulture()
        {
            Thread.CurrentThread.CurrentUICulture = _savedCulture;
        }

        [TestMethod]
        public void DisplayTextOfTheCultureAndBack()
        {
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
            TypeConverter converter = TypeDescriptor.GetConverter(typeof(ScaleType));

            Assert.AreEqual("Size", converter.ConvertToString(ScaleType.Размеры));
            Assert.AreEqual(ScaleType.Размеры, converter.ConvertFromString("Size"));
        }

        [TestMethod]
        public void OtherCultureShowsAndParsesMemberName()
        {
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("ru-RU");
            TypeConverter converter = TypeDescriptor.GetConverter(typeof(ScaleType));

            Assert.AreEqual("Размеры", converter.ConvertToString(ScaleType.Размеры));
            Assert.AreEqual(ScaleType.Размеры, converter.ConvertFromString("Размеры"));
        }
    }
}
