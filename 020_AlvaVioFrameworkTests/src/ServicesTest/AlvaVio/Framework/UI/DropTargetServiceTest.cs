using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.TestBase;
using AlvaVio.Framework.UI.Services.Visual;
using SelbeLia.Scheme.Common;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using System.Windows;
using AlvaVio.Framework.Tests;
using AlvaVio.Framework.UI.Services.Visual.DragDrop;
using AlvaVio.Framework.SelbeLia.Common;

namespace AlvaVio.Framework.Tests.ServicesTest.AlvaVio.Framework.UI
{
    /// <summary>
    ///Это класс теста для DropTargetServiceTest, в котором должны
    ///находиться все модульные тесты DropTargetServiceTest
    ///</summary>
    [TestClass()]
    public class DropTargetServiceTest
    {
        /// <summary>
        /// Has the TestClass attribute but no test methods, so it runs nothing.
        /// </summary>
        public DropTargetServiceTest()
        {
        }

    }
}
