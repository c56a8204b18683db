/*
 * Returns fixed interface strings by numeric index, with an empty string for any index not listed,
 * and supplies blank bitmaps for the brand images.
 */
using System.Drawing;

namespace Talnelia.Bootstrap
{
    internal static class StringTable
    {
        internal static string ReadString(int index)
        {
            switch (index)
            {
                case 1: return "https://www.talnelia.com/";
                case 8916: return "pbText";
                case 8953: return "Visit Talnelia";
                case 9018: return "pbBlocks";
                case 9055: return "panelGradient";
                case 9088: return "TalneliaBanner";
                default: return string.Empty;
            }
        }
    }

    /// <summary>Blank placeholders for the Talnelia brand images</summary>
    internal static class BrandImages
    {
        /// <summary>
        /// Each read allocates a new bitmap, so repeated reads give distinct objects, each of which
        /// its caller must dispose.
        /// </summary>
        internal static Image TalneliaText => new Bitmap(76, 33);

        internal static Image TalneliaBlocks => new Bitmap(25, 30);
    }
}
