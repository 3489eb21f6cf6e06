using System.Windows;
using Microsoft.VisualStudio.TestTools.UnitTesting;

using AlvaVio.Framework.Core.Common;
using AlvaVio.Library;
using AlvaVio.Library.Collections;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.UI.Services.Design.Common;
using AlvaVio.Framework.UI.Services.Design.Primitives;

namespace AlvaVio.Framework.Tests.ServicesTest.AlvaVio.Framework.Design
{
    /// <summary>
    /// Holds no tests; without TestClass it is not discovered by MSTest.
    /// </summary>
    class TransformServiceTest
    {


    }
}
