/*
 * Checks a comma-list parser. GetResult splits on commas, trims each piece and drops blank pieces.
 * It returns null instead of an empty array, which the test method checks alongside null input.
 */
namespace AlvaVio.Framework.Tests.SimpleTests
{
    using System.Linq;
    using FluentAssertions;
    using Microsoft.VisualStudio.TestTools.UnitTesting;

    [TestClass]
    public class SimpleExperiments
    {
        [TestMethod]
        public void StringEnumerationTest()
        {
            GetResult("a.b.c, qwer, %%").Should().BeEquivalentTo(new[]{"a.b.c", "qwer", "%%"});
            GetResult("a.b.c, qwer, qer").Should().BeEquivalentTo(new[]{"a.b.c", "qwer", "qer"});
            // ",," splits into three empty strings, all filtered out, so length is 0 and the
            // result is null.
            GetResult(",,").Should().BeNull(  "");
            GetResult("").Should().BeNull("");
            GetResult("a.b.c, qwer, qer,    vsdvs  ").Should().BeEquivalentTo(new[] { "a.b.c", "qwer", "qer", "vsdvs" });
            GetResult(null).Should().BeNull("");
            GetResult("a.b.c, qwer, qwerty").Should().BeEquivalentTo(new[] { "a.b.c", "qwer", "qwerty" });
        }

        private string []GetResult(string input)
        {
            // Null becomes an empty string, which Split turns into one empty piece that the filter
            // then removes.
            var retval = (input ?? string.Empty).Split(',').Select(x => x.Trim()).Where(x => !string.IsNullOrWhiteSpace(x)).ToArray();
            return retval.Length == 0 ? null : retval;

        }

    }
}
