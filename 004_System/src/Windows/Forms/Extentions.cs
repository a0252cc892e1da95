/*
 * Sets protected control flags by reflection, animates a label's dots while work runs in the
 * background, copies public properties into a new control, forwards typing to a callback, and
 * finds the TableLayoutPanel cell under a screen point.
 */
namespace System.Windows.Forms
{
    using System.Drawing;
    using System.Reflection;
    using System.Threading;

    public static class Extentions
    {
        public static void DoubleBuffer(this Control control, bool value)
        {
            // DoubleBuffered is protected on Control, so it can only be set from outside a
            // subclass through reflection.
            PropertyInfo propertyInfo = typeof(System.Windows.Forms.Control).GetProperty(
                   "DoubleBuffered",
                   BindingFlags.NonPublic |
                   BindingFlags.Instance);
            propertyInfo.SetValue(control, value, null);
        }
        public static void ResizeRedraw(this Control control, bool value)
        {
            // Uses the same reflection route for the protected ResizeRedraw flag.
            PropertyInfo propertyInfo = typeof(System.Windows.Forms.Control).GetProperty(
                "ResizeRedraw",
                BindingFlags.NonPublic |
                BindingFlags.Instance);
            propertyInfo.SetValue(control, value, null);
        }
        public static void Loading(this Label label, string text, string finishtext, Action onDo)
        {
            // Both work items capture done: the first sets it after onDo returns, and the second
            // animates until it sees it.
            bool done = false;
            ThreadPool.QueueUserWorkItem(delegate (object e)
            {
                onDo?.Invoke();
                done = true;
            });
            ThreadPool.QueueUserWorkItem(delegate (object e)
            {
                // Every 350 ms the text cycles through text, text ., text . ., text . . . and back
                // to text, and any other text is replaced by text.
                do
                {
                    Thread.Sleep(350);
                    // Off the UI thread, Invoke marshals the change and blocks this worker until
                    // it is done.
                    if (label.InvokeRequired)
                        label.Invoke(new MethodInvoker(delegate ()
                        {
                            if (label.Text.EndsWith(". . ."))
                                label.Text = text;
                            else
                            {
                                if (label.Text.StartsWith(text))
                                    label.Text += " .";
                                else
                                    label.Text = text;
                            }
                        }));
                    else
                    {
                        if (label.Text.EndsWith(". . ."))
                            label.Text = text;
                        else
                        {
                            if (label.Text.StartsWith(text))
                                label.Text += " .";
                            else
                                label.Text = text;
                        }
                    }
                } while (!done);
                // The finish text appears within about one tick after onDo ends.
                if (label.InvokeRequired)
                    label.Invoke(new MethodInvoker(delegate ()
                    {
                        label.Text = finishtext;
                    }));
                else
                    label.Text = finishtext;
            });
        }
        public static T Clone<T>(this T controlToClone)
        where T : Control
        {
            // T needs a parameterless constructor, and every writable public instance property
            // except WindowTarget is copied from the source by value assignment.
            PropertyInfo[] controlProperties = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance);
            T instance = Activator.CreateInstance<T>();
            foreach (PropertyInfo propInfo in controlProperties)
            {
                if (propInfo.CanWrite)
                    if (propInfo.Name != "WindowTarget")
                        propInfo.SetValue(instance, propInfo.GetValue(controlToClone, null), null);
            }
            return instance;
        }
        public static void TypingAssistant(this TextBox text, EventHandler onDo, int waiting = 1000)
        {
            // Every call builds a new assistant that receives each TextChanged of the box, so
            // calling this twice attaches two, and Idled calls onDo.
            var assistant = new TypingAssistant(waiting);
            assistant.Idled += (sender, e) =>
            {
                onDo?.Invoke(sender, e);
            };
            text.TextChanged += (sender, e) => assistant.TextChanged();
        }
        public static Point? GetRowColPos(this TableLayoutPanel tlp, Point point)
        {
            
            // Converts the screen point to client coordinates, then walks the columns from the
            // right, subtracting widths until the remaining edge is at or left of the point. The
            // result is the pixel left and top edge of the cell, not an index. With widths 50, 50,
            // 100 and X 70, w goes 200, 100, 50, giving 50.
            point = tlp.PointToClient(point);
            if (point.X >= tlp.Width || point.Y >= tlp.Height)
                return null;

            int w = tlp.Width;
            int h = tlp.Height;
            var widths = tlp.GetColumnWidths();

            int i;
            for (i = widths.Length - 1; (i >= 0) && (point.X < w); i--)
                w -= widths[i];

            var heights = tlp.GetRowHeights();
            for (i = tlp.GetRowHeights().Length - 1; (i >= 0) && (point.Y < h); i--)
                h -= heights[i];

            return new Point(w, h);
        }
        public static Point? GetRowColIndex(this TableLayoutPanel tlp, Point point)
        {

            point = tlp.PointToClient(point);
            if (point.X >= tlp.Width || point.Y >= tlp.Height)
                return null;

            int w = tlp.Width;
            int h = tlp.Height;
            var widths = tlp.GetColumnWidths();

            int i;
            for (i = widths.Length - 1; (i >= 0) && (point.X < w); i--)
                w -= widths[i];

            // The loop decrements i once more after the last subtraction, so in the example above
            // it stops at i = 0, giving column 1.
            var col = i + 1;

            var heights = tlp.GetRowHeights();
            for (i = tlp.GetRowHeights().Length - 1; (i >= 0) && (point.Y < h); i--)
                h -= heights[i];

            var row = i + 1;
            return new Point(col, row);
        }
    }
}
