// Stand-in for the GuiLabs.Undo library (no package registry serves it): only the members
// XmlStudio calls, written from its callers.
using System.Collections.Generic;

namespace GuiLabs.Undo
{
    /// <summary>
    /// Undo history: each step is a list of actions that undo and redo together.
    /// </summary>
    public class ActionManager
    {
        private readonly Stack<List<AbstractAction>> undoSteps = new Stack<List<AbstractAction>>();
        private readonly Stack<List<AbstractAction>> redoSteps = new Stack<List<AbstractAction>>();

        internal Transaction OpenTransaction { get; set; }

        public bool CanUndo
        {
            get { return undoSteps.Count > 0; }
        }

        public bool CanRedo
        {
            get { return redoSteps.Count > 0; }
        }

        /// <summary>
        /// Outside a transaction the action runs at once and becomes one undo step; inside one it
        /// joins the transaction.
        /// </summary>
        public void RecordAction(AbstractAction action)
        {
            if (OpenTransaction != null)
            {
                OpenTransaction.Add(action);
                return;
            }

            action.Execute();
            Commit(new List<AbstractAction> { action });
        }

        /// <summary>
        /// A delayed transaction: recorded actions run when it is disposed, unless IsDelayed is
        /// set to false first.
        /// </summary>
        public Transaction CreateTransaction()
        {
            return CreateTransaction(true);
        }

        public Transaction CreateTransaction(bool delayed)
        {
            OpenTransaction = new Transaction(this, OpenTransaction) { IsDelayed = delayed };
            return OpenTransaction;
        }

        public void Undo()
        {
            List<AbstractAction> step = undoSteps.Pop();
            for (int i = step.Count - 1; i >= 0; i--)
            {
                step[i].UnExecute();
            }
            redoSteps.Push(step);
        }

        public void Redo()
        {
            List<AbstractAction> step = redoSteps.Pop();
            foreach (AbstractAction action in step)
            {
                action.Execute();
            }
            undoSteps.Push(step);
        }

        public void Clear()
        {
            undoSteps.Clear();
            redoSteps.Clear();
        }

        internal void Commit(List<AbstractAction> step)
        {
            if (step.Count > 0)
            {
                undoSteps.Push(step);
                redoSteps.Clear();
            }
        }
    }
}
