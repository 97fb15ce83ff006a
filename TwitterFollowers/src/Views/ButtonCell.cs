/*
 * A list cell whose whole view is one styled Button. Tapping the button runs the bindable Command
 * with a null parameter. TextProperty's change callback copies the caption onto the button, whether
 * it is set or bound, and OnPropertyChanged mirrors the cell's IsEnabled state onto it.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace TwitterFollowers.Views
{
    public class ButtonCell : ViewCell
    {
        /// <summary>
        /// Both properties bind one-way and default to null, and each lambda names the CLR property
        /// it backs.
        /// </summary>
        public static readonly BindableProperty CommandProperty = BindableProperty.Create<ButtonCell, ICommand>(x => x.Command, null, BindingMode.OneWay);
        public static readonly BindableProperty TextProperty = BindableProperty.Create<ButtonCell, string>(x => x.Text, null, BindingMode.OneWay, propertyChanged: (cell, oldValue, newValue) => ((ButtonCell)cell).button.Text = newValue);

        public ButtonCell()
        {
            IsEnabled = true;

            // Text is still null at this point, so the button has no caption until Text is set.
            button = new Button()
            {
                Text = Text,
                BackgroundColor = Color.FromHex("#2daae2"),
                BorderColor = Color.FromHex("#2daae2"),
                TextColor = Color.White,
                BorderRadius = 10,
                
            };

            button.Clicked += (s, e) =>
            {
                if (Command != null)
                    Command.Execute(null);
            };

            View = button;
        }

        private Button button;
        public ICommand Command
        {
            get { return (ICommand)this.GetValue(CommandProperty); }
            set
            {
                if (this.Command == value) return; // don't do anything if new val == old val
                this.SetValue(CommandProperty, value);
                this.OnPropertyChanged();
            }
        }

        public string Text
        {
            get { return (string)this.GetValue(TextProperty); }
            set
            {
                if (string.Equals(this.Text, value, StringComparison.Ordinal)) return;
                // The button has no binding of its own: TextProperty's change callback pushes the
                // caption onto it. A value that compares equal by ordinal comparison returns early
                // and leaves the caption unchanged.
                this.SetValue(TextProperty, value);
                this.OnPropertyChanged();
            }
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            // Only IsEnabled changes reach the button, so disabling the cell also disables its
            // taps.
            if (propertyName == ViewCell.IsEnabledProperty.PropertyName)
            {
                button.IsEnabled = this.IsEnabled;
            }
        }
    }
}
