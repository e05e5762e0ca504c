/*
 * Wraps a NumericUpDown and copies its value into Value only when the number lies within Minimum
 * and Maximum and is a whole multiple of Change. Minimum, Maximum, DecimalPlaces and Change pass
 * straight through to the inner control.
 */
using System;
using System.Windows;
using System.ComponentModel;

namespace SyvoTor
{
	/// <summary>
	/// NumericSpin.xaml の相互実用ロジック
	/// </summary>
    public partial class NumericSpin : INotifyPropertyChanged
	{
		#region propertyChanged event
		/// <summary> 
		/// Event rasied when a property is changed
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary> 
		/// Raise event when property is changed.
		/// </summary>
		/// <param name="property">Name of the property which has been changed.</param>
		private void OnPropertyChanged(string property)
		{
			if (PropertyChanged != null) {
				PropertyChanged(this, new PropertyChangedEventArgs(property));
			}
		}
		#endregion

		/// <summary>
		/// Registered without metadata, so Value starts at 0 until a valid number arrives from the
		/// spin box.
		/// </summary>
		public static readonly DependencyProperty ValueProperty =
			 DependencyProperty.Register("Value", typeof(Decimal), typeof(NumericSpin));

		public Decimal Value {
			get { return (Decimal)GetValue(ValueProperty); }
			set {
			   SetValue(ValueProperty, value);
			   // Notify the change in property.
			   OnPropertyChanged("Value");
			}
		}


        public NumericSpin()
        {
            InitializeComponent();
			// Bind LayoutRoot to this instance
			myGrid.DataContext = this;
        }

        // 最小値
        public decimal Minimum {
            get { return myNumUpDown.Minimum; }
            set { myNumUpDown.Minimum = value; }
        }

        // 最大値
        public decimal Maximum {
            get { return myNumUpDown.Maximum; }
            set { myNumUpDown.Maximum = value; }
        }

        // 名前
        public string Label {
            get { return (string)lbName.Content; }
            set {
                lbName.Content = value;
                OnPropertyChanged("Label");
            }
        }

		// 小数点表示桁数
		public Int32 DecimalPlaces {
			get { return myNumUpDown.DecimalPlaces; }
			set { myNumUpDown.DecimalPlaces = value; }
		}

		// 増加/減少単位
		public decimal Change {
			get { return myNumUpDown.Change; }
			set {
				myNumUpDown.Change = value;
				OnPropertyChanged("Change");
			}
		}

		private void myNumUpDown_LostFocus(object sender, RoutedEventArgs e)
		{
		}

		// アシストレベル
		private void myNumUpDown_ValueChanged(object sender, RoutedPropertyChangedEventArgs<Decimal> e)
		{
			// A rejected number is not written back to the spin box, so the box can show a value
			// that Value does not hold. For Change 0.5, 2.5 % 0.5 is 0 and is accepted, while 2.3
			// leaves 0.3 and keeps the previous Value; a Change of 0 makes % throw
			// DivideByZeroException.
			if (e.NewValue >= this.Minimum && e.NewValue <= this.Maximum) {
				Decimal remainder = e.NewValue % this.Change;
				if (Decimal.Zero.Equals(remainder)) {
					this.Value = e.NewValue;
				}
			}
		}
	}
}
