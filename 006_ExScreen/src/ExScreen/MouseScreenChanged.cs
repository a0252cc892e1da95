/*
 * Raises ScreenChanged when the cursor crosses onto another monitor, watching movement through a
 * MouseHook. Start captures the calling thread's SynchronizationContext and the cursor's current
 * screen number, then subscribes to MouseMove. Each move recomputes the number and, on a change,
 * posts the event to that context; Stop clears the running flag and unsubscribes.
 */
using System;
using System.Threading;
using System.Windows.Forms;

namespace ExScreen
{
    public class CursorScreenEnter
    {
        #region Fields

        MouseHook _mouse = null;

        SynchronizationContext synccontext;
        bool running = false;
        /// <summary>
        /// Last screen number seen: -1 before Start, then the 1-based value from
        /// Desktop.ConvertMousePointToScreenIndex, or 0 off every screen.
        /// </summary>
        int currentscreenindex = -1;

        #endregion

        #region Properties

        public MouseHook Mouse
        {
            get { return _mouse; }
            set { _mouse = value; }
        }

        #endregion

        #region constructor

        public CursorScreenEnter()
        {
            this.Mouse = new MouseHook();
            this.Mouse.Install();
        }
        /// <summary>
        /// Uses the given hook as is; unlike the parameterless constructor, it does not call
        /// Install.
        /// </summary>
        public CursorScreenEnter(MouseHook mouse)
        {
            this.Mouse = mouse;
        }

        #endregion

        #region Events

        public event System.EventHandler<CursorChangedScreenEventArgs> ScreenChanged;

        #endregion
        #region Methods

        public void Start()
        {
            // Must run on a thread with a SynchronizationContext, such as a UI thread, since
            // Mouse_MouseMove posts through it.
            synccontext = SynchronizationContext.Current;
            running = true;
            currentscreenindex = Desktop.ConvertMousePointToScreenIndex(Cursor.Position);
            Mouse.MouseMove += new MouseHook.MouseHookCallback(Mouse_MouseMove);
        }

        private void Mouse_MouseMove(MouseHook.MSLLHOOKSTRUCT mouseStruct)
        {
            int detected_screenindex = Desktop.ConvertMousePointToScreenIndex(Cursor.Position);
            if (currentscreenindex != detected_screenindex && running) {
                currentscreenindex = detected_screenindex;
                // The lambda captures detected_screenindex, so each posted event carries the
                // number seen at detection even if later moves change currentscreenindex first.
                synccontext.Post(s => { ScreenChanged?.Invoke(this, new CursorChangedScreenEventArgs(detected_screenindex)); }, null);
                return;
            }
        }


        public void Stop()
        {
            running = false;
            Mouse.MouseMove -= new MouseHook.MouseHookCallback(Mouse_MouseMove);
        }

        #endregion
    }

    public class CursorChangedScreenEventArgs : System.EventArgs
    {
        public int ScreenIndex { get; }

        public CursorChangedScreenEventArgs(int screenindex)
        {
            ScreenIndex = screenindex;
        }
    }
}
