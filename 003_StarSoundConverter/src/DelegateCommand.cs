/*
 * Adapts plain delegates to WPF's ICommand by storing an action and a predicate. Both explicit
 * interface members forward to parameterless methods that ignore the command parameter. Bound
 * controls re-query CanExecute only when RaiseCanExecuteChanged fires. The extension methods
 * trigger that for each DelegateCommand in a set and skip other ICommand types.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace StarSoundConverter
{
    public class DelegateCommand : ICommand
    {
        private readonly Action execute;
        private readonly Func<bool> canExecute;

        public DelegateCommand(Action execute, Func<bool> canExecute = null)
        {
            // Null arguments fall back to a no-op action and an always-true predicate, so Execute
            // and CanExecute never invoke a null delegate.
            this.execute = execute ?? EmptyExecute;
            this.canExecute = canExecute ?? DefaultCanExecute;
        }

        public void Execute()
        {
            this.execute();
        }

        public bool CanExecute()
        {
            return this.canExecute();
        }

        bool System.Windows.Input.ICommand.CanExecute(object parameter)
        {
            return this.CanExecute();
        }

        private event EventHandler canExecuteChanged;

        public event EventHandler CanExecuteChanged
        {
            add { canExecuteChanged += value; }
            remove { canExecuteChanged -= value; }
        }

        public void RaiseCanExecuteChanged()
        {
            if (canExecuteChanged != null)
                canExecuteChanged(this, EventArgs.Empty);
        }

        void System.Windows.Input.ICommand.Execute(object parameter)
        {
            this.Execute();
        }

        private static readonly Action EmptyExecute = () => { };
        private static readonly Func<bool> DefaultCanExecute = () => { return true; };
    }
}

static class CommandExtensions
{
    public static void NotifyCanExecuteChanged(this ICommand command)
    {
        // A null command, or any ICommand that is not a DelegateCommand, is ignored without error.
        var delegateCommand = command as StarSoundConverter.DelegateCommand;
        if (delegateCommand != null)
            delegateCommand.RaiseCanExecuteChanged();
    }

    public static void NotifyCanExecuteChangedAll(this IEnumerable<ICommand> commands)
    {
        foreach (var command in commands)
            command.NotifyCanExecuteChanged();
    }

    public static void NotifyCanExecuteChangedMany(params ICommand[] commands)
    {
        commands.NotifyCanExecuteChangedAll();
    }
}
