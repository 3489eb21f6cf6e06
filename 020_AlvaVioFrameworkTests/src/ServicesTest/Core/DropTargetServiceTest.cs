/*
 * Checks how a DragOver raised on the deepest of four chained items spreads through their
 * DropTargetServices. A private helper builds the chain and wires each service with counting
 * handlers whose amounts add up to a distinct total. It then calls OnDragOver on the deepest
 * service and compares the total with the expected count. One test uses the live service and the
 * other disposes it first.
 */
using System;

using Microsoft.VisualStudio.TestTools.UnitTesting;

using AlvaVio.Framework.Core.Common;
using AlvaVio.Library;
using AlvaVio.Library.Collections;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Item.DragDrop;
using AlvaVio.Framework.TestBase;

namespace AlvaVio.Framework.Tests.ServicesTest.Core
{
    [TestClass]
    public class DropTargetServiceTest
    {
        private TestContext testContextInstance;

        public TestContext TestContext
        {
            get { return testContextInstance; }
            set { testContextInstance = value; }
        }

        # region Additional test attributes
        // You can use the following additional attributes as you write your tests:
        //
        // Use ClassInitialize to run code before running the first test in the class
       [ClassInitialize()]
        public static void MyClassInitialize(TestContext testContext)
        {
            // Runs the shared test setup once, before the first test in this class.
            TestUtils.InitTests(null);
        }

        // Use TestInitialize to run code before running each test 
        [TestInitialize()]
        public void MyTestInitialize()
        {
        }

        // Use TestCleanup to run code after each test has run
        [TestCleanup()]
        public void MyTestCleanup()
        {
        }

        #endregion

        /// <summary>
        ///  привести объекты в первое состояние и вызвать событие
        /// </summary>
        [TestMethod]
        public void DragDropEventHandlerTest()
        {
            // 3101 is 1 for the leaf's DragOver, 100 for its DragOvered, and 1000 for each of the
            // other three items' ChildDragOver. The leaf's own throwing ChildDragOver must not
            // make OnDragOver fail.
            DragDropEventHandlerInternalTest(9999 - 6898, false);
        }

        [TestMethod]
        public void DragDropEventHandlerDisposeTest()
        {
            // After Dispose no handler is expected to run, so the total stays 0.
            DragDropEventHandlerInternalTest(0, true);
        }

        private void DragDropEventHandlerInternalTest(int count, bool dispose)
        {
            int passed = 0;

            ItemInstance obj0_0 = new ItemInstance();
            obj0_0.LoadServices();
            DropTargetService s0_0 = new DropTargetService() { Instance = obj0_0 };
            obj0_0.Services.AddService(s0_0);

            ItemInstance obj0_1 = new ItemInstance();
            obj0_1.LoadServices();
            DropTargetService s0_1 = new DropTargetService() {Instance = obj0_1 };
            obj0_1.Services.AddService(s0_1);
            // Each new item gets an Own link back to the previous one, forming the chain obj0_0,
            // obj0_1, obj0_0_0, obj0_0_0_0.
            obj0_1.AddLink(CommonLinks.Own, LinkDirection.Backward, obj0_0);

            ItemInstance obj0_0_0 = new ItemInstance();
            obj0_0_0.LoadServices();
            DropTargetService s0_0_0 = new DropTargetService() { Instance = obj0_0_0 };
            obj0_0_0.Services.AddService(s0_0_0);
            obj0_0_0.AddLink(CommonLinks.Own, LinkDirection.Backward, obj0_1);

            ItemInstance obj0_0_0_0 = new ItemInstance();
            obj0_0_0_0.LoadServices();
            DropTargetService s0_0_0_0 = new DropTargetService();
            s0_0_0_0.Instance = obj0_0_0_0;
            obj0_0_0_0.Services.AddService(s0_0_0_0);
            obj0_0_0_0.AddLink(CommonLinks.Own, LinkDirection.Backward, obj0_0_0);

            // Handler amounts differ by orders of magnitude, so the final total shows which
            // handlers ran and how many times.
            s0_0_0_0.DragOver += (b, c) =>
            {
                // 1
                passed++;
            };

            s0_0_0_0.DragOvered += (b, c) =>
            {
                // 100
                passed += 100;
            };

            s0_0_0.ChildDragOver += (b, c) =>
            {
                // 1000
                passed += 1000;
            };

            s0_0.ChildDragOver += (b, c) =>
            {
                // 1000
                passed += 1000;
            };

            s0_1.ChildDragOver += (b, c) =>
            {
                // 1000
                passed += 1000;
            };

            // Throws if invoked, so the expected totals hold only if this exception does not leave
            // OnDragOver.
            s0_0_0_0.ChildDragOver += (b, c) =>
            {
                throw new Exception();
            };

            if(dispose)
                s0_0_0_0.Dispose();

            // Null sender and arguments are passed; none of the handlers here read them.
            s0_0_0_0.OnDragOver(null, null);

            Assert.AreEqual(passed, count);
        }

    }
}
