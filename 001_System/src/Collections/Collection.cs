/*
 * Collection<T> stores its items in the List it inherits from CollectionBase and gives typed
 * access to them. Elements that are Equal count as one, so Add, AddRange and Insert replace the
 * first equal element instead of storing a second. Every change raises CollectionChanged with the
 * element, an index and a CollectionChangeType. Most methods raise it after the list has changed;
 * RemoveEquals raises it before.
 */
using System;
using System.Collections.Generic;
using System.Collections.Events;
using System.Linq;

namespace System.Collections
{
    /// <summary>
    /// Insert is reported as Insert even when the call only replaced an equal element.
    /// </summary>
    public enum CollectionChangeType { Add, Remove, Insert }

    [Serializable]
    public class Collection<T> : CollectionBase, IEnumerable<T>
    {
        public event EventHandler<CollectionChangedEventArgs<T>> CollectionChanged;

        /// <summary>
        /// Reads and writes go straight to List, so the setter does no Equals check and raises no
        /// event. An index outside 0..Count-1 throws ArgumentOutOfRangeException.
        /// </summary>
        public virtual T this[int index]
        {
            get => (T)List[index];
            set => List[index] = value;
        }

        /// <summary>
        /// The getter returns its argument without looking at the list. The setter replaces the
        /// first element equal to the key; if none is stored, IndexOf gives -1 and the write throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public virtual T this[T element]
        {
            get => element; set => List[List.IndexOf(element)] = value;
        }

        public virtual void Add(T element)
        {
            try
            {
                if (List.Cast<T>().Any(e => e.Equals(element)))
                {
                    // Replaces the first equal element in place, and the event still reports Add.
                    // For example, in [a, b], adding b2 equal to b puts b2 at index 1 and reports
                    // Index 1.
                    List[List.IndexOf(element)] = element;

                }
                else if (!List.Cast<T>().Any(e => e.Equals(element)))
                {
                    // CollectionBase rejects null, so adding null throws ArgumentNullException
                    // here and raises no event.
                    List.Add(element);
                }

                // The index is read back after the change, so a new element is found at the end:
                // adding c to [a, b] reports Index 2.
                CollectionChanged?.Invoke(this, new CollectionChangedEventArgs<T>(element, List.IndexOf(element), CollectionChangeType.Add));
            }
            catch (Exception e)
            {
                throw e;
            }

        }

        /// <summary>
        /// Raises one event per element, in input order.
        /// </summary>
        public virtual void AddRange(IEnumerable<T> elements)
        {
            try
            {
                // Each element is checked against the list as it stands, including earlier
                // elements of the same input. So [x, x2] with x2 equal to x stores only x2 and
                // raises two events with the same index.
                foreach (T element in elements)
                {
                    if (List.Cast<T>().Any(e => e.Equals(element)))
                    {
                        List[List.IndexOf(element)] = element;

                    }
                    else if (!List.Cast<T>().Any(e => e.Equals(element)))
                    {
                        List.Add(element);
                    }

                    CollectionChanged?.Invoke(this, new CollectionChangedEventArgs<T>(element, List.IndexOf(element), CollectionChangeType.Add));
                }

            }
            catch (Exception e)
            {
                throw e;
            }

        }

        public virtual void Insert(int index, T element)
        {
            try
            {
                if (List.Cast<T>().Any(e => e.Equals(element)))
                {
                    List[List.IndexOf(element)] = element;
                }
                else if (!List.Cast<T>().Any(e => e.Equals(element)))
                {
                    // When an equal element already exists, index is ignored and that element is
                    // replaced.
                    List.Insert(index, element);
                }

                // The index is read after the change, so it is where the element sits, not the
                // argument: in [a, b, c], Insert(0, c2) with c2 equal to c reports Index 2.
                CollectionChanged?.Invoke(this, new CollectionChangedEventArgs<T>(element, List.IndexOf(element), CollectionChangeType.Insert));
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public virtual void RemoveAt(int index)
        {
            try
            {
                // The element is read before removal so the event can carry it. A bad index throws
                // here, before any change and with no event.
                T element = this[index];
                List.RemoveAt(index);
                CollectionChanged?.Invoke(this, new CollectionChangedEventArgs<T>(element, index, CollectionChangeType.Remove));
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public virtual void Remove(T element)
        {
            try
            {
                // The index is taken before removing, since IndexOf afterwards would no longer
                // find the element. Only the first equal element goes, and an element that is not
                // stored makes List.Remove throw ArgumentException, so no event is raised.
                int index = List.IndexOf(element);
                List.Remove(element);
                CollectionChanged?.Invoke(this, new CollectionChangedEventArgs<T>(element, index, CollectionChangeType.Remove));
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Removes every element equal to the argument and returns how many: [a, b, a2] with a2
        /// equal to a gives 2. With no match it returns 0 and the event carries Index -1.
        /// </summary>
        public virtual int RemoveEquals(T element)
        {
            int returned;
            try
            {
                // Raised once, before removal, so handlers see the collection unchanged and the
                // first matching index.
                CollectionChanged?.Invoke(this, new CollectionChangedEventArgs<T>(element, List.IndexOf(element), CollectionChangeType.Remove));
                returned = 0;
                // ToList takes a snapshot so removing matches does not invalidate the enumerator.
                foreach (T match in List.Cast<T>().Where(e => e.Equals(element)).ToList())
                {
                    List.Remove(match);
                    returned++;
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return returned;

        }

        /// <summary>
        /// This is a lazy view of the live list, not a copy. Changing the collection while
        /// enumerating it throws InvalidOperationException.
        /// </summary>
        public IEnumerable<T> ToArray() => List.Cast<T>();

        public IEnumerator<T> GetEnumerator()
        {
            // Hides CollectionBase's untyped GetEnumerator, so foreach over a Collection<T> yields
            // T; the explicit one below serves callers holding an IEnumerable<T>.
            foreach (T element in List) yield return element;
            
        }

        IEnumerator<T> IEnumerable<T>.GetEnumerator()
        {
            foreach (T element in List) yield return element;
            
        }
    }
}
namespace System.Collections.Events
{
    /// <summary>
    /// An immutable record of one change. Index can be -1 when RemoveEquals found no match.
    /// </summary>
    public class CollectionChangedEventArgs<T>
    {
        public T Element { get; }
        public int Index { get; }
        public CollectionChangeType ChangeType { get; }

        public CollectionChangedEventArgs(T element, int index, CollectionChangeType changetype)
        {
            Element = element;
            Index = index;
            ChangeType = changetype;
        }
    }
}
