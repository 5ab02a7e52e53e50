// Stand-in for the GuiLabs.Undo library (no package registry serves it): only the members
// XmlStudio calls, written from its callers.
using System;
using System.Collections.Generic;

namespace GuiLabs.Undo
{
    public interface ITransaction : IDisposable
    {
        bool IsDelayed { get; set; }
    }

    /// <summary>
    /// Groups the actions recorded while it is open into one undo step. A transaction opened
    /// inside another folds into the outer one when disposed.
    /// </summary>
    public class Transaction : ITransaction
    {
        private readonly ActionManager manager;
        private readonly Transaction outer;
        private readonly List<AbstractAction> actions = new List<AbstractAction>();
        private int executedCount;
        private bool disposed;

        internal Transaction(ActionManager manager, Transaction outer)
        {
            this.manager = manager;
            this.outer = outer;
        }

        public bool IsDelayed { get; set; }

        internal void Add(AbstractAction action)
        {
            actions.Add(action);
            if (!IsDelayed)
            {
                ExecutePending();
            }
        }

        /// <summary>
        /// Undoes what the transaction already ran, last first, and leaves nothing to commit.
        /// </summary>
        public void Rollback()
        {
            for (int i = executedCount - 1; i >= 0; i--)
            {
                actions[i].UnExecute();
            }
            actions.Clear();
            executedCount = 0;
        }

        public void Dispose()
        {
            if (disposed)
            {
                return;
            }
            disposed = true;
            manager.OpenTransaction = outer;
            ExecutePending();
            if (outer != null)
            {
                outer.actions.InsertRange(outer.executedCount, actions);
                outer.executedCount += actions.Count;
            }
            else
            {
                manager.Commit(actions);
            }
        }

        /// <summary>
        /// An action that throws is dropped, so a rollback or commit sees only what ran.
        /// </summary>
        private void ExecutePending()
        {
            while (executedCount < actions.Count)
            {
                try
                {
                    actions[executedCount].Execute();
                }
                catch
                {
                    actions.RemoveRange(executedCount, actions.Count - executedCount);
                    throw;
                }
                executedCount++;
            }
        }
    }
}
