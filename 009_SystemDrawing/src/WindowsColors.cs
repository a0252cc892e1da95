using Microsoft.Win32;
using System.Collections.Generic;
using System.Globalization;

namespace System.Drawing
{
    public static class Coloring
    {
        /// <summary>
        /// Gets the recommended ForeColor for the specified background color.
        /// </summary>
        public static Color GetReadableForeColor(this Color c)
        {
            // Integer average of the three channels. Only averages above 128 give black, so mid
            // grey (128,128,128) gets white.
            return (c.R + c.B + c.G) / 3 > 128 ? Color.Black : Color.White;
        }

        /// <summary>
        /// Gets a list of colors based on the specified start color, end color, and count.
        /// </summary>
        /// <param name="startcolor">Start color.</param>
        /// <param name="endcolor">End color.</param>
        /// <param name="counts">Middle colors.</param>
        public static List<Color> ColorList(Color startcolor, Color endcolor, int counts)
        {
            var endred = endcolor.R;
            var startred = startcolor.R;
            var endblue = endcolor.B;
            var startblue = startcolor.B;
            var endgreen = endcolor.G;
            var startgreen = startcolor.G;

            // startcolor always comes first and endcolor last. When counts is zero or negative the
            // loop is skipped and the list holds just those two.
            List<Color> colors = new List<Color> { startcolor };
            // Step i adds (i + 1)/(counts + 1) of the span, so the list holds counts + 2 evenly
            // spaced entries. Red from 0 to 100 with counts 4 gives 0, 20, 40, 60, 80, 100.
            for (int i = 0; i < counts; i++)
            {
                // The division only runs inside the loop, where counts is at least 1.
                int red = startred + ((endred - startred) * (i + 1) / (counts + 1));
                int green = startgreen + ((endgreen - startgreen) * (i + 1) / (counts + 1));
                int blue = startblue + ((endblue - startblue) * (i + 1) / (counts + 1));
                colors.Add(Color.FromArgb(red, green, blue));
            }
            colors.Add(endcolor);
            return colors;
        }
    }
    public struct WindowsColors
    {
        /// <summary>
        /// Current theme/wallpaper-based title bar color.
        /// </summary>
        public static Color ActiveTitle
        {
            get
            {
                // The value is read as text holding three space-separated decimal numbers in red,
                // green, blue order.
                var clr = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Default).OpenSubKey(@"Control Panel\Colors", writable: false).GetValue("ActiveTitle").ToString();
                return Color.FromArgb(
                    int.Parse(clr.Split(' ')[0]),
                    int.Parse(clr.Split(' ')[1]),
                    int.Parse(clr.Split(' ')[2]));
            }
        }
        
        /// <summary>
        /// Current theme/wallpaper-based title bar font color.
        /// </summary>
        public static Color TitleText
        {
            get
            {
                var clr = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Default).OpenSubKey(@"Control Panel\Colors", writable: false).GetValue("TitleText").ToString();
                return Color.FromArgb(
                    int.Parse(clr.Split(' ')[0]),
                    int.Parse(clr.Split(' ')[1]),
                    int.Parse(clr.Split(' ')[2]));
            }
        }

        /// <summary>
        /// Current system accent colors.
        /// </summary>
        public struct Accent
        {
            /// <summary>
            /// Gets the accent color for start menu backing.
            /// </summary>
            public static Color StartMenuBackColor
            {
                get
                {
                    var clr = (int)RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Default).OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Explorer\Accent", writable: false).GetValue("StartColorMenu");
                    // The cast needs the value stored as a 32-bit integer. Windows stores it as
                    // 0xAABBGGRR, so red is the low byte.
                    return Color.FromArgb((clr >> 24) & 0xFF, clr & 0xFF, (clr >> 8) & 0xFF, (clr >> 16) & 0xFF);
                }
            }
            
            /// <summary>
            /// Gets the accent color for the window borders, foreground of active UI elements.
            /// </summary>
            public static Color ForeColor
            {
                get
                {
                    var clr = (int)RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Default).OpenSubKey(@"SOFTWARE\Microsoft\Windows\DWM", writable: false).GetValue("ColorizationColor");
                    return (Color)new ColorConverter().ConvertFromString(Int32.Parse(clr.ToString("X"), NumberStyles.HexNumber).ToString());
                }
            }

            /// <summary>
            /// Gets the accent color for background of active UI elements such as selected list items.
            /// </summary>
            public static Color BackColor
            {
                get
                {
                    var clr = (int)RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Default).OpenSubKey(@"SOFTWARE\Microsoft\Windows\DWM", writable: false).GetValue("AccentColor");
                    // Stored as 0xAABBGGRR, as StartColorMenu is.
                    return Color.FromArgb((clr >> 24) & 0xFF, clr & 0xFF, (clr >> 8) & 0xFF, (clr >> 16) & 0xFF);
                }
            }
        }
    }
}
