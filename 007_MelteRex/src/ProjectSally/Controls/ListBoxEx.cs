/*
 * Two ListBox subclasses that turn mouse input into ICommand calls. ListBoxEx runs Command on
 * mouse-up, but only when the released-on item is the selected item, and passes that item's
 * content. DoubleClickListBox runs DoubleClickCommand on a double click with the DataContext of
 * the element under the pointer, then raises DoubleClicked. Both mark ManipulationBoundaryFeedback
 * as handled.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ProjectSally.Controls
{
    public class ListBoxEx : ListBox
    {
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof(ICommand), typeof(ListBoxEx));

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            //Select target list-box item
            DependencyObject target = ContainerFromElement((DependencyObject)e.OriginalSource);

            // ContainerFromElement returns null when the release lands outside any item, for
            // example on empty space or the scroll bar, and then nothing runs.
            if (target != null)
            {
                FrameworkElement element = target as FrameworkElement;
                if (element != null)
                {
                    ListBoxItem clickedItem = element as ListBoxItem;
                    // Content is compared with SelectedItem by reference, so releasing over an
                    // item that is not selected has no effect; the content is the argument to both
                    // CanExecute and Execute.
                    if (clickedItem != null && clickedItem.Content == this.SelectedItem)
                    {
                        if (Command != null && Command.CanExecute(clickedItem.Content))
                        {
                            Command.Execute(clickedItem.Content);
                        }
                    }
                }
            }
        }

        protected override void OnManipulationBoundaryFeedback(ManipulationBoundaryFeedbackEventArgs e)
        {
            // Handling boundary feedback stops WPF from shifting the window when a touch pan
            // scrolls past the end of the list.
            e.Handled = true;
         }
    }


    public class DoubleClickListBox : ListBox
    {
        public ICommand DoubleClickCommand
        {
            get { return (ICommand) GetValue(DoubleClickCommandProperty); }
            set { SetValue(DoubleClickCommandProperty, value); }
        }
        public static readonly DependencyProperty DoubleClickCommandProperty =
            DependencyProperty.Register("DoubleClickCommand", typeof (ICommand), typeof (DoubleClickListBox));

        public event EventHandler DoubleClicked;

        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            // DirectlyOver is the innermost element under the mouse, such as a TextBlock inside
            // the item template, whose DataContext is normally the inherited item data; if it is
            // not a FrameworkElement, neither the command nor the event fires.
            var target = e.MouseDevice.DirectlyOver as FrameworkElement;
            if (target == null) return;
            if (DoubleClickCommand != null && DoubleClickCommand.CanExecute(target.DataContext))
            {
                DoubleClickCommand.Execute(target.DataContext);
            }
            // Copying the delegate before the null check keeps a concurrent unsubscribe from
            // nulling it between test and call.
            var handler = DoubleClicked;
            // The sender passed is the clicked DataContext, not the list box, so subscribers get
            // the data object directly.
            if (handler != null) handler(target.DataContext, EventArgs.Empty);
        }

        protected override void OnManipulationBoundaryFeedback(ManipulationBoundaryFeedbackEventArgs e)
        {
            // Handled for the same reason as in ListBoxEx, so panning past the end does not move
            // the window.
            e.Handled = true;
        }
    }
}
