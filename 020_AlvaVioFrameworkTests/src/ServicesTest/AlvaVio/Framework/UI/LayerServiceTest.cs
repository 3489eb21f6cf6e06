using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.TestBase;
using AlvaVio.Framework.UI.Services.Visual;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using System.Windows;
using AlvaVio.Framework.Tests;

namespace AlvaVio.Framework.Tests.ServicesTest.AlvaVio.Framework.UI
{
    /// <summary>
    ///	This is a test class for LayerServiceTest and is intended
    ///	to contain all LayerServiceTest Unit Tests
    ///	</summary>
	internal class LayerServiceTest
    {
        /// <summary>
        /// Holds no tests, and the class is internal with no TestClass attribute, so the runner
        /// finds nothing here.
        /// </summary>
        public LayerServiceTest()
        {

        }
	}
}
