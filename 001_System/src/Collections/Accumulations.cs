/*
 * Walks a control and all its nested children breadth-first. The parent comes first, then each
 * level in order, and the walk runs lazily as the caller enumerates.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace System.Collections
{
    public class Accumulations
    {
        public static IEnumerable<Control> Controls(Control parent)
        {
            Queue<Control> parentQueue = new Queue<Control>();
            parentQueue.Enqueue(parent);

            do
            {
                Control control = parentQueue.Dequeue();

                yield return control;

                // OfType turns the untyped ControlCollection into a typed sequence that can be
                // enqueued.
                foreach (Control child in control.Controls.OfType<Control>())
                {
                    parentQueue.Enqueue(child);
                }
            }
            while (parentQueue.Count > 0);
        }
    }
}
