/*
 * Wraps a window handle given as an int in an IWin32Window, so Windows Forms code can accept it as
 * a window.
 */
using System;
using System.Windows.Forms;

namespace pelroNix
{
    public class NativeWindowWrapper : IWin32Window
    {
        private IntPtr handle;

        public NativeWindowWrapper(int Hwnd)
        {
            handle = new IntPtr(Hwnd);
        }

        public IntPtr Handle
        {
            get
            {
                return handle;
            }
        }
    }
}
