// Stand-in for MvvmCross (commands): written from this project's calls.
using System;
using System.Windows.Input;

namespace MvvmCross.Commands
{
    public interface IMvxCommand : ICommand
    {
        void Execute();
    }

    public class MvxCommand : IMvxCommand
    {
        readonly Action _execute;
        readonly Func<bool> _canExecute;

        public MvxCommand(Action execute, Func<bool> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        /// <summary>
        /// Handlers are discarded and never called in this stub, unlike MvvmCross, whose commands
        /// store them and raise CanExecuteChanged through RaiseCanExecuteChanged.
        /// </summary>
        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute() => _canExecute == null || _canExecute();
        public bool CanExecute(object parameter) => CanExecute();

        public void Execute()
        {
            if (CanExecute())
                _execute();
        }

        public void Execute(object parameter) => Execute();
    }

    // A parameter that is not a T (or null) is passed as default(T).
    public class MvxCommand<T> : IMvxCommand
    {
        readonly Action<T> _execute;
        readonly Func<T, bool> _canExecute;

        public MvxCommand(Action<T> execute, Func<T, bool> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged { add { } remove { } }

        static T Cast(object parameter) => parameter is T t ? t : default;
        public bool CanExecute(object parameter) => _canExecute == null || _canExecute(Cast(parameter));

        public void Execute() => Execute(null);

        public void Execute(object parameter)
        {
            if (CanExecute(parameter))
                _execute(Cast(parameter));
        }
    }
}
