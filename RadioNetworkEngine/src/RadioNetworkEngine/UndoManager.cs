using System;
using System.Collections.Generic;

namespace DalleTro.RadioNetworkEngine
{
    /// <summary>Keeps the last snapshots of a radio network (copies made with RadioNetwork.Clone), up to a depth.</summary>
    public class UndoManager
    {
        /// <summary>
        /// Number of snapshots kept. A value of 0 or less keeps none, because each new snapshot is
        /// dropped straight away.
        /// </summary>
        private readonly int depth;
        private readonly LinkedList<RadioNetwork> snapshots = new LinkedList<RadioNetwork>();

        public UndoManager(int depth)
        {
            this.depth = depth;
        }

        public void AddUndo(RadioNetwork radioNetwork)
        {
            // The copy is taken at call time. When the list grows past the depth, the oldest entry
            // is dropped.
            RadioNetwork snapshot = new RadioNetwork(radioNetwork.Url);
            radioNetwork.Clone(snapshot);
            snapshots.AddLast(snapshot);
            if (snapshots.Count > depth)
                snapshots.RemoveFirst();
        }

        public bool CanUndo
        {
            get { return snapshots.Count > 0; }
        }

        /// <summary>Returns the most recent snapshot and forgets it.</summary>
        public object Undo()
        {
            // Call only when CanUndo is true. On an empty list Last is null and this line throws.
            RadioNetwork last = snapshots.Last.Value;
            snapshots.RemoveLast();
            return last;
        }
    }
}
