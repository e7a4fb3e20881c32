using System.Drawing;

namespace pelroNix.Properties
{
    /// <summary>
    /// The add-in's images and icons. The pictures themselves are not shipped: each property
    /// returns a new blank placeholder of the size its control uses.
    /// </summary>
    internal static class Resources
    {
        static Bitmap Blank(int nSize)
        {
            return new Bitmap(nSize, nSize);
        }

        static Icon BlankIcon(int nSize)
        {
            return Icon.FromHandle(new Bitmap(nSize, nSize).GetHicon());
        }

        /// <summary>A form's own resources (its .resx is not shipped): the icon and images as blank placeholders.</summary>
        internal sealed class BlankFormResources : System.ComponentModel.ComponentResourceManager
        {
            public override object GetObject(string name) => name == "$this.Icon" ? BlankIcon(32) : Blank(16);
        }

        // Form icons.
        internal static Icon pelroNixIco => BlankIcon(32);
        internal static Icon pelronix_01 => BlankIcon(32);
        internal static Icon Icon1 => BlankIcon(32);
        internal static Icon WorkflowErrorsFrmIcon => BlankIcon(32);
        internal static Icon LaunchApplication => BlankIcon(32);
        internal static Icon favicon => BlankIcon(32);
        internal static Icon zallaNor => BlankIcon(32);
        internal static Icon ZallaNorML2010_Form_Icon => BlankIcon(32);

        // 16x16: ribbon (regular ribbon image).
        internal static Bitmap Workflow => Blank(16);
        internal static Bitmap WorkflowTasks => Blank(16);
        internal static Bitmap Document_Cube32x32 => Blank(16);
        internal static Bitmap documents32x32 => Blank(16);
        internal static Bitmap _04_red => Blank(16);

        // 16x16: menu items, image lists and grid cells.
        internal static Bitmap Add => Blank(16);
        internal static Bitmap Copy => Blank(16);
        internal static Bitmap Delete_Row => Blank(16);
        internal static Bitmap Delete_column => Blank(16);
        internal static Bitmap Insert_Row => Blank(16);
        internal static Bitmap Insert_column => Blank(16);
        internal static Bitmap ArrowRight => Blank(16);
        internal static Bitmap alert => Blank(16);
        internal static Bitmap completed => Blank(16);
        internal static Bitmap completed_blue => Blank(16);
        internal static Bitmap group => Blank(16);
        internal static Bitmap layer => Blank(16);
        internal static Bitmap not_running => Blank(16);
        internal static Bitmap not_running_blue => Blank(16);
        internal static Bitmap paused => Blank(16);
        internal static Bitmap running => Blank(16);
        internal static Bitmap running_blue => Blank(16);
        internal static Bitmap waiting2 => Blank(16);
        internal static Bitmap waiting3 => Blank(16);
        internal static Bitmap complete65 => Blank(16);
        internal static Bitmap pendingApproval65 => Blank(16);
        internal static Bitmap stuComplete65 => Blank(16);
        internal static Bitmap stuHistory65 => Blank(16);
        internal static Bitmap stuOpen65 => Blank(16);
        internal static Bitmap stuPause65 => Blank(16);
        internal static Bitmap stuStop65 => Blank(16);
        internal static Bitmap taskAssignment65 => Blank(16);
        internal static Bitmap taskProcess65 => Blank(16);
        internal static Bitmap taskRules65 => Blank(16);

        // 24x24: images on the 30x30 and 32x32 refresh buttons.
        internal static Bitmap Refresh => Blank(24);
        internal static Bitmap synchronize => Blank(24);
    }
}
