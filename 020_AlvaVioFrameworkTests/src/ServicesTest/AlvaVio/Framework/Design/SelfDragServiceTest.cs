/*
 * Holds an empty internal class without test attributes, so no tests are discovered here.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;

using AlvaVio.Framework.Core.Common;
using AlvaVio.Library;
using AlvaVio.Library.Collections;
using AlvaVio.Framework.Core.DataModel.Instances;

namespace AlvaVio.Framework.Tests.ServicesTest.AlvaVio.Framework.Design
{
    class SelfDragServiceTest
    {


    }
}
