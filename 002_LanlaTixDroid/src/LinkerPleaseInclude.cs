/*
 * References members that bindings reach by name at runtime, so the Xamarin linker sees them as
 * used and keeps them in linked builds. Each Include overload subscribes to an event or reads and
 * writes a property that MvvmCross may bind. The linker keeps whatever code references, so the
 * handler bodies only need to name members. What they would do if run, such as toggling Checked or
 * bumping Progress, does not matter.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Input;
using Android.App;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.IoC;
using ChangedEL = System.Collections.Specialized.NotifyCollectionChangedEventArgs;
using ChangedEH = System.Collections.Specialized.NotifyCollectionChangedEventHandler;
using PropChangedEL = System.ComponentModel.PropertyChangedEventArgs;
using PropChangedEH = System.ComponentModel.PropertyChangedEventHandler;

namespace LanlaTix.Droid
{
    public class LinkerPleaseInclude
    {
        public void Include(Button button)
        {
            button.Click += (s, e) => {
                // Appending an empty string references both the Text getter and setter.
                button.Text += ""; };
        }

        public void Include(CheckBox checkBox)
        {
            checkBox.CheckedChange += (sender, args) => {
                // Reading and writing Checked keeps both accessors of the checked-state property.
                checkBox.Checked = !checkBox.Checked; };
        }

        public void Include(Switch @switch)
        {
            @switch.CheckedChange += (sender, args) => {
                @switch.Checked = !@switch.Checked; };
        }

        public void Include(View view)
        {
            view.Click += (s, e) => {
                view.ContentDescription += ""; };
            // Assigning Visibility keeps the setter that visibility bindings call.
            view.Visibility = ViewStates.Gone;
        }

        public void Include(TextView text)
        {
            text.TextChanged += (sender, args) => {
                text.Text += ""; };
            text.AfterTextChanged += (sender, e) => {
                text.Text += ""; };
            // Hint += references both Hint accessors alongside the two text change events.
            text.Hint += "";
        }

        public void Include(CheckedTextView text)
        {
            text.TextChanged += (sender, args) => {
                text.Text += ""; };
            text.AfterTextChanged += (sender, args) => {
                text.Text += ""; };
            text.Hint += "";
        }

        public void Include(CompoundButton cb)
        {
            cb.CheckedChange += (sender, args) => {
                cb.Checked = !cb.Checked; };
        }

        public void Include(SeekBar sb)
        {
            sb.ProgressChanged += (sender, args) => {
                // Progress += 1 references both the getter and setter of Progress together with
                // ProgressChanged.
                sb.Progress += 1; };
        }

        public void Include(Activity act)
        {
            act.Title += "";
        }

        public void Include(INotifyCollectionChanged changed)
        {
            changed.CollectionChanged += (s, e) => {
                // Reading each event-args property keeps them for adapters bound to changing
                // collections.
                var a = "" + e.Action + e.NewItems + e.NewStartingIndex + e.OldItems + e.OldStartingIndex; };
        }

        public void Include(ICommand command)
        {
            command.CanExecuteChanged += (s, e) => {
                // Touches CanExecuteChanged, CanExecute and Execute, the members a command binding
                // uses.
                if (command.CanExecute(null))
                    command.Execute(null); };
        }

        public void Include(MvxPropertyInjector injector)
        {
            // Constructing one keeps the parameterless constructor from being removed.
            var x = new MvxPropertyInjector();
        }

        public void Include(INotifyPropertyChanged changed)
        {
            changed.PropertyChanged += (sender, e) => {
                var a = "" + e.PropertyName; };
        }

        public void Include(MvxTaskBasedBindingContext context)
        {
            context.Dispose();
            // Disposing the passed context and creating a new one keeps both the constructor and
            // Dispose.
            var z = new MvxTaskBasedBindingContext();
            z.Dispose();
        }

        public void Include(RecyclerView.ViewHolder vh, MvxRecyclerView list)
        {
            vh.ItemView.Click += (sender, args) => { };
            vh.ItemView.LongClick += (sender, args) => { };
            // Assigning ItemsSource and adding click handlers keeps the members that RecyclerView
            // item bindings use.
            list.ItemsSource = null;
            list.Click += (s, e) => { };
        }
    }
}
