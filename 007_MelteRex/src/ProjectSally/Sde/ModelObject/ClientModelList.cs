/*
 * Keeps Sde models in two collections at once: the concurrent bag it derives from and a native Sde
 * list exposed as SdeList, which is the type SdeViewHandler.Render draws. Add, Get, Remove and
 * Clear each hold one mutex for their whole body, so the two collections change together.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

using Brimeto.Sde;

namespace ProjectSally.Sde.ModelObject
{
    public class ClientModelList : ConcurrentBag<Brimeto.Sde.Model>
    {
        Brimeto.Sde.List sdeList = new Brimeto.Sde.List();
        System.Threading.Mutex mutexListAccess = new System.Threading.Mutex();

        public Brimeto.Sde.List SdeList { get { return sdeList; } }

        /// <summary>
        /// This method hides the bag's Add instead of overriding it. Code that holds the object
        /// through a ConcurrentBag reference therefore adds to the bag only and never reaches the
        /// native list.
        /// </summary>
        public void Add(Brimeto.Sde.Model model)
        {
            mutexListAccess.WaitOne();
            base.Add(model);
            sdeList.Add(model);
            mutexListAccess.ReleaseMutex();
        }

        /// <summary>
        /// The index counts positions in the bag's enumeration snapshot, and ConcurrentBag does not
        /// keep insertion order, so index 0 need not be the first model added. For index 2 the
        /// enumerator moves three times and returns the third item.
        /// </summary>
        public Brimeto.Sde.Model Get(int index)
        {
            mutexListAccess.WaitOne();
            try
            {
                if (index < 0 || index >= this.Count)
                    throw new ArgumentOutOfRangeException("Index must be between 0 and count!");

                IEnumerator<Brimeto.Sde.Model> current = this.GetEnumerator();
                current.MoveNext();
                for (int i = 0; i < index; i++)
                {
                    current.MoveNext();
                }
                return current.Current;
            }
            finally
            {
                mutexListAccess.ReleaseMutex();
            }
        }

        public void Remove(Brimeto.Sde.Model model)
        {
            mutexListAccess.WaitOne();
            // Takes items until the given model is found, removes it from the native list and
            // puts the other items back into the bag.
            System.Collections.Generic.List<Brimeto.Sde.Model> kept = new System.Collections.Generic.List<Brimeto.Sde.Model>();
            Brimeto.Sde.Model taken;
            // The bag can give items back in any order. Every taken item that does not match goes
            // into kept and is added back afterwards, so when the model is absent the bag keeps
            // the same contents and the native list is left alone.
            while (base.TryTake(out taken))
            {
                if (object.Equals(taken, model))
                {
                    sdeList.Remove(model);
                    break;
                }
                kept.Add(taken);
            }
            foreach (Brimeto.Sde.Model m in kept)
                base.Add(m);
            mutexListAccess.ReleaseMutex();
        }

        public void Clear()
        {
            mutexListAccess.WaitOne();
            // Drains the bag one item at a time and then empties the native list, all under the
            // same lock.
            while (!this.IsEmpty)
            {
                Brimeto.Sde.Model m;
                this.TryTake(out m);
            }
            sdeList.Clear();
            mutexListAccess.ReleaseMutex();
        }
    }
}
