/*
 * Provides blank in-memory images for the form: a 32×32 icon and two 16×16 images, each built anew
 * on every property read.
 */
using System.Drawing;

namespace pelroNix
{
    public partial class frmBookPublisher
    {
        /// <summary>
        /// The form's icon and menu images; blank placeholders.
        /// </summary>
        private static class resources
        {
            public static Icon iMonkey
            {
                // The icon wraps the handle from GetHicon on a fresh, empty 32×32 bitmap.
                get { return Icon.FromHandle(new Bitmap(32, 32).GetHicon()); }
            }

            public static Image iAdd
            {
                get { return new Bitmap(16, 16); }
            }

            public static Image iDelete
            {
                get { return new Bitmap(16, 16); }
            }
        }
    }
}
