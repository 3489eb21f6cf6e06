using Microsoft.VisualStudio.TestTools.UnitTesting;
using BusinessLogic.Exceptions;

namespace BusinessLogic.Tests
{
    [TestClass]
    public class ProgramFeaturesExTests
    {
        /// <summary>
        /// The licensed web-client count comes from the native vvtimer library; without it the check refuses
        /// with the message the login page shows.
        /// </summary>
        [TestMethod]
        public void WithoutTheLicenceLibrary_Refuses()
        {
            var refusal = Assert.ThrowsException<MessageForDisplayingOnLoginPageException>(() => new ProgramFeaturesEx(null));
            StringAssert.StartsWith(refusal.Message, "Не получилось прочитать данные из SelbeLia");
        }
    }
}
