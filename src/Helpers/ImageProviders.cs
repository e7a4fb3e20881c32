using System.Drawing;

namespace Helpers
{
    // The add-in's pictures are not shipped with the source: every provider hands out a blank
    // placeholder of the size its control shows (16x16 buttons and menu items, 32x32 large ribbon
    // buttons, the logon logo box, and form icons).
    internal static class BlankImage
    {
        internal static Bitmap Create(int width, int height)
        {
            return new Bitmap(width, height);
        }

        internal static Icon CreateIcon(int size)
        {
            using (Bitmap bitmap = new Bitmap(size, size))
            {
                return (Icon)Icon.FromHandle(bitmap.GetHicon()).Clone();
            }
        }
    }

    internal static class StateHolder136
    {
        internal static Icon GetImage() => BlankImage.CreateIcon(32);
    }

    internal static class LogoImageProvider
    {
        internal static Bitmap GetImage() => BlankImage.Create(183, 183);
    }

    internal static class BlankImages
    {
        internal static Bitmap Image => BlankImage.Create(16, 16);
    }

    internal static class DefaultImages
    {
        internal static Bitmap Image => BlankImage.Create(16, 16);
    }

    internal static class ConnectImageProvider2
    {
        internal static Bitmap GetImage() => BlankImage.Create(32, 32);
    }

    internal static class RefreshImageProvider
    {
        internal static Bitmap GetImage() => BlankImage.Create(32, 32);
    }

    internal static class SharedHolder92
    {
        internal static Bitmap GetImage() => BlankImage.Create(32, 32);
    }

    internal static class InstanceHolder12
    {
        internal static Bitmap GetImage() => BlankImage.Create(32, 32);
    }

    internal static class InstanceHolder79
    {
        internal static Bitmap GetImage() => BlankImage.Create(16, 16);
    }

    internal static class SharedHolder6
    {
        internal static Bitmap GetImage() => BlankImage.Create(16, 16);
    }

    internal static class StateHolder113
    {
        internal static Bitmap GetImage() => BlankImage.Create(16, 16);
    }

    internal static class FindIconResource
    {
        internal static Bitmap GetImage() => BlankImage.Create(16, 16);
    }

    internal static class InstanceHolder72
    {
        internal static Bitmap GetImage() => BlankImage.Create(16, 16);
    }

    internal static class SecondImageProvider
    {
        internal static Bitmap GetImage() => BlankImage.Create(16, 16);
    }

    internal static class SharedHolder77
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

    internal static class CedarToken
    {
        internal static Bitmap GetImage() => BlankImage.Create(16, 16);
    }

    internal static class ConnectImageProvider
    {
        internal static Bitmap GetImage() => BlankImage.Create(16, 16);
    }

    internal static class FableToken
    {
        internal static Bitmap GetImage() => BlankImage.Create(16, 16);
    }

    internal static class SharedHolder21
    {
        internal static Bitmap GetImage() => BlankImage.Create(16, 16);
    }

    internal static class SharedHolder98
    {
        internal static Bitmap GetImage() => BlankImage.Create(16, 16);
    }

    internal static class StateHolder082
    {
        internal static Bitmap GetImage() => BlankImage.Create(16, 16);
    }

    internal static class StateHolder149
    {
        internal static Bitmap GetImage() => BlankImage.Create(16, 16);
    }

    internal static class DimOneImageProvider
    {
        internal static Bitmap GetImage() => BlankImage.Create(16, 16);
    }

    internal static class InstanceHolder02
    {
        internal static Bitmap GetImage() => BlankImage.Create(16, 16);
    }

    internal static class InstanceHolder101
    {
        internal static Bitmap GetImage() => BlankImage.Create(16, 16);
    }

    internal static class InstanceHolder44
    {
        internal static Bitmap GetImage() => BlankImage.Create(16, 16);
    }

    internal static class InstanceHolder56
    {
        internal static Bitmap GetImage() => BlankImage.Create(16, 16);
    }

    internal static class MeadowToken
    {
        internal static Bitmap GetImage() => BlankImage.Create(16, 16);
    }

    internal static class NutmegToken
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

    internal static class QuartzToken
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

    internal static class SharedHolder11
    {
        internal static Bitmap GetImage() => BlankImage.Create(16, 16);
    }

    internal static class SharedHolder17
    {
        internal static Bitmap GetImage() => BlankImage.Create(16, 16);
    }

    internal static class SharedHolder24
    {
        internal static Bitmap GetImage() => BlankImage.Create(16, 16);
    }

    internal static class SharedHolder4
    {
        internal static Bitmap GetImage() => BlankImage.Create(16, 16);
    }

    internal static class SharedHolder69
    {
        internal static Bitmap GetImage() => BlankImage.Create(16, 16);
    }

    internal static class ShiftLeftIcons
    {
        internal static Bitmap GetImage() => BlankImage.Create(16, 16);
    }

    internal static class StateHolder028
    {
        internal static Bitmap GetImage() => BlankImage.Create(16, 16);
    }

    internal static class StateHolder124
    {
        internal static Bitmap GetImage() => BlankImage.Create(16, 16);
    }

    internal static class AddDimensionIcon
    {
        internal static Bitmap Get() => BlankImage.Create(16, 16);
    }

    internal static class RemoveDimensionIcon
    {
        internal static Bitmap Get() => BlankImage.Create(16, 16);
    }

    internal static class JadeToken
    {
        internal static Bitmap Get() => BlankImage.Create(16, 16);
    }

    internal static class ListDownIcon
    {
        internal static Bitmap Get() => BlankImage.Create(16, 16);
    }
}
