using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Talnelia.App.Controls;
using Xunit;

namespace Talnelia.Tests.Licensing
{
    public class BrandingTests
    {
        [Fact]
        public void TheBannerShowsTheBrandAndFollowsItsSize()
        {
            var banner = new TalneliaBanner();
            // The pictures sit inside the banner's first child control, in this order.
            var pictures = banner.Controls[0].Controls.OfType<PictureBox>().ToList();
            Assert.Equal(new[] { "pbText", "pbBlocks" }, pictures.Select(p => p.Name));
            Assert.All(pictures, p => Assert.NotNull(p.Image));

            banner.Size = new Size(600, 40);
            // Resizing the banner must resize that inner control with it.
            Assert.Equal(banner.Size, banner.Controls[0].Size);
        }

        [Fact]
        public void TheTrialBarIsPaintedInItsOwnColour()
        {
            var bar = new TrialProgressBar { Size = new Size(200, 20), Maximum = 100, Value = 50 };
            using (var bitmap = new Bitmap(200, 20))
            {
                bar.DrawToBitmap(bitmap, new Rectangle(0, 0, 200, 20));
                // At Value 50 of 100, the left half of the 200-pixel bar is filled, so x=50 falls
                // inside the fill and x=150 does not.
                Assert.Equal(Color.FromArgb(224, 105, 61).ToArgb(), bitmap.GetPixel(50, 10).ToArgb());
                Assert.NotEqual(Color.FromArgb(224, 105, 61).ToArgb(), bitmap.GetPixel(150, 10).ToArgb());
            }
        }
    }
}
