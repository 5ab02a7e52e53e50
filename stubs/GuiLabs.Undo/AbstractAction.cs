// Stand-in for the GuiLabs.Undo library (no package registry serves it): only the members
// XmlStudio calls, written from its callers.
namespace GuiLabs.Undo
{
    /// <summary>
    /// An undoable action. Execute may run again after an undo (redo).
    /// </summary>
    public abstract class AbstractAction
    {
        public void Execute()
        {
            ExecuteCore();
        }

        internal void UnExecute()
        {
            UnExecuteCore();
        }

        protected abstract void ExecuteCore();

        protected abstract void UnExecuteCore();
    }
}
