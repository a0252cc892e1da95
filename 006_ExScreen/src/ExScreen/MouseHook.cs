using System.Drawing;
using System.Windows.Forms;

namespace ExScreen
{
    /// <summary>
    /// Raises MouseMove with the pointer's position whenever it moves. The position is polled on
    /// the installing thread's message loop, so it works without a Windows low-level hook.
    /// </summary>
    public class MouseHook
    {
        public struct MSLLHOOKSTRUCT
        {
            public Point pt;
        }

        public delegate void MouseHookCallback(MSLLHOOKSTRUCT mouseStruct);

        public event MouseHookCallback MouseMove;

        private Timer timer;
        private Point last;

        public void Install()
        {
            last = Cursor.Position;
            timer = new Timer() { Interval = 10 };
            timer.Tick += (sender, e) =>
            {
                Point position = Cursor.Position;
                if (position == last) return;
                last = position;
                MouseMove?.Invoke(new MSLLHOOKSTRUCT() { pt = position });
            };
            timer.Start();
        }
    }
}
