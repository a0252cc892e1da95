/*
 * Exercises the library's pixel comparer, XML round trip, change-notifying collection and stepping
 * Delay timer through xUnit facts. The Delay tests share two helpers. NewDelay builds a Delay
 * while a chosen SynchronizationContext is current. Run subscribes to ValueChanged, starts one run
 * and blocks until the finish callback hands back the last value. Every Delay here is made with
 * the same trailing arguments 0, speed, 0 and 10, and each expected sequence moves by one tenth of
 * its span.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Serialization;
using System.Text;
using System.Threading;
using Xunit;

public class System001Tests
{
    /// <summary>
    /// Serialized by the XML test; a string member and an int member cover both kinds of value.
    /// </summary>
    public class Item { public string Name { get; set; } public int Count { get; set; } }

    [Fact]
    public void ComparerImage_EqualPixelByPixel()
    {
        // a and b have the same size, while turned has the same twelve pixels laid out 3 by 4, so
        // a size mismatch cannot pass as equal on pixel count alone.
        using (var a = new Bitmap(4, 3))
        using (var b = new Bitmap(4, 3))
        using (var turned = new Bitmap(3, 4))
        {
            a.SetPixel(1, 2, Color.Red);
            b.SetPixel(1, 2, Color.Red);
            // Each check runs once through the Bitmap overload and once with a cast to Image, so
            // both overloads must agree.
            Assert.True(Comparer.Image(a, b));
            Assert.True(Comparer.Image((Image)a, b));
            // One differing pixel in the last column is enough to make the images unequal.
            b.SetPixel(3, 2, Color.Blue);
            Assert.False(Comparer.Image(a, b));
            Assert.False(Comparer.Image((Image)a, b));
            Assert.False(Comparer.Image(a, turned));
            Assert.False(Comparer.Image((Image)a, turned));
        }
    }

    // Job 4: the bytes hold the XML only, so they go back through GetObject<T>(string).
    [Fact]
    public void Xml_ObjectToBytesStringFileAndBack()
    {
        // The name mixes a non-ASCII letter with XML markup characters, so the round trip proves
        // both escaping and UTF-8 encoding.
        var item = new Item { Name = "ä<&>", Count = 7 };
        string xml = Encoding.UTF8.GetString(item.GetObject<Item>());
        // The last decoded character must be the closing bracket, so nothing trails the XML in the
        // returned bytes.
        Assert.Equal('>', xml[xml.Length - 1]);
        var back = Xml.GetObject<Item>(xml);
        Assert.Equal(("ä<&>", 7), (back.Name, back.Count));

        // GetTempFileName creates the file, and finally deletes it even when an assertion fails.
        string path = Path.GetTempFileName();
        try
        {
            Xml.SerializeToFile(path, item);
            back = Xml.DeserializeFromFile<Item>(path);
            Assert.Equal(("ä<&>", 7), (back.Name, back.Count));
        }
        finally { File.Delete(path); }
    }

    // Job 6: each change reports the element and its index (before removal for removals).
    [Fact]
    public void Collection_RaisesCollectionChanged()
    {
        var c = new System.Collections.Collection<string>();
        var events = new List<string>();
        // Each event is recorded as type, element and index, so the whole sequence can be compared
        // at once.
        c.CollectionChanged += (s, e) => events.Add($"{e.ChangeType} {e.Element} {e.Index}");
        c.Add("a");
        c.AddRange(new[] { "b", "c" });
        // Trace: after z is inserted the list is z, a, b, c, so removing b reports index 2. Then
        // z, a, c loses c at 2, and z, a loses a at 1.
        c.Insert(0, "z");
        c.Remove("b");
        c.RemoveAt(2);
        // RemoveEquals returns how many equal elements it removed, here one.
        Assert.Equal(1, c.RemoveEquals("a"));
        Assert.Equal(new[] { "Add a 0", "Add b 1", "Add c 2", "Insert z 0", "Remove b 2", "Remove c 2", "Remove a 1" }, events);
        Assert.Equal(new[] { "z" }, c.ToArray());
    }

    // An equal element replaces the one there (Insert ignores its index); RemoveEquals takes all.
    [Fact]
    public void Collection_EqualElementsAreReplacedAndRemovedTogether()
    {
        var c = new System.Collections.Collection<string>();
        c.AddRange(new[] { "a", "b" });
        // Adding a second b leaves the collection at a, b. Inserting a at the out-of-range index 9
        // does not throw but replaces the existing a.
        c.Add("b");
        c.Insert(9, "a");
        var walked = new List<string>();
        foreach (string element in c)
            walked.Add(element);
        Assert.Equal(new[] { "a", "b" }, walked);
        // The string indexer finds the element equal to b and puts B in its place.
        c["b"] = "B";
        Assert.Equal(new[] { "a", "B" }, c.ToArray());
        // Setting by position does not merge with the equal a at index 0, so two a elements exist
        // and RemoveEquals removes both.
        c[1] = "a";
        Assert.Equal(2, c.RemoveEquals("a"));
        Assert.Empty(c.ToArray());
    }

    // Delay posts its events through the context it was made under; this one runs them at once.
    class InlineContext : SynchronizationContext
    {
        public override void Post(SendOrPostCallback d, object state) => d(state);
    }

    // Runs what was posted to it only when the test says so, as a busy UI thread would.
    class LaterContext : SynchronizationContext
    {
        /// <summary>
        /// BlockingCollection lets the worker thread add while the test thread counts and copies.
        /// </summary>
        public readonly BlockingCollection<SendOrPostCallback> Posted = new BlockingCollection<SendOrPostCallback>();
        /// <summary>
        /// The state argument is dropped, so each queued callback is later run with null.
        /// </summary>
        public override void Post(SendOrPostCallback d, object state) => Posted.Add(d);
    }

    static Delay NewDelay(double waitIncrease, int speed, SynchronizationContext context = null)
    {
        // The chosen context is current only for the constructor call, and the test thread's own
        // context is restored in finally.
        var old = SynchronizationContext.Current;
        SynchronizationContext.SetSynchronizationContext(context ?? new InlineContext());
        try { return new Delay(waitIncrease, 0, speed, 0, 10); }
        finally { SynchronizationContext.SetSynchronizationContext(old); }
    }

    // Runs one Increase/Decrease to its end; gives the values raised and the final value.
    static (double[] values, double end) Run(Delay d, Action<Action<double, double>> start)
    {
        var values = new List<double>();
        var fin = new BlockingCollection<double>();
        // With InlineContext these handlers run on the worker thread; values is read only after
        // the finish value has arrived.
        EventHandler<DelayEventArgs> h = (s, e) => values.Add(e.CurrentValue);
        d.ValueChanged += h;
        // The finish callback receives two values; only the first, the final value, is kept.
        start((v, step) => fin.Add(v));
        // Waits at most five seconds, so a run that never finishes fails the test instead of
        // hanging it.
        Assert.True(fin.TryTake(out double end, 5000));
        // Unsubscribing keeps this handler from collecting values of later runs on the same Delay.
        d.ValueChanged -= h;
        return (values.ToArray(), end);
    }

    [Fact]
    public void Delay_IncreasesAndDecreasesToTheTarget()
    {
        var d = NewDelay(0, 90);
        var directions = new List<Delay.Prevent>();
        d.ValueChanged += (s, e) => directions.Add(e.Direction);
        // Trace: from 0 to 20 in ten steps the step is 2. ValueChanged reports the value before
        // each step, 0 through 18, and onFin gets 20.
        var up = Run(d, fin => d.Increase(20, onFin: fin));
        Assert.Equal(Enumerable.Range(0, 10).Select(i => 2.0 * i), up.values);
        Assert.Equal(20, up.end);
        // Going down from 20 to 5 the step is 1.5, giving 20, 18.5 down to 6.5, then 5 at the end.
        var down = Run(d, fin => d.Decrease(5, onFin: fin));
        Assert.Equal(Enumerable.Range(0, 10).Select(i => 20 - 1.5 * i), down.values);
        Assert.Equal(5, down.end);
        Assert.Equal(Enumerable.Repeat(Delay.Prevent.Increase, 10).Concat(Enumerable.Repeat(Delay.Prevent.Decrease, 10)), directions);
        // Without a target, an increase from 5 again steps by 1.5, reporting 5 through 18.5, and
        // the Decrease() that follows ends back at 5.
        Assert.Equal(Enumerable.Range(0, 10).Select(i => 5 + 1.5 * i), Run(d, fin => d.Increase(onFin: fin)).values);
        Assert.Equal(5, Run(d, fin => d.Decrease(onFin: fin)).end);
    }

    // Events that run after the worker has gone on still carry their own step.
    [Fact]
    public void Delay_LateEventsCarryTheirStep()
    {
        var later = new LaterContext();
        var d = NewDelay(0, 90, later);
        var values = new List<double>();
        d.ValueChanged += (s, e) => values.Add(e.CurrentValue);
        d.Increase();
        // Waits up to about five seconds, in 10 ms sleeps, for 21 posted callbacks, then runs them
        // on the test thread after the worker has gone on.
        for (int i = 0; i < 500 && later.Posted.Count < 21; i++) Thread.Sleep(10);
        foreach (var run in later.Posted.ToArray()) run(null);
        // Unit steps 0 through 9 show that each late callback reports the value of its own step,
        // not the Delay's current one.
        Assert.Equal(Enumerable.Range(0, 10).Select(i => (double)i), values);
    }

    // Break stops a run while it waits and while it steps; Reset starts over from the start value.
    [Fact]
    public void Delay_BreakRaisesOnPreventAndResetStartsOver()
    {
        var d = NewDelay(1, 90);
        var prevented = new BlockingCollection<double>();
        d.OnPrevent += (s, e) => prevented.Add(e.CurrentValue);
        d.Increase();
        // Break comes straight after Increase, so OnPrevent reports the start value 0.
        d.Break(Delay.Prevent.Increase);
        Assert.True(prevented.TryTake(out double at, 3000));
        Assert.Equal(0, at);

        d.Reset(0, 0, 0, 10);
        // Breaking from the handler when CurrentCount is 3 still lets one more step happen, so
        // OnPrevent reports 4.
        EventHandler<DelayEventArgs> stop = (s, e) => { if (e.CurrentCount == 3) d.Break(Delay.Prevent.Increase); };
        d.ValueChanged += stop;
        d.Increase();
        Assert.True(prevented.TryTake(out at, 3000));
        Assert.Equal(4, at);
        d.ValueChanged -= stop;

        var zeroToNine = Enumerable.Range(0, 10).Select(i => (double)i);
        d.Reset(0, 0, 0, 10);
        Assert.Equal(zeroToNine, Run(d, fin => d.Increase(onFin: fin)).values);
        // The extra argument 90 equals the speed given at construction, and the sequence 0 through
        // 9 is unchanged.
        d.Reset(0, 0, 0, 10, 90);
        Assert.Equal(zeroToNine, Run(d, fin => d.Increase(onFin: fin)).values);
    }
}
