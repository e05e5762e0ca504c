/*
 * Stand-in for the outside CustomControlLibrary's NumericUpDown, which can't be had: a text box
 * with up and down repeat buttons, holding a decimal Value kept within Minimum and Maximum. The
 * buttons step by Change; typed text is taken on Enter and on leaving the box, rounded to a
 * multiple of Change unless IgnoreChange is set. ValueChanged is raised with the old and new
 * value whenever Value changes. Only the members that src/ calls are here.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace CustomControlLibrary
{
    public class NumericUpDown : UserControl
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof(decimal), typeof(NumericUpDown),
            new FrameworkPropertyMetadata(0m, OnValueChanged, CoerceValue));

        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(
            "Minimum", typeof(decimal), typeof(NumericUpDown),
            new FrameworkPropertyMetadata(0m, OnRangeChanged));

        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(
            "Maximum", typeof(decimal), typeof(NumericUpDown),
            new FrameworkPropertyMetadata(100m, OnRangeChanged));

        /// <summary>
        /// A dependency property, so that a slider can take its step from it by binding.
        /// </summary>
        public static readonly DependencyProperty ChangeProperty = DependencyProperty.Register(
            "Change", typeof(decimal), typeof(NumericUpDown),
            new FrameworkPropertyMetadata(1m, null, CoerceChange));

        public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent(
            "ValueChanged", RoutingStrategy.Bubble,
            typeof(RoutedPropertyChangedEventHandler<decimal>), typeof(NumericUpDown));

        private readonly TextBox textBox = new TextBox { VerticalContentAlignment = VerticalAlignment.Center };
        private int decimalPlaces;

        public NumericUpDown()
        {
            RepeatButton up = new RepeatButton { Content = "\u25B2", FontSize = 6 };
            RepeatButton down = new RepeatButton { Content = "\u25BC", FontSize = 6 };
            up.Click += (s, e) => SetCurrentValue(ValueProperty, Value + Change);
            down.Click += (s, e) => SetCurrentValue(ValueProperty, Value - Change);
            textBox.KeyDown += (s, e) => { if (e.Key == Key.Enter) TakeText(); };
            textBox.LostFocus += (s, e) => TakeText();

            Grid grid = new Grid { MinWidth = 60 };
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(16) });
            grid.RowDefinitions.Add(new RowDefinition());
            grid.RowDefinitions.Add(new RowDefinition());
            Grid.SetRowSpan(textBox, 2);
            Grid.SetColumn(up, 1);
            Grid.SetColumn(down, 1);
            Grid.SetRow(down, 1);
            grid.Children.Add(textBox);
            grid.Children.Add(up);
            grid.Children.Add(down);
            Content = grid;
            ShowValue();
        }

        public decimal Value
        {
            get { return (decimal)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public decimal Minimum
        {
            get { return (decimal)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public decimal Maximum
        {
            get { return (decimal)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        /// <summary>
        /// The step of the up and down buttons; never 0.
        /// </summary>
        public decimal Change
        {
            get { return (decimal)GetValue(ChangeProperty); }
            set { SetValue(ChangeProperty, value); }
        }

        public int DecimalPlaces
        {
            get { return decimalPlaces; }
            set { decimalPlaces = Math.Max(0, value); ShowValue(); }
        }

        /// <summary>
        /// True: a typed value stands as typed. False: it is rounded to a multiple of Change.
        /// </summary>
        public bool IgnoreChange { get; set; }

        public event RoutedPropertyChangedEventHandler<decimal> ValueChanged
        {
            add { AddHandler(ValueChangedEvent, value); }
            remove { RemoveHandler(ValueChangedEvent, value); }
        }

        private void TakeText()
        {
            decimal typed;
            if (decimal.TryParse(textBox.Text, NumberStyles.Number, CultureInfo.CurrentCulture, out typed))
            {
                if (!IgnoreChange)
                    typed = Math.Round(typed / Change, MidpointRounding.AwayFromZero) * Change;
                SetCurrentValue(ValueProperty, typed);
            }
            ShowValue();
        }

        private void ShowValue()
        {
            textBox.Text = Value.ToString("F" + decimalPlaces, CultureInfo.CurrentCulture);
        }

        private static object CoerceValue(DependencyObject d, object baseValue)
        {
            NumericUpDown control = (NumericUpDown)d;
            decimal value = (decimal)baseValue;
            if (value < control.Minimum) return control.Minimum;
            if (value > control.Maximum) return control.Maximum;
            return value;
        }

        private static object CoerceChange(DependencyObject d, object baseValue)
        {
            decimal change = Math.Abs((decimal)baseValue);
            return change != 0 ? change : d.GetValue(ChangeProperty);
        }

        private static void OnRangeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            d.CoerceValue(ValueProperty);
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            NumericUpDown control = (NumericUpDown)d;
            control.ShowValue();
            control.RaiseEvent(new RoutedPropertyChangedEventArgs<decimal>(
                (decimal)e.OldValue, (decimal)e.NewValue, ValueChangedEvent));
        }
    }
}
