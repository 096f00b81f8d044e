/*
 * Checks that each named main-window icon resource resolves to an SVG with a non-empty path and a
 * colour other than the SvgPath default.
 */
using Eir.Tools;
using Xunit;

namespace EirLibrary.Tests
{
    public class IconTests
    {
        [Fact]
        public void EachIconOfTheMainWindowIsFoundInTheResources()
        {
            foreach (string name in new[] { "StartTracesIcon", "StopTracesIcon", "SaveIcon", "ImportIcon", "WarningIcon" })
            {
                SvgPath icon = SvgPathFinder.FindInResources($"Eir.Resources.{name}.svg");

                Assert.False(string.IsNullOrEmpty(icon.Path), name);
                Assert.NotEqual(SvgPath.DefaultColor, icon.Color);
            }
        }
    }
}
