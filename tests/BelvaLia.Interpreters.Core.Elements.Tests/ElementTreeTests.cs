using System.Globalization;
using System.Threading;
using BelvaLia.Interpreters.Core.Elements;
using BelvaLia.Interpreters.Core.Elements.Actions;
using BelvaLia.Interpreters.Core.Elements.Events;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace BelvaLia.Interpreters.Core.Elements.Tests
{
    /// <summary>
    /// The element tree the bridge builds and the serializers read: owners, client ids and event merging.
    /// </summary>
    [TestClass]
    public class ElementTreeTests
    {
        [TestMethod]
        public void Collections_OwnTheirItems_AndEventsOfOneTypeMerge()
        {
            var window = new WindowElement { Id = "10" };
            var button = new ButtonElement { Id = "11" };
            window.Children.Add(button);

            // A child takes the element as parent, so its client id and lookups go through it.
            Assert.AreSame(window, button.Parent);
            Assert.AreEqual("10_11", button.ClientId);
            Assert.AreSame(button, window.FindElement("11", true));

            // A second click event adds its actions to the first; an action whose client id is
            // already there is skipped.
            var first = new ClickEvent { Id = "e1", Parent = button };
            first.SetActionsParent(button);
            first.Actions.Add(new LoginAction { Id = "a1" });
            var second = new ClickEvent { Id = "e2", Parent = button };
            second.SetActionsParent(button);
            second.Actions.Add(new LogoutAction { Id = "a2" });
            second.Actions.Add(new LogoutAction { Id = "a1" });
            button.Events.Add(first);
            button.Events.Add(second);

            Assert.AreEqual(1, button.Events.Count);
            CollectionAssert.AreEqual(new[] { "10_11_a1", "10_11_a2" }, new[] { first.Actions[0].ClientId, first.Actions[1].ClientId });
        }

        [TestMethod]
        public void FindElementsWithType_FindsButtonsInsideAPanel()
        {
            var document = new Document();
            var panel = new PanelElement { Id = "1" };
            var button = new ButtonElement { Id = "2" };
            document.Children.Add(panel);
            panel.Children.Add(button);

            CollectionAssert.AreEqual(new IElement[] { button }, (System.Collections.ICollection)document.FindElementsWithType(typeof(ButtonElement), document));
        }

        [TestMethod]
        public void CustomGeometryWithDecimalsNormalizesUnderRussianCulture()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("ru-RU");
            try
            {
                // A path as the editor writes it (decimal points), scaled to the shape's size.
                var shape = new GeometryElement { Width = 100, Height = 50, BorderGeometry = "M 0,0 L 12.5,25 L 25,12.5 Z" };
                shape.NormalizeGeometry();
                Assert.AreEqual("M  0.00,0.00  L  50.00,50.00  L  100.00,25.00  Z", shape.ChangedProperties["BorderGeometry"].Value);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
