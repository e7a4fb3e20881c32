using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Helpers
{
    // Scale factors for the dialogs, which are designed at 96 DPI and fixed sizes.
    internal static class DisplayScale
    {
        // Screen DPI relative to the 96 DPI the dialogs were designed at (1 when it cannot be read).
        internal static float DpiRatio()
        {
            try
            {
                using (Graphics graphics = Graphics.FromHwnd(IntPtr.Zero))
                {
                    return graphics.DpiY > 0 ? graphics.DpiY / 96f : 1f;
                }
            }
            catch (Exception)
            {
                return 1f;
            }
        }

        internal static Bitmap Resize(Image image, float factor)
        {
            int width = Math.Max(1, (int)Math.Round(image.Width * factor));
            int height = Math.Max(1, (int)Math.Round(image.Height * factor));
            Bitmap bitmap = new Bitmap(width, height);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                graphics.DrawImage(image, 0, 0, width, height);
            }
            return bitmap;
        }

        private sealed class ScaledImage
        {
            internal Image Original;
            internal Image Scaled;
        }

        private static readonly ConditionalWeakTable<object, ScaledImage> scaledImages = new ConditionalWeakTable<object, ScaledImage>();

        // Scales the owner's image from the one it had before it was first scaled, so callers that
        // rescale on every resize do not enlarge it again and again. An image assigned in between
        // becomes the new original.
        internal static Image Rescale(object owner, Image current, float factor)
        {
            if (current == null)
            {
                return null;
            }
            ScaledImage entry = scaledImages.GetOrCreateValue(owner);
            if (!ReferenceEquals(current, entry.Scaled))
            {
                entry.Original = current;
            }
            entry.Scaled = Resize(entry.Original, factor);
            return entry.Scaled;
        }
    }

    internal static class SharedHolder45
    {
        /// <summary>
        /// Computed once per dialog: scaleX and scaleY are the form's current size relative to its
        /// design size (baseWidth x baseHeight, the outer size at 96 DPI), used to scale margins;
        /// imageScale is the screen DPI ratio, used for images and image buttons, which Windows
        /// Forms does not scale.
        /// </summary>
        internal static void ComputeScale(Form form, int baseWidth, int baseHeight, out float scaleX, out float scaleY, out float imageScale)
        {
            scaleX = baseWidth > 0 && form.Width > 0 ? (float)form.Width / baseWidth : 1f;
            scaleY = baseHeight > 0 && form.Height > 0 ? (float)form.Height / baseHeight : 1f;
            imageScale = DisplayScale.DpiRatio();
        }
    }

    internal static class SlateToken
    {
        internal static void GetScale(Control control, out float scaler)
        {
            scaler = DisplayScale.DpiRatio();
        }
    }

    internal static class ControlScaler
    {
        // Enlarges a button's image by the factor; the button itself is already scaled with its form.
        internal static void ScaleControl(ButtonBase button, float factor)
        {
            if (button.Image != null)
            {
                button.Image = DisplayScale.Rescale(button, button.Image, factor);
            }
        }
    }

    internal static class HazelToken
    {
        internal static void ScalePicture(PictureBox picture, float factor)
        {
            if (picture.Image == null)
            {
                return;
            }
            picture.Image = DisplayScale.Rescale(picture, picture.Image, factor);
            if (picture.SizeMode == PictureBoxSizeMode.Normal)
            {
                picture.Size = picture.Image.Size;
            }
        }
    }
}
