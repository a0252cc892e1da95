/*
 * Checks the screen helpers against a fixed layout of two 1024x768 screens side by side. Ui gives
 * each test a real message loop and runs its steps one per 150 ms timer tick, so hooks and cursor
 * moves are handled between steps. The first failing step ends the run, and its exception is
 * rethrown after the loop. The tests cover the screen-change event, a shared mouse hook, anchoring
 * forms to screen edges, and one-based screen ids.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ExScreen;
using Xunit;

// Needs the two screens of test.sh (0,0 and 1024,0, 1024x768 each).
public class ScreenTests
{
    // Mono's WindowsFormsSynchronizationContext posts to the first thread that made one, which
    // need not be this test's; this one posts to the form's own thread.
    class FormContext : System.Threading.SynchronizationContext
    {
        readonly Control control;
        public FormContext(Control control) { this.control = control; }
        /// <summary>
        /// BeginInvoke queues the callback onto the control's thread, so posted work runs in this
        /// form's loop.
        /// </summary>
        public override void Post(System.Threading.SendOrPostCallback d, object state) => control.BeginInvoke(d, state);
    }

    // Runs each step 150 ms after the last on a UI thread (a shown form's message loop), then closes the form.
    static void Ui(params Action[] steps)
    {
        Exception error = null;
        using (var form = new Form())
        using (var timer = new Timer { Interval = 150 })
        {
            int i = 0;
            // i advances only when a step starts. Once the steps run out or one has failed, the
            // next tick stops the timer and closes the form, which ends Application.Run.
            timer.Tick += (s, e) => { try { if (i < steps.Length && error == null) steps[i++](); else { timer.Stop(); form.Close(); } } catch (Exception x) { error = x; } };
            form.Shown += (s, e) => { System.Threading.SynchronizationContext.SetSynchronizationContext(new FormContext(form)); timer.Start(); };
            Application.Run(form);
        }
        // The step's exception is kept as the inner exception.
        if (error != null) throw new Exception("step failed", error);
    }

    [Fact]
    public void CursorScreenEnterRaisesTheNewScreensIndex()
    {
        var got = new List<int>();
        CursorScreenEnter enter = null;
        // The cursor is on screen 1 before Start, so no event fires for it. Moving to 1500,300
        // raises 2 and moving back raises 1, so indexes are one-based.
        Ui(() => { Cursor.Position = new Point(100, 100); enter = new CursorScreenEnter(); enter.ScreenChanged += (s, e) => got.Add(e.ScreenIndex); enter.Start(); },
           () => Cursor.Position = new Point(1500, 300),
           () => Cursor.Position = new Point(100, 100),
           () => enter.Stop());
        Assert.Equal(new[] { 2, 1 }, got);
    }

    [Fact]
    public void GivenHookReportsMovesButNoScreenChangeOnTheStartScreenOrAfterStop()
    {
        var got = new List<int>();
        var moves = new List<Point>();
        var hook = new MouseHook();
        CursorScreenEnter enter = null;
        // The hook was supplied from outside and keeps reporting after enter.Stop; the move to
        // 1500,300 is still recorded. No screen change is raised, because 200,100 stays on screen
        // 1 and the move to screen 2 happens after Stop.
        Ui(() => { Cursor.Position = new Point(100, 100); hook.Install(); hook.MouseMove += m => moves.Add(m.pt); enter = new CursorScreenEnter(hook); enter.ScreenChanged += (s, e) => got.Add(e.ScreenIndex); enter.Start(); },
           () => Cursor.Position = new Point(200, 100),
           () => { enter.Stop(); Cursor.Position = new Point(1500, 300); },
           () => { });
        Assert.Empty(got);
        Assert.Equal(new[] { new Point(200, 100), new Point(1500, 300) }, moves);
    }

    [Fact]
    public void DesktopAnchorMovesAFormToAnEdgeOfItsScreen()
    {
        Point onOwnScreen = Point.Empty, onFirst = Point.Empty;
        var form = new Form { StartPosition = FormStartPosition.Manual, Location = new Point(1100, 100), Size = new Size(200, 100) };
        Ui(() => form.Show(),
           () => { form.DesktopAnchor(DesktopAnchor.BottomRight); onOwnScreen = form.Location; },
           () => { form.DesktopAnchor(1, DesktopAnchor.TopLeft); onFirst = form.Location; form.Close(); });
        form.Dispose();
        // The form starts at x 1100, on screen 2, so BottomRight of its own screen gives 2048 -
        // 200 and 768 - 100. Anchoring to screen 1 at TopLeft then gives 0,0.
        Assert.Equal(new Point(2048 - 200, 768 - 100), onOwnScreen);
        Assert.Equal(Point.Empty, onFirst);
    }

    // Every anchor of every overload, on each screen, against that screen's working area; a grip
    // pushes the control out past the anchored edges.
    [Fact]
    public void AnchorsFollowEachScreensWorkingArea()
    {
        // anchor: position across the free width and height in halves (0 = left/top, 2 = right/bottom)
        var halves = new Dictionary<DesktopAnchor, Point> {
            [DesktopAnchor.TopLeft] = new Point(0, 0), [DesktopAnchor.Top] = new Point(1, 0), [DesktopAnchor.TopRight] = new Point(2, 0),
            [DesktopAnchor.Left] = new Point(0, 1), [DesktopAnchor.Center] = new Point(1, 1), [DesktopAnchor.Right] = new Point(2, 1),
            [DesktopAnchor.BottomLeft] = new Point(0, 2), [DesktopAnchor.Bottom] = new Point(1, 2), [DesktopAnchor.BottomRight] = new Point(2, 2) };
        using (var form = new Form { StartPosition = FormStartPosition.Manual, Size = new Size(200, 100) })
            for (int id = 1; id <= 2; id++)
            {
                Screen screen = Screen.AllScreens[id - 1];
                Rectangle area = screen.WorkingArea;
                form.Location = new Point(screen.Bounds.X + 10, screen.Bounds.Y + 10);
                foreach (var h in halves)
                {
                    // The position scales the free space by halves. For a 1024x768 working area at
                    // 1024,0, Bottom gives x = 1024 + 824·1/2 = 1436 and y = 668·2/2 = 668.
                    var at = new Point(area.X + (area.Width - 200) * h.Value.X / 2, area.Y + (area.Height - 100) * h.Value.Y / 2);
                    // With a grip of 8, an edge anchor moves 8 further out: h - 1 is -1 for left
                    // or top and +1 for right or bottom, so TopLeft becomes at minus (8,8). A
                    // centred axis and Center itself stay put.
                    var gripped = h.Key == DesktopAnchor.Center ? at : new Point(at.X + (h.Value.X == 1 ? 0 : 8 * (h.Value.X - 1)), at.Y + (h.Value.Y == 1 ? 0 : 8 * (h.Value.Y - 1)));
                    Assert.Equal(new[] { at, at, at, gripped, gripped, gripped }, new[] {
                        Desktop.Anchor(form, screen, h.Key), Desktop.Anchor(form, id, h.Key), Desktop.Anchor(form, h.Key),
                        Desktop.Anchor(form, screen, h.Key, 8), Desktop.Anchor(form, id, h.Key, 8), Desktop.Anchor(form, h.Key, 8) });
                }
                // None keeps the control where it is.
                Assert.All(new[] { Desktop.Anchor(form, screen, DesktopAnchor.None), Desktop.Anchor(form, id, DesktopAnchor.None), Desktop.Anchor(form, DesktopAnchor.None),
                    Desktop.Anchor(form, screen, DesktopAnchor.None, 8), Desktop.Anchor(form, id, DesktopAnchor.None, 8) }, p => Assert.Equal(form.Location, p));
            }
    }

    [Fact]
    public void ScreenIdsAreOneBasedAndZeroMeansNoScreen()
    {
        Assert.Equal(Screen.AllScreens[1].Bounds, Desktop.ScreenFromID(2).Bounds);
        // x 1024 is the first column of screen 2, and 1023,767 the last pixel of screen 1. A point
        // outside every screen gives 0.
        Assert.Equal(2, Desktop.ConvertMousePointToScreenIndex(new Point(1024, 0)));
        Assert.Equal(1, Desktop.ConvertMousePointToScreenIndex(new Point(1023, 767)));
        Assert.Equal(0, Desktop.ConvertMousePointToScreenIndex(new Point(2048, 0)));
        // Id 0 throws IndexOutOfRangeException, and so does anchoring to a third screen, which
        // leaves the form at 5,5.
        Assert.Throws<IndexOutOfRangeException>(() => Desktop.ScreenFromID(0));
        using (var form = new Form { StartPosition = FormStartPosition.Manual, Location = new Point(5, 5) })
        {
            Assert.Throws<IndexOutOfRangeException>(() => form.DesktopAnchor(3, DesktopAnchor.Center));
            Assert.Equal(new Point(5, 5), form.Location);
        }
    }
}
