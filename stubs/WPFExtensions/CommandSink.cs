// Stand-in for the WPFExtensions library (no package registry serves it): only the members
// XmlStudio calls, written from its callers.
using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace WPFExtensions.ViewModel.Commanding
{
    /// <summary>
    /// Something that can run commands routed to it.
    /// </summary>
    public interface ICommandSink
    {
        bool CanExecuteCommand(ICommand command, object parameter, out bool handled);

        void ExecuteCommand(ICommand command, object parameter, out bool handled);
    }

    /// <summary>
    /// A command sink holding a CanExecute and an Execute delegate for each registered command.
    /// </summary>
    public class CommandSink : ICommandSink
    {
        private readonly Dictionary<ICommand, Predicate<object>> canExecute = new Dictionary<ICommand, Predicate<object>>();
        private readonly Dictionary<ICommand, Action<object>> execute = new Dictionary<ICommand, Action<object>>();

        public void RegisterCommand(ICommand command, Predicate<object> canExecute, Action<object> execute)
        {
            this.canExecute[command] = canExecute;
            this.execute[command] = execute;
        }

        public void UnregisterCommand(ICommand command)
        {
            canExecute.Remove(command);
            execute.Remove(command);
        }

        public virtual bool CanExecuteCommand(ICommand command, object parameter, out bool handled)
        {
            handled = canExecute.ContainsKey(command);
            return handled && canExecute[command](parameter);
        }

        public virtual void ExecuteCommand(ICommand command, object parameter, out bool handled)
        {
            handled = execute.ContainsKey(command);
            if (handled)
            {
                execute[command](parameter);
            }
        }
    }

    /// <summary>
    /// A command binding that hands CanExecute and Executed to its command sink.
    /// </summary>
    public class CommandSinkBinding : CommandBinding
    {
        public CommandSinkBinding()
        {
            CanExecute += (sender, e) =>
            {
                bool handled = false;
                e.CanExecute = CommandSink != null && CommandSink.CanExecuteCommand(e.Command, e.Parameter, out handled);
                e.Handled = handled;
            };
            Executed += (sender, e) =>
            {
                bool handled = false;
                if (CommandSink != null)
                {
                    CommandSink.ExecuteCommand(e.Command, e.Parameter, out handled);
                }
                e.Handled = handled;
            };
        }

        public ICommandSink CommandSink { get; set; }
    }
}
