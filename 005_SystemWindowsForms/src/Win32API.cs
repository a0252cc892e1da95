using System.Drawing;

namespace System.Windows.Forms
{
    /// <summary>
    /// Sends window messages and reads the display scaling without user32, so it works on Windows
    /// and under Mono alike.
    /// </summary>
    public static class Win32API
    {
        /// <summary>
        /// Delivers the message at once to the WndProc of the control that owns hWnd.
        /// </summary>
        public static IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam)
        {
            Message m = Message.Create(hWnd, msg, wParam, lParam);
            Control.FromHandle(hWnd).WindowTarget.OnMessage(ref m);
            return m.Result;
        }

        /// <summary>
        /// Display scaling as a factor: 1 at 96 DPI (100 %), 1.5 at 144 DPI.
        /// </summary>
        public static decimal GetScalingFactor(Screen screen)
        {
            using (Graphics graphics = Graphics.FromHwnd(IntPtr.Zero))
                return (decimal)graphics.DpiX / 96M;
        }
    }
}
