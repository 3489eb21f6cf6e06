/*
 * An empty internal class with no test attributes, so the test runner finds nothing here.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;

using AlvaVio.Framework.Core.Common;
using AlvaVio.Library;
using AlvaVio.Library.Collections;
using AlvaVio.Framework.Core.DataModel.Instances;

namespace AlvaVio.Framework.Tests.ServicesTest.AlvaVio.Framework.Design
{
    class ArrangeCanvasServiceTest
    {
    }
}
