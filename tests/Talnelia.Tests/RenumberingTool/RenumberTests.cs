using System;
using Autodesk.Revit.UI;
using RenumberingTool;
using Xunit;

namespace Talnelia.Tests.Renumbering
{
    public class RenumberTests
    {
        /// <summary>
        /// The last run of digits is increased and keeps its width, and the text around it is left
        /// unchanged. For example, "0009" plus 1 gives "0010", and "A001" plus 9 gives "A010".
        /// </summary>
        [Theory]
        [InlineData("7", 3, "10")]
        [InlineData("0009", 1, "0010")]   // leading zeros kept
        [InlineData("A001", 9, "A010")]   // prefix
        [InlineData("P-099-B", 1, "P-100-B")] // prefix and suffix
        [InlineData("L2-005", 2, "L2-007")]   // only the last number counts
        public void Incr_counts_on_from_the_start_value(string start, int increment, string expected)
        {
            Assert.Equal(expected, RExternalEvent.Incr(start, increment));
        }

        [Fact]
        public void Incr_without_digits_tells_the_user_and_gives_nothing()
        {
            // Text without digits shows an "Error" dialog naming the input and gives an empty
            // string.
            Assert.Equal(string.Empty, RExternalEvent.Incr("ABC", 1));
            Assert.Equal(Tuple.Create("Error", "ABC"), TaskDialog.LastShown);
        }
    }
}
