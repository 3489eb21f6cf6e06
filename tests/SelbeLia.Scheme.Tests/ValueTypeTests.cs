using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq.Dynamic.Core.Exceptions;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Helper;
using SelbeLia.Scheme.Services.ValueType;

namespace SelbeLia.Scheme.Tests
{
    [TestClass]
    public class ValueTypeTests : SchemeTestBase
    {
        private static object Parse(string text, string type)
        {
            return new ExpressionValueParser(text, new ValueTypeDef(type)).Parse();
        }

        [TestMethod]
        public void TypedLiteralsAreParsedForTheirValueTypes()
        {
            Assert.AreEqual(new TimeSpan(1, 2, 0), Parse("T#1h2m", "TIME"));
            Assert.AreEqual(255m, Parse("16#FF", "INT"));
            Assert.AreEqual(new DateTime(2024, 3, 5), Parse("D#2024-03-05", "DATE"));
            Assert.AreEqual(new DateTime(2024, 3, 5, 14, 7, 0), Parse("DT#2024-03-05-14:07:00", "DATE_AND_TIME"));
            Assert.AreEqual(true, Parse("TRUE", "BOOL"));
            Assert.AreEqual(-5m, Parse("-5", "DINT"));
        }

        [TestMethod]
        public void AStructLiteralIsParsedByFieldNames()
        {
            string folder;
            var project = CreateProject(out folder);
            var point = project.RootItem.ManagementService.InsertChild(SchemeTypes.Struct, "Point", "Point");
            point.ManagementService.InsertChild(SchemeTypes.StructField, "X", "X").GetService<ValueTypeService>().ValueTypeString = "INT";
            point.ManagementService.InsertChild(SchemeTypes.StructField, "Delay", "Delay").GetService<ValueTypeService>().ValueTypeString = "TIME";

            var value = (Dictionary<string, object>)new ExpressionValueParser("{X = 16#10, Delay = T#5s}", new ValueTypeDef { ComplexTypeItem = point }).Parse();

            Assert.AreEqual(16m, value["X"]);
            Assert.AreEqual(TimeSpan.FromSeconds(5), value["Delay"]);
            var error = Assert.ThrowsException<ParseException>(() => new ExpressionValueParser("{Y = 1}", new ValueTypeDef { ComplexTypeItem = point }).Parse());
            StringAssert.Contains(error.Message, "Y");
            project.Dispose();
            Directory.Delete(folder, true);
        }

        [TestMethod]
        public void AWatchedRealShowsTheValueReadNotItsInitialValue()
        {
            string folder;
            var project = CreateProject(out folder);
            var program = project.RootItem.ManagementService.InsertChild(SchemeTypes.ProgramST, "Main", "Main");
            var level = program.FindChildByRefName("Declarations").ManagementService.InsertChild(SchemeTypes.LocalVar, "Level", "Level").GetService<ValueTypeService>();
            level.ValueTypeString = "REAL";
            level.ValueString = "1.5";

            // as the online session's watch formats a value read from the controller (ItemDebugSubscription.FormattedValue)
            Assert.AreEqual("2.5", level.ConvertValue(2.5));
            project.Dispose();
            Directory.Delete(folder, true);
        }

        [TestMethod]
        public void ADateShownUnderAThaiCultureReadsBackAsTheSameDate()
        {
            var date = new DateTime(2024, 3, 5, 14, 7, 0);
            var thai = new CultureInfo("th-TH");

            // the property grid shows a date value through its converter and reads the edited text back through it
            var text = STDateTimeConverter.Instance.ConvertToString(null, thai, date);
            Assert.AreEqual(date, STDateTimeConverter.Instance.ConvertFrom(null, thai, text));
        }

        [TestMethod]
        public void AMalformedLiteralIsReported()
        {
            Assert.ThrowsException<ParseException>(() => Parse("D#2024-13-45", "DATE"));
            Assert.ThrowsException<ParseException>(() => Parse("'text'", "INT"));
            Assert.ThrowsException<ParseException>(() => Parse("5 6", "INT"));
        }
    }
}
