/*
 * An empty internal class lacking test attributes, so no tests are discovered or run from here.
 */
using System.Windows;
using Microsoft.VisualStudio.TestTools.UnitTesting;

using AlvaVio.Framework.Core.Common;
using AlvaVio.Library;
using AlvaVio.Library.Collections;
using AlvaVio.Framework.Core.DataModel.Instances;

namespace AlvaVio.Framework.Tests.ServicesTest.AlvaVio.Framework.Design
{
    class TransformServiceTest
    {


    }
}
