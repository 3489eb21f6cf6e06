using System;
using System.ComponentModel;
using Alvavio.PropertyGrid.Props;
using AlvaVio.Library.Property;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace AlvaVio.PropertyGrid.Tests
{
    /// <summary>
    /// The value a grid row edits: what the editor writes reaches the component in the property's
    /// type, through the wrapping descriptor, and the row reads it back.
    /// </summary>
    [TestClass]
    public class WrappedPropertyValueTests
    {
        public enum Mode { Off, Manual, Auto }

        public class Sample
        {
            [DefaultValue(5)]
            public int Count { get; set; } = 5;
            public Mode Mode { get; set; } = Mode.Auto;
        }

        private static AlvavioWrappedPropertyValue Wrap(Sample sample, string name)
        {
            var pd = TypeDescriptor.GetProperties(sample)[name];
            var attrs = new Attribute[pd.Attributes.Count];
            pd.Attributes.CopyTo(attrs, 0);
            var wrapped = new WrappedPropertyDescriptor(pd, "0_" + name, attrs);
            return new AlvavioWrappedPropertyValue(wrapped, sample, pd.GetValue(sample));
        }

        [TestMethod]
        public void EditedTextIsStoredInThePropertyTypeAndShown()
        {
            var sample = new Sample();
            var value = Wrap(sample, "Count");
            string changed = null;
            value.PropertyChanged += (s, e) => changed = changed ?? e.PropertyName;

            value.Value = "42";

            Assert.AreEqual(42, sample.Count);
            Assert.AreEqual(42, value.Value);
            Assert.AreEqual("42", value.ToString());
            Assert.AreEqual("Value", changed);
        }

        [TestMethod]
        public void EnumValuesConvertFromNamesAndZeroOrNullGiveTheZeroValue()
        {
            var sample = new Sample();
            var value = Wrap(sample, "Mode");

            value.Value = "Manual";
            Assert.AreEqual(Mode.Manual, sample.Mode);

            value.Value = 0;
            Assert.AreEqual(Mode.Off, sample.Mode);

            sample.Mode = Mode.Auto;
            value.Value = null;
            Assert.AreEqual(Mode.Off, sample.Mode);
        }

        [TestMethod]
        public void TextThatDoesNotConvertLeavesTheComponentUnchanged()
        {
            var sample = new Sample { Count = 7 };
            var value = Wrap(sample, "Count");

            try
            {
                value.Value = "seven";
                Assert.Fail("the text was taken");
            }
            catch (Exception ex) when (!(ex is AssertFailedException))
            {
            }
            Assert.AreEqual(7, sample.Count);
            Assert.AreEqual(7, value.Value);
        }

        [TestMethod]
        public void ResetIsShownAfterTheValueIsReadAgain()
        {
            var sample = new Sample { Count = 9 };
            var value = Wrap(sample, "Count");
            Assert.IsTrue(value.IsOverriden);

            value.Descriptor.ResetValue(sample);
            value.NotifyValue();

            Assert.AreEqual(5, value.Value);
            Assert.IsFalse(value.IsOverriden);
        }

        [TestMethod]
        public void DescriptorNameIsMatchedWithoutTheGroupIndex()
        {
            var value = Wrap(new Sample(), "Count");
            Assert.AreEqual("Count", value.UnwrapDescName());
        }
    }
}
