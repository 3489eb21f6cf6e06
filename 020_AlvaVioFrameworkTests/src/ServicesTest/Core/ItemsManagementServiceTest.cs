/*
 * Declares an empty internal class with no test attributes, so no tests run from it.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;

using AlvaVio.Framework.Core.Common;
using AlvaVio.Library;
using AlvaVio.Library.Collections;
using AlvaVio.Framework.Core.DataModel.Instances;

namespace AlvaVio.Framework.Tests.ServicesTest.Core
{
    class ItemsManagementServiceTest
    {
    }
}
