/*
 * Turns a ListView selection into a command call. The behavior mirrors the list's binding context
 * so that a Command binding set on it resolves against the list's view model. Each non-null
 * selection is cleared before the command runs with that item.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace ElvaFen.Forms.Views.Behavior
{
    /// <summary>
    /// Runs Command with the item selected in the list, then clears the selection so the same item
    /// can be chosen again. The behavior binds against the list's binding context.
    /// </summary>
    public class SelectedItemBehavior : Behavior<ListView>
    {
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(SelectedItemBehavior));

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        protected override void OnAttachedTo(ListView bindable)
        {
            base.OnAttachedTo(bindable);
            // Copying the list's binding context here, and again on every change below, lets
            // bindings on the behavior resolve against the same object as the list.
            BindingContext = bindable.BindingContext;
            bindable.BindingContextChanged += OnBindingContextChanged;
            bindable.ItemSelected += OnItemSelected;
        }

        protected override void OnDetachingFrom(ListView bindable)
        {
            bindable.BindingContextChanged -= OnBindingContextChanged;
            bindable.ItemSelected -= OnItemSelected;
            base.OnDetachingFrom(bindable);
        }

        void OnBindingContextChanged(object sender, System.EventArgs e)
        {
            BindingContext = ((ListView)sender).BindingContext;
        }

        void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing SelectedItem below raises ItemSelected again with a null item, and this
            // return ends that second pass without running the command.
            if (e.SelectedItem == null)
            {
                return;
            }
            ((ListView)sender).SelectedItem = null;
            // A null Command, or one whose CanExecute refuses the item, does nothing, but the
            // selection has already been cleared either way.
            if (Command?.CanExecute(e.SelectedItem) ?? false)
            {
                Command.Execute(e.SelectedItem);
            }
        }
    }
}
