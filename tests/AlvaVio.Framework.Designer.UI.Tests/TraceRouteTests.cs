using System.Collections.Generic;
using System.Linq;
using System.Windows;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Designer.UI.Services;
using AlvaVio.Framework.Designer.UI.Services.Persistance;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace AlvaVio.Framework.Designer.UI.Tests
{
    /// <summary>
    /// Route tracing of connections (TraceRouteService with its rules) around the elements of an editor,
    /// and its configuration as the type loader restores it.
    /// </summary>
    [TestClass]
    public class TraceRouteTests : DesignerTestBase
    {
        private static TraceRouteService CreateService(ItemInstance editor, TraceRouteServiceConfig config)
        {
            var visual = VisualInstance.CreateVisualInstanceByType(null, "AlvaVio.Tree.CommonTreeItem", null, editor, false, false, null);
            return new TraceRouteService { ServiceConfig = config, Instance = visual };
        }

        /// <summary>
        /// Every segment is horizontal or vertical and none passes through the inside of the rectangle
        /// </summary>
        private static void AssertOrthogonalAround(List<Point> path, Rect block)
        {
            for (int i = 1; i < path.Count; i++)
            {
                var a = path[i - 1];
                var b = path[i];
                Assert.IsTrue(a.X == b.X || a.Y == b.Y, "diagonal segment " + a + " - " + b);
                var segment = new Rect(a, b);
                var inside = segment.Left < block.Right && segment.Right > block.Left && segment.Top < block.Bottom && segment.Bottom > block.Top;
                Assert.IsFalse(inside, "segment " + a + " - " + b + " crosses the block");
            }
        }

        [TestMethod]
        public void ConnectionIsRoutedAroundTheElementBetweenItsEnds()
        {
            var project = CreateProject();
            var editor = project.RootItem.ManagementService.InsertChild(CommonItems.Item, "Scheme", "Scheme");
            AddElement(editor, "Block", 100, 20, 50, 60);
            var service = CreateService(editor, new TraceRouteServiceConfig { DisperceDelta = 10 });
            var start = new Point(20, 50);
            var end = new Point(220, 70);

            List<Point> path;
            Assert.IsTrue(service.FindPathInWidth(out path, start, end, new List<Point>()));

            Assert.AreEqual(start, path.First());
            Assert.AreEqual(end, path.Last());
            AssertOrthogonalAround(path, new Rect(100, 20, 50, 60));

            // an end on the same line behind the block
            Assert.IsTrue(service.FindPathInWidth(out path, start, new Point(220, 50), null));
            AssertOrthogonalAround(path, new Rect(100, 20, 50, 60));

            // the depth search finds a route too, and the route passes the given bend point
            var bend = new Point(60, 120);
            Assert.IsTrue(service.GetPathInDepth(out path, start, end, new List<Point> { bend }));
            Assert.IsTrue(path.Contains(bend));
            Assert.AreEqual(end, path.Last());
            AssertOrthogonalAround(path, new Rect(100, 20, 50, 60));
        }

        [TestMethod]
        public void RouteThatCannotBeFoundIsInvalidAndGoesStraight()
        {
            var project = CreateProject();
            var editor = project.RootItem.ManagementService.InsertChild(CommonItems.Item, "Scheme", "Scheme");
            AddElement(editor, "Block", 100, 20, 50, 60);

            // crossing elements is not allowed and going round them is off: no route
            var service = CreateService(editor, new TraceRouteServiceConfig { IsDisperseElementsEnabled = false, IsIntersectElementsEnabled = true });
            List<Point> path;
            Assert.IsFalse(service.FindPathInWidth(out path, new Point(20, 50), new Point(220, 70), null));
            CollectionAssert.AreEqual(new[] { new Point(20, 50), new Point(220, 50), new Point(220, 70) }, path);

            // without the restricting rules the same route is plain
            service.IsRestrictRulesEnabled = false;
            Assert.IsTrue(service.FindPathInWidth(out path, new Point(20, 50), new Point(220, 70), null));
            Assert.AreEqual(new Point(220, 70), path.Last());

            // nor may a route leave the editor
            var config = new TraceRouteServiceConfig { DisperceDelta = 10 };
            service = CreateService(editor, config);
            Assert.IsFalse(service.FindPathInWidth(out path, new Point(20, 25), new Point(220, -5), null));
            config.IsBoundsControlEnabled = false;
            Assert.IsTrue(service.FindPathInWidth(out path, new Point(20, 25), new Point(220, -5), null));
            AssertOrthogonalAround(path, new Rect(100, 20, 50, 60));
        }

        [TestMethod]
        public void ConfigurationRestoresSettingsAndCreatesTheRulesByTypeName()
        {
            var persist = new PersistConnectionServiceConfig
            {
                DisperceDelta = 7,
                SearchType = SearchType.Depth,
                Rules = new List<PersistConnectionRule>
                {
                    new PersistConnectionRule { TypeName = typeof(IterateXRule).AssemblyQualifiedName },
                    new PersistConnectionRule { TypeName = "" },
                    new PersistConnectionRule { TypeName = typeof(DisperseYRule).AssemblyQualifiedName },
                }
            };
            var config = new TraceRouteServiceConfig();
            persist.RestoreObject(config, null);

            Assert.AreEqual(7, config.DisperceDelta);
            Assert.AreEqual(SearchType.Depth, config.SearchType);
            Assert.AreEqual(10, config.MaxPath);
            Assert.AreEqual(2, config.Rules.Length);
            Assert.IsInstanceOfType(config.Rules[0], typeof(IterateXRule));
            Assert.IsInstanceOfType(config.Rules[1], typeof(DisperseYRule));
        }
    }
}
