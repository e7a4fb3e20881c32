/*
 * Supplies new images of fixed sizes for the add-in's ribbon, forms and logo. Every provider class
 * forwards to BlankImage, which builds a fresh Bitmap, or an Icon for forms, on each call. Nothing
 * is cached, so two calls return two separate objects, even when they go to the same provider.
 * Each caller owns the object it gets and is the one who can dispose it. The sizes are fixed per
 * provider: 32x32 for the large-button providers, 183x183 for the logo, 16x16 for the rest, and a
 * 32x32 icon for forms.
 */
using System.Drawing;

namespace Helpers
{
    // The add-in's pictures are not shipped with the source: every provider hands out a blank
    // placeholder of the size its control shows (16x16 buttons and menu items, 32x32 large ribbon
    // buttons, the logon logo box, and form icons).
    internal static class BlankImage
    {
        /// <summary>
        /// Returns a new Bitmap in the default Format32bppArgb pixel format. GDI+ rejects a zero or
        /// negative width or height with ArgumentException, so every size passed in must be at
        /// least 1.
        /// </summary>
        internal static Bitmap Create(int width, int height)
        {
            return new Bitmap(width, height);
        }

        /// <summary>
        /// Uses size for both width and height, so CreateIcon(32) yields a 32x32 icon.
        /// </summary>
        internal static Icon CreateIcon(int size)
        {
            // The bitmap is needed only as the source of the icon handle, so the using block
            // disposes it as soon as the icon has been built.
            using (Bitmap bitmap = new Bitmap(size, size))
            {
                // GetHicon makes a native icon handle from the bitmap and FromHandle wraps it.
                // Clone then gives the caller its own Icon object, which it goes on using after
                // the bitmap has been disposed.
                return (Icon)Icon.FromHandle(bitmap.GetHicon()).Clone();
            }
        }
    }

    internal static class FormIcon
    {
        /// <summary>
        /// The only provider here that returns an Icon rather than a Bitmap: forms get a 32x32 icon
        /// through CreateIcon.
        /// </summary>
        internal static Icon GetImage() => BlankImage.CreateIcon(32);
    }

    internal static class LogoImageProvider
    {
        /// <summary>
        /// The logo is the one size that is not a button size: 183 by 183 pixels, against 16 or 32
        /// for the ribbon providers.
        /// </summary>
        internal static Bitmap GetImage() => BlankImage.Create(183, 183);
    }

    internal static class BlankImages
    {
        /// <summary>
        /// This is a property, not a method, so each read of Image builds another 16x16 bitmap.
        /// Reading it twice yields two distinct objects.
        /// </summary>
        internal static Bitmap Image => BlankImage.Create(16, 16);
    }

    internal static class DefaultImages
    {
        /// <summary>
        /// Behaves like BlankImages.Image: each property read gives a new 16x16 bitmap.
        /// </summary>
        internal static Bitmap Image => BlankImage.Create(16, 16);
    }

    internal static class LargeConnectImageProvider
    {
        /// <summary>
        /// 32x32 matches the large ribbon controls; the small controls use the 16x16 providers
        /// further down.
        /// </summary>
        internal static Bitmap GetImage() => BlankImage.Create(32, 32);
    }

    internal static class RefreshImageProvider
    {
        internal static Bitmap GetImage() => BlankImage.Create(32, 32);
    }

    internal static class DataManagerImage
    {
        internal static Bitmap GetImage() => BlankImage.Create(32, 32);
    }

    internal static class ChatBotImage
    {
        internal static Bitmap GetImage() => BlankImage.Create(32, 32);
    }

    internal static class ClearImage
    {
        internal static Bitmap GetImage() => BlankImage.Create(16, 16);
    }

    internal static class DeleteImage
    {
        internal static Bitmap GetImage() => BlankImage.Create(16, 16);
    }

    internal static class WorksheetImage
    {
        internal static Bitmap GetImage() => BlankImage.Create(16, 16);
    }

    internal static class FindIconResource
    {
        internal static Bitmap GetImage() => BlankImage.Create(16, 16);
    }

    internal static class TipPicture
    {
        internal static Bitmap GetImage() => BlankImage.Create(16, 16);
    }

    internal static class SecondImageProvider
    {
        internal static Bitmap GetImage() => BlankImage.Create(16, 16);
    }

    internal static class ViewImage
    {
        internal static Bitmap GetImage() => BlankImage.Create(16, 16);
    }

    internal static class StateHolder038
    {
        internal static Bitmap GetImage() => BlankImage.Create(16, 16);
    }

    internal static class StateHolder060
    {
        internal static Bitmap GetImage() => BlankImage.Create(16, 16);
    }

    internal static class CancelledStatusImage
    {
        internal static Bitmap GetImage() => BlankImage.Create(16, 16);
    }

    internal static class ImportImage
    {
        internal static Bitmap GetImage() => BlankImage.Create(16, 16);
    }

    internal static class ConnectImageProvider
    {
        internal static Bitmap GetImage() => BlankImage.Create(16, 16);
    }

    internal static class RequestStatus0Image
    {
        internal static Bitmap GetImage() => BlankImage.Create(16, 16);
    }

    internal static class RequestStatus3Image
    {
        internal static Bitmap GetImage() => BlankImage.Create(16, 16);
    }

    internal static class ShiftDownImage
    {
        internal static Bitmap GetImage() => BlankImage.Create(16, 16);
    }

    internal static class ShiftUpImage
    {
        internal static Bitmap GetImage() => BlankImage.Create(16, 16);
    }

    internal static class WorkbookImage
    {
        internal static Bitmap GetImage() => BlankImage.Create(16, 16);
    }

    internal static class DimOneImageProvider
    {
        internal static Bitmap GetImage() => BlankImage.Create(16, 16);
    }

    internal static class UserImage
    {
        internal static Bitmap GetImage() => BlankImage.Create(16, 16);
    }

    internal static class UserSettingsImage
    {
        internal static Bitmap GetImage() => BlankImage.Create(16, 16);
    }

    internal static class SendDataImage
    {
        internal static Bitmap GetImage() => BlankImage.Create(16, 16);
    }

    internal static class RoleImage
    {
        internal static Bitmap GetImage() => BlankImage.Create(16, 16);
    }

    internal static class ShiftRightImage
    {
        internal static Bitmap GetImage() => BlankImage.Create(16, 16);
    }

    internal static class FavoriteOnImage
    {
        internal static Bitmap GetImage() => BlankImage.Create(16, 16);
    }

    internal static class OpenReportImageProvider
    {
        internal static Bitmap GetImage() => BlankImage.Create(16, 16);
    }

    internal static class PublishImageProvider
    {
        internal static Bitmap GetImage() => BlankImage.Create(16, 16);
    }

    internal static class SharedLibraryImage
    {
        internal static Bitmap GetImage() => BlankImage.Create(16, 16);
    }

    internal static class RefreshIcon
    {
        internal static Bitmap GetImage() => BlankImage.Create(16, 16);
    }

    internal static class SaveImageProvider
    {
        internal static Bitmap GetImage() => BlankImage.Create(16, 16);
    }

    internal static class TeamsImage
    {
        internal static Bitmap GetImage() => BlankImage.Create(16, 16);
    }

    internal static class LoadDataImage
    {
        internal static Bitmap GetImage() => BlankImage.Create(16, 16);
    }

    internal static class ShowHideImage
    {
        internal static Bitmap GetImage() => BlankImage.Create(16, 16);
    }

    internal static class CopyReportImage
    {
        internal static Bitmap GetImage() => BlankImage.Create(16, 16);
    }

    internal static class DiscardImage
    {
        internal static Bitmap GetImage() => BlankImage.Create(16, 16);
    }

    internal static class ShiftLeftIcons
    {
        internal static Bitmap GetImage() => BlankImage.Create(16, 16);
    }

    internal static class AboutImage
    {
        internal static Bitmap GetImage() => BlankImage.Create(16, 16);
    }

    internal static class FavoriteOffImage
    {
        internal static Bitmap GetImage() => BlankImage.Create(16, 16);
    }

    internal static class AddDimensionIcon
    {
        /// <summary>
        /// These four dimension-list icons expose Get() instead of GetImage(), so callers must use
        /// that name. The result is still a new 16x16 bitmap on each call.
        /// </summary>
        internal static Bitmap Get() => BlankImage.Create(16, 16);
    }

    internal static class RemoveDimensionIcon
    {
        internal static Bitmap Get() => BlankImage.Create(16, 16);
    }

    internal static class ListUpIcon
    {
        internal static Bitmap Get() => BlankImage.Create(16, 16);
    }

    internal static class ListDownIcon
    {
        internal static Bitmap Get() => BlankImage.Create(16, 16);
    }
}
