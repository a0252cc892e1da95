/*
 * Computes on-screen positions for WinForms controls and maps cursor points to monitors.
 * ConvertMousePointToScreenIndex and ScreenFromID share a 1-based numbering over
 * Screen.AllScreens, where 0 means no screen. Each Anchor overload builds the screen's working
 * area relative to its Bounds origin, picks an offset for the requested DesktopAnchor, then adds
 * the Bounds origin back to give an absolute location. The overloads differ in how the screen is
 * chosen (a Screen, a 1-based id, or the screen holding the control) and in whether a grip
 * correction pushes edge anchors outward. The Extensions methods assign the result to
 * Control.Location.
 */
using System.ComponentModel;
using System.Linq;

namespace System.Windows.Forms
{
    /// <summary>
    /// Holds no state; every member is static and reads the live screen list from Screen.AllScreens
    /// on each call, so results follow monitors being added or rearranged.
    /// </summary>
    public class Desktop
    {
        /// <summary>
        /// Maps a 1-based id, the numbering ConvertMousePointToScreenIndex returns, to the Screen
        /// at index id - 1; an id of 0, including the no-screen result of that method, or one above
        /// the screen count throws IndexOutOfRangeException.
        /// </summary>
        public static Screen ScreenFromID(int screenid)
        {
            // Writes every screen's DeviceName to standard output on each call before the lookup;
            // ToList turns the array into a List so ForEach can run over it.
            Screen.AllScreens.ToList().ForEach(s => { Console.WriteLine(s.DeviceName);});
            return Screen.AllScreens[screenid - 1];
        }

        /// <summary>
        /// Returns the 1-based number of the first screen whose Bounds contain the point, or 0 when
        /// none does, such as a point in a gap between monitors of different heights. Example: with
        /// screens at (0,0,1920,1080) and (1920,0,1920,1080), the point (2000,500) fails the first
        /// and matches the second, giving 2.
        /// </summary>
        public static int ConvertMousePointToScreenIndex(Drawing.Point mousePoint)
        {
            Drawing.Rectangle ScreenBound = Drawing.Rectangle.Empty ;
       
            // u runs from 1 to the screen count so the returned number is already 1-based; the
            // array entry is read at u - 1, and the first match wins if bounds overlap.
            for (int u = 1; u <= Screen.AllScreens.Count(); u++) {
                ScreenBound = Screen.AllScreens[u - 1].Bounds;
              // Rectangle.Contains treats the right and bottom edges as exclusive, so in the
              // example above x = 1920 falls on the second screen, not the first.
              if (ScreenBound.Contains(mousePoint)) return u;
            }
            return 0;
        }

        /// <summary>
        /// Offsets come from the WorkingArea relative to the Bounds origin, which is added at the end.
        /// Example: a WorkingArea of 1920x1040 and a 400x300 control give (760, 370) for Center. On
        /// a screen whose Bounds start at (1920, 0), the result is (2680, 370).
        /// </summary>
        public static Drawing.Point Anchor(Control control, Screen screen, DesktopAnchor anchor)
        {
            // desktop keeps the WorkingArea size but makes its origin relative to Bounds, so X or
            // Y is nonzero only when the working area starts right of or below the screen corner;
            // a working area at (0,40) on Bounds at (0,0) gives desktop.Y = 40.
            Drawing.Rectangle desktop = new Drawing.Rectangle(screen.WorkingArea.X - screen.Bounds.X, screen.WorkingArea.Y - screen.Bounds.Y, screen.WorkingArea.Width, screen.WorkingArea.Height);
            // Both branches yield the Bounds origin; it is added back after the switch to turn
            // screen-relative offsets into desktop coordinates.
            Drawing.Point screenlocation = screen.Bounds.Location == Drawing.Point.Empty ? new Drawing.Point(0, 0) : new Drawing.Point( screen.Bounds.Location.X, screen.Bounds.Location.Y);
            // controlsize carries the control's Width in X and Height in Y.
            Drawing.Point controlsize = new System.Drawing.Point(control.Width, control.Height);
            Drawing.Point anchorValue = Drawing.Point.Empty;

            // All halving uses integer division, so odd sizes round down: a 1921-wide area with a
            // 401-wide control centres at 960 - 200 = 760.
            switch (anchor)
            {
                case DesktopAnchor.None:
                    // None keeps the control's current Location: the screen origin is taken off
                    // here and added back below.
                    anchorValue = new Drawing.Point(control.Location.X - screenlocation.X, control.Location.Y - screenlocation.Y);
                    break;
                case DesktopAnchor.Center:
                    anchorValue = new Drawing.Point((desktop.Width / 2) - (controlsize.X / 2), (desktop.Height / 2) - (controlsize.Y / 2));
                    break;
                case DesktopAnchor.Top:
                    // Top centres horizontally and uses desktop.Y, so the control sits just below
                    // a working-area inset at the top of the screen.
                    anchorValue = new Drawing.Point(desktop.Width / 2 - controlsize.X / 2,  desktop.Y );
                    break;
                case DesktopAnchor.TopRight:
                    // Right-side anchors place the control's right edge at desktop.Width measured
                    // from the Bounds origin, without adding desktop.X.
                    anchorValue = new Drawing.Point(desktop.Width - controlsize.X,  desktop.Y);
                    break;
                case DesktopAnchor.Right:
                    anchorValue = new Drawing.Point(desktop.Width - controlsize.X,  desktop.Height / 2 - controlsize.Y / 2);
                    break;
                case DesktopAnchor.BottomRight:
                    anchorValue = new Drawing.Point(desktop.Width - controlsize.X,  desktop.Height - controlsize.Y);
                    break;
                case DesktopAnchor.Bottom:
                    anchorValue = new Drawing.Point(desktop.Width / 2 - controlsize.X / 2,  desktop.Height - controlsize.Y);
                    break;
                case DesktopAnchor.BottomLeft:
                    // BottomLeft takes desktop.X horizontally and places the bottom edge at
                    // desktop.Height, again measured from the Bounds origin without adding
                    // desktop.Y.
                    anchorValue = new Drawing.Point(desktop.X, desktop.Height - controlsize.Y);
                    break;
                case DesktopAnchor.Left:
                    anchorValue = new Drawing.Point( desktop.X, desktop.Height / 2 - controlsize.Y / 2);
                    break;
                case DesktopAnchor.TopLeft:
                    anchorValue = new Drawing.Point( desktop.X , desktop.Y);
                    break;
            }
            // Adding the Bounds origin gives a point in virtual-desktop coordinates, the space a
            // top-level Form's Location uses; with no matching case anchorValue stays Point.Empty
            // and the result is the origin itself.
            anchorValue = new Drawing.Point(screenlocation.X + anchorValue.X,screenlocation.Y + anchorValue.Y);
            return anchorValue;
        }

        /// <summary>
        /// Same layout as the first overload, but correctgrip pushes edge anchors outward by that
        /// many pixels: subtracted on the left and top sides, added on the right and bottom sides.
        /// Center and the centred axis of Top, Bottom, Left and Right are not shifted, and a
        /// negative value pulls the control inward.
        /// </summary>
        public static Drawing.Point Anchor(Control control, Screen screen, DesktopAnchor anchor,int correctgrip)
        {
            Drawing.Rectangle desktop = new Drawing.Rectangle(screen.WorkingArea.X - screen.Bounds.X, screen.WorkingArea.Y - screen.Bounds.Y, screen.WorkingArea.Width, screen.WorkingArea.Height);
            Drawing.Point screenlocation = screen.Bounds.Location == Drawing.Point.Empty ? new Drawing.Point(0, 0) : new Drawing.Point( screen.Bounds.Location.X, screen.Bounds.Location.Y);
            Drawing.Point controlsize = new System.Drawing.Point(control.Width, control.Height );
            Drawing.Point anchorValue = Drawing.Point.Empty;

            switch (anchor)
            {
                case DesktopAnchor.None:
                    anchorValue = new Drawing.Point(control.Location.X - screenlocation.X, control.Location.Y - screenlocation.Y);
                    break;
                case DesktopAnchor.Center:
                    anchorValue = new Drawing.Point((desktop.Width / 2) - (controlsize.X/ 2), (desktop.Height / 2) - (controlsize.Y / 2));
                    break;
                case DesktopAnchor.Top:
                    anchorValue = new Drawing.Point(desktop.Width / 2 - controlsize.X / 2,  desktop.Y - correctgrip);
                    break;
                case DesktopAnchor.TopRight:
                    // With a 1920-wide area, a 400-wide control and correctgrip 8, X is 1920 - 400
                    // + 8 = 1528, so the control's last 8 columns lie past the working area.
                    anchorValue = new Drawing.Point( desktop.Width - controlsize.X + correctgrip ,  desktop.Y - correctgrip);
                    break;
                case DesktopAnchor.Right:
                    anchorValue = new Drawing.Point(desktop.Width - controlsize.X + correctgrip,  desktop.Height / 2 - controlsize.Y / 2);
                    break;
                case DesktopAnchor.BottomRight:
                    // BottomRight shifts both axes outward, so the control overhangs the right and
                    // bottom edges by correctgrip each.
                    anchorValue = new Drawing.Point(desktop.Width - controlsize.X + correctgrip ,desktop.Height - controlsize.Y  + correctgrip);
                    break;
                case DesktopAnchor.Bottom:
                    anchorValue = new Drawing.Point(desktop.Width / 2 - controlsize.X / 2,  desktop.Height - controlsize.Y  + correctgrip);
                    break;
                case DesktopAnchor.BottomLeft:
                    anchorValue = new Drawing.Point( desktop.X - correctgrip, desktop.Height - controlsize.Y + correctgrip);
                    break;
                case DesktopAnchor.Left:
                    anchorValue = new Drawing.Point( desktop.X - correctgrip, desktop.Height / 2 - controlsize.Y / 2);
                    break;
                case DesktopAnchor.TopLeft:
                    // Example: desktop origin (0,0), correctgrip 8, screen Bounds at (1920,0): the
                    // offset is (-8,-8) and the returned point is (1912,-8).
                    anchorValue = new Drawing.Point( desktop.X - correctgrip, desktop.Y - correctgrip);
                    break;
            }
            anchorValue = new Drawing.Point(screenlocation.X + anchorValue.X, screenlocation.Y + anchorValue.Y);
            return anchorValue;
        }


        /// <summary>
        /// Selects the screen by the same 1-based id as ScreenFromID, without its console output,
        /// and otherwise computes exactly as the first overload.
        /// </summary>
        public static Drawing.Point Anchor(Control control, int screenid, DesktopAnchor anchor)
        {
            // An id of 0 or one above the screen count throws IndexOutOfRangeException here,
            // before the control is read.
            Screen screen = Screen.AllScreens[screenid - 1];
            Drawing.Rectangle desktop = new Drawing.Rectangle(screen.WorkingArea.X - screen.Bounds.X, screen.WorkingArea.Y - screen.Bounds.Y, screen.WorkingArea.Width, screen.WorkingArea.Height);
            Drawing.Point screenlocation = screen.Bounds.Location == Drawing.Point.Empty ? new Drawing.Point(0, 0) : new Drawing.Point(screen.Bounds.Location.X, screen.Bounds.Location.Y);
            Drawing.Point controlsize = new System.Drawing.Point(control.Width, control.Height);
            Drawing.Point anchorValue = Drawing.Point.Empty;

            switch (anchor)
            {
                case DesktopAnchor.None:
                    anchorValue = new Drawing.Point(control.Location.X - screenlocation.X, control.Location.Y - screenlocation.Y);
                    break;
                case DesktopAnchor.Center:
                    anchorValue = new Drawing.Point((desktop.Width / 2) - (controlsize.X / 2), (desktop.Height / 2) - (controlsize.Y / 2));
                    break;
                case DesktopAnchor.Top:
                    anchorValue = new Drawing.Point(desktop.Width / 2 - controlsize.X / 2, desktop.Y);
                    break;
                case DesktopAnchor.TopRight:
                    anchorValue = new Drawing.Point(desktop.Width - controlsize.X, desktop.Y);
                    break;
                case DesktopAnchor.Right:
                    anchorValue = new Drawing.Point(desktop.Width - controlsize.X, desktop.Height / 2 - controlsize.Y / 2);
                    break;
                case DesktopAnchor.BottomRight:
                    anchorValue = new Drawing.Point(desktop.Width - controlsize.X, desktop.Height - controlsize.Y);
                    break;
                case DesktopAnchor.Bottom:
                    anchorValue = new Drawing.Point(desktop.Width / 2 - controlsize.X / 2, desktop.Height - controlsize.Y);
                    break;
                case DesktopAnchor.BottomLeft:
                    anchorValue = new Drawing.Point(desktop.X, desktop.Height - controlsize.Y);
                    break;
                case DesktopAnchor.Left:
                    anchorValue = new Drawing.Point(desktop.X, desktop.Height / 2 - controlsize.Y / 2);
                    break;
                case DesktopAnchor.TopLeft:
                    anchorValue = new Drawing.Point(desktop.X, desktop.Y);
                    break;
            }
            anchorValue = new Drawing.Point(screenlocation.X + anchorValue.X, screenlocation.Y + anchorValue.Y);
            return anchorValue;
        }

        /// <summary>
        /// 1-based screen id combined with the grip correction; the switch matches the second
        /// overload case for case.
        /// </summary>
        public static Drawing.Point Anchor(Control control, int screenid, DesktopAnchor anchor, int correctgrip)
        {
            Screen screen = Screen.AllScreens[screenid - 1];
            Drawing.Rectangle desktop = new Drawing.Rectangle(screen.WorkingArea.X - screen.Bounds.X, screen.WorkingArea.Y - screen.Bounds.Y, screen.WorkingArea.Width, screen.WorkingArea.Height);
            Drawing.Point screenlocation = screen.Bounds.Location == Drawing.Point.Empty ? new Drawing.Point(0, 0) : new Drawing.Point(screen.Bounds.Location.X, screen.Bounds.Location.Y);
            Drawing.Point controlsize = new System.Drawing.Point(control.Width, control.Height);
            Drawing.Point anchorValue = Drawing.Point.Empty;

            switch (anchor)
            {
                case DesktopAnchor.None:
                    anchorValue = new Drawing.Point(control.Location.X - screenlocation.X, control.Location.Y - screenlocation.Y);
                    break;
                case DesktopAnchor.Center:
                    anchorValue = new Drawing.Point((desktop.Width / 2) - (controlsize.X / 2), (desktop.Height / 2) - (controlsize.Y / 2));
                    break;
                case DesktopAnchor.Top:
                    anchorValue = new Drawing.Point(desktop.Width / 2 - controlsize.X / 2, desktop.Y - correctgrip);
                    break;
                case DesktopAnchor.TopRight:
                    anchorValue = new Drawing.Point(desktop.Width - controlsize.X + correctgrip, desktop.Y - correctgrip);
                    break;
                case DesktopAnchor.Right:
                    anchorValue = new Drawing.Point(desktop.Width - controlsize.X + correctgrip, desktop.Height / 2 - controlsize.Y / 2);
                    break;
                case DesktopAnchor.BottomRight:
                    anchorValue = new Drawing.Point(desktop.Width - controlsize.X + correctgrip, desktop.Height - controlsize.Y + correctgrip);
                    break;
                case DesktopAnchor.Bottom:
                    anchorValue = new Drawing.Point(desktop.Width / 2 - controlsize.X / 2, desktop.Height - controlsize.Y + correctgrip);
                    break;
                case DesktopAnchor.BottomLeft:
                    anchorValue = new Drawing.Point(desktop.X - correctgrip, desktop.Height - controlsize.Y + correctgrip);
                    break;
                case DesktopAnchor.Left:
                    anchorValue = new Drawing.Point(desktop.X - correctgrip, desktop.Height / 2 - controlsize.Y / 2);
                    break;
                case DesktopAnchor.TopLeft:
                    anchorValue = new Drawing.Point(desktop.X - correctgrip, desktop.Y - correctgrip);
                    break;
            }
            anchorValue = new Drawing.Point(screenlocation.X + anchorValue.X, screenlocation.Y + anchorValue.Y);
            return anchorValue;
        }

        /// <summary>
        /// Screen.FromControl picks the display holding the largest part of the control, so the
        /// anchor is computed on the monitor the control already occupies; the switch matches the
        /// first overload.
        /// </summary>
        public static Drawing.Point Anchor(Control control, DesktopAnchor anchor)
        {
            Screen screen = Screen.FromControl(control);
            Drawing.Rectangle desktop = new Drawing.Rectangle(screen.WorkingArea.X - screen.Bounds.X, screen.WorkingArea.Y - screen.Bounds.Y, screen.WorkingArea.Width, screen.WorkingArea.Height);
            Drawing.Point controlsize = new System.Drawing.Point(control.Width, control.Height);
            Drawing.Point screenlocation = screen.Bounds.Location == Drawing.Point.Empty ? new Drawing.Point(0, 0) :new Drawing.Point(screen.Bounds.Location.X, screen.Bounds.Location.Y);
            Drawing.Point anchorValue = Drawing.Point.Empty;

            switch (anchor)
            {
                case DesktopAnchor.None:
                    anchorValue = new Drawing.Point(control.Location.X - screenlocation.X, control.Location.Y - screenlocation.Y);
                    break;
                case DesktopAnchor.Center:
                    anchorValue = new Drawing.Point((desktop.Width / 2) - (controlsize.X / 2), (desktop.Height / 2) - (controlsize.Y / 2));
                    break;
                case DesktopAnchor.Top:
                    anchorValue = new Drawing.Point(desktop.Width / 2 - controlsize.X / 2,  desktop.Y);
                    break;
                case DesktopAnchor.TopRight:
                    anchorValue = new Drawing.Point(desktop.Width - controlsize.X,  desktop.Y);
                    break;
                case DesktopAnchor.Right:
                    anchorValue = new Drawing.Point(desktop.Width - controlsize.X, desktop.Height / 2 - controlsize.Y / 2);
                    break;
                case DesktopAnchor.BottomRight:
                    anchorValue = new Drawing.Point(desktop.Width - controlsize.X,  desktop.Height - controlsize.Y);
                    break;
                case DesktopAnchor.Bottom:
                    anchorValue = new Drawing.Point(desktop.Width / 2 - controlsize.X / 2,  desktop.Height - controlsize.Y);
                    break;
                case DesktopAnchor.BottomLeft:
                    anchorValue = new Drawing.Point( desktop.X,  desktop.Height - controlsize.Y);
                    break;
                case DesktopAnchor.Left:
                    anchorValue = new Drawing.Point(desktop.X, desktop.Height / 2 - controlsize.Y / 2);
                    break;
                case DesktopAnchor.TopLeft:
                    anchorValue = new Drawing.Point(desktop.X, desktop.Y);
                    break;
            }
            anchorValue = new Drawing.Point(screenlocation.X + anchorValue.X, screenlocation.Y + anchorValue.Y);
            return anchorValue;
        }

        /// <summary>
        /// Grip-corrected variant for the control's own screen; unlike every other overload, it
        /// divides the Bounds origin by Win32API.GetScalingFactor for that screen, while the
        /// working area and control size stay unscaled.
        /// </summary>
        public static Drawing.Point Anchor(Control control, DesktopAnchor anchor,int correctgrip)
        {
            Screen screen = Screen.FromControl(control);
            Drawing.Rectangle desktop = new Drawing.Rectangle(screen.WorkingArea.X - screen.Bounds.X, screen.WorkingArea.Y - screen.Bounds.Y, screen.WorkingArea.Width, screen.WorkingArea.Height);
            Drawing.Point controlsize = new System.Drawing.Point(control.Width, control.Height);
            // The origin is converted to decimal, divided, then truncated toward zero by the int
            // cast: an origin X of 1920 with a factor of 1.5 gives 1280, and -1000 gives -666. At
            // origin (0,0) the ternary skips GetScalingFactor entirely.
            Drawing.Point screenlocation = screen.Bounds.Location == Drawing.Point.Empty ? new Drawing.Point(0, 0) :new Drawing.Point((int)((decimal)screen.Bounds.Location.X / Win32API.GetScalingFactor(screen)), (int)((decimal)screen.Bounds.Location.Y / Win32API.GetScalingFactor(screen)));
            Drawing.Point anchorValue = Drawing.Point.Empty;

            switch (anchor)
            {
                case DesktopAnchor.None:
                    // The scaled origin is subtracted here and added back after the switch, so
                    // None still returns control.Location unchanged.
                    anchorValue = new Drawing.Point(control.Location.X - screenlocation.X, control.Location.Y - screenlocation.Y);
                    break;
                case DesktopAnchor.Center:
                    anchorValue = new Drawing.Point((desktop.Width / 2) - (controlsize.X / 2), (desktop.Height / 2) - (controlsize.Y / 2));
                    break;
                case DesktopAnchor.Top:
                    anchorValue = new Drawing.Point(desktop.Width / 2 - controlsize.X / 2, desktop.Y - correctgrip);
                    break;
                case DesktopAnchor.TopRight:
                    anchorValue = new Drawing.Point(desktop.Width - controlsize.X + correctgrip, desktop.Y - correctgrip);
                    break;
                case DesktopAnchor.Right:
                    anchorValue = new Drawing.Point(desktop.Width - controlsize.X + correctgrip, desktop.Height / 2 - controlsize.Y / 2);
                    break;
                case DesktopAnchor.BottomRight:
                    anchorValue = new Drawing.Point(desktop.Width - controlsize.X + correctgrip, desktop.Height - controlsize.Y + correctgrip);
                    break;
                case DesktopAnchor.Bottom:
                    anchorValue = new Drawing.Point(desktop.Width / 2 - controlsize.X / 2, desktop.Height - controlsize.Y + correctgrip);
                    break;
                case DesktopAnchor.BottomLeft:
                    anchorValue = new Drawing.Point(desktop.X - correctgrip, desktop.Height - controlsize.Y + correctgrip);
                    break;
                case DesktopAnchor.Left:
                    anchorValue = new Drawing.Point(desktop.X - correctgrip, desktop.Height / 2 - controlsize.Y / 2);
                    break;
                case DesktopAnchor.TopLeft:
                    anchorValue = new Drawing.Point(desktop.X - correctgrip, desktop.Y - correctgrip);
                    break;
            }
            // The added origin is the scaled one, so for anchors other than None on a screen not
            // at (0,0) the result differs from the unscaled grip overloads by the gap between the
            // raw and scaled origins.
            anchorValue = new Drawing.Point(screenlocation.X + anchorValue.X, screenlocation.Y+anchorValue.Y);
            return anchorValue;
        }
    }


    /// <summary>
    /// Each method assigns Control.Location once from the matching Desktop.Anchor overload;
    /// screenid is 1-based, and the overloads without it use the screen the control is on. For
    /// DesktopAnchor.None the location is left as it was.
    /// </summary>
    public static class Extensions
    {
        public static void DesktopAnchor(this Control control, int screenid, DesktopAnchor anchor)
        {
            control.Location = Desktop.Anchor(control, screenid, anchor);
        }

        public static void DesktopAnchor(this Control control, DesktopAnchor anchor)
        {
            control.Location = Desktop.Anchor(control,anchor);

        }

          /// <summary>
          /// gripcorrection is forwarded as correctgrip to the screen-id overload, whose origin is
          /// not scaled.
          /// </summary>
          public static void DesktopAnchor(this Control control, int screenid, DesktopAnchor anchor,int gripcorrection)
        {
            control.Location = Desktop.Anchor(control, screenid ,anchor,gripcorrection);
        }

        /// <summary>
        /// This one forwards to the overload that scales the screen origin by
        /// Win32API.GetScalingFactor.
        /// </summary>
        public static void DesktopAnchor(this Control control, DesktopAnchor anchor, int gripcorrection)
        {
            control.Location = Desktop.Anchor(control, anchor, gripcorrection);
        }
    }

    /// <summary>
    /// Values 0 to 9 select the cases in every Anchor switch; a value outside that range matches no
    /// case and the result is the screen's Bounds origin, or its scaled form in the scaling
    /// overload. Each member carries a Description attribute with a German display label.
    /// </summary>
    public enum DesktopAnchor
    {
        
        [System.ComponentModel.Description("Frei")]
        None = 0,
        [System.ComponentModel.Description("Zentriert")]
        Center = 1,
        [System.ComponentModel.Description("Oben")]
        Top = 2,
        [System.ComponentModel.Description("Oben rechts")]
        TopRight = 3,
        [System.ComponentModel.Description("Rechts")]
        Right = 4,
        [System.ComponentModel.Description("Unten rechts")]
        BottomRight = 5,
        [System.ComponentModel.Description("Unten")]
        Bottom = 6,
        [System.ComponentModel.Description("Unten links")]
        BottomLeft = 7,
        [System.ComponentModel.Description("Links")]
        Left = 8,
        [System.ComponentModel.Description("Oben links")]
        TopLeft = 9,
        
    }
}
