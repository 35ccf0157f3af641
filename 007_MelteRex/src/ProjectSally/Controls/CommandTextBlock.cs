/*
 * A TextBlock that acts like a clickable command source: the constructor hooks the left-button
 * press, and the handler asks the bound ICommand whether it can run with CommandParameter, then
 * runs it with that same parameter. Command and CommandParameter are dependency properties, so
 * both can be bound from XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ProjectSally.Controls
{
    public class CommandTextBlock : TextBlock
    {
        public CommandTextBlock()
        {
            MouseLeftButtonDown += CommandTextBlock_MouseLeftButtonDown;
        }

        private void CommandTextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A null Command, or a CanExecute that returns false, makes the press do nothing, and
            // the event is left unhandled for other listeners.
            if (Command != null && Command.CanExecute(CommandParameter))
            {
                Command.Execute(CommandParameter);
            }
        }

        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof(ICommand), typeof(CommandTextBlock));

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.Register("CommandParameter", typeof(object), typeof(CommandTextBlock));

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }
    }
}
