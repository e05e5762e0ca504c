/*
 * Keeps one integer Value in step with a slider and a NumericUpDown spin box. Each control's
 * ValueChanged handler clamps the new number to Limit, rounds it to tens when it is above 17246,
 * stores it in Value and pushes it back into the spin box. The slider is bound to Value in XAML,
 * so each store also moves the slider. The slider's range is bound to the spin box's Minimum and
 * Maximum, which the Minimum and Maximum properties pass through.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.ComponentModel;

namespace SyvoTor
{
    /// <summary>
    /// TitleSliderWithSpin.xaml の相互作用ロジック
    /// </summary>
    public partial class TitleSliderWithSpin : INotifyPropertyChanged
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
        /// Registered without metadata, so Value starts at 0 and has no change callback; the
        /// handlers below are what set it from the controls.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = 
            DependencyProperty.Register("Value", typeof(Int32), typeof(TitleSliderWithSpin));

        public Int32 Value {
            get { return (Int32)GetValue(ValueProperty); }
            set { 
                SetValue(ValueProperty, value);
                // Notify the change in property.
                OnPropertyChanged("Value");
            }
        }

        /// <summary>
        /// Backs Limit and stays 0 until Limit is set; while it is 0, every positive value is
        /// clamped to 0.
        /// </summary>
        private decimal IntlLimit;

        public TitleSliderWithSpin()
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

        // 単位表示
        public string Unit {
            get {
                return tbUnit.Text;
            }
            set {
                tbUnit.Text = value;
                OnPropertyChanged("Unit");
            }
        }

        // 下限表示
        public string LowTitle {
            get {
                return tbLowTitle.Content.ToString();
            }
            set {
                tbLowTitle.Content = value;
                OnPropertyChanged("LowTitle");
            }
        }

        // 可変領域
        public decimal Limit {
            get { return IntlLimit; }
            set { IntlLimit = value; }
        }

        // 上限表示
        public string HiTitle {
            get {
                return tbHiTitle.Content.ToString();
            }
            set {
                tbHiTitle.Content = value;
                OnPropertyChanged("HiTitle");
            }
        }

        private void slider1_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Above 17246 the value is rounded in the direction of movement: moving up to 17253
            // gives (17253+9)/10*10 = 17260, and moving down to 17253 gives 17250. Rounding up
            // stops at Limit. At or below 17246 the fraction is dropped, and anything above Limit
            // becomes Limit.
            decimal nValue = Convert.ToDecimal(e.NewValue);
            if (nValue <= this.Limit) {
                if ((int)nValue > 17246) {
                    if (e.NewValue > e.OldValue) {
                        this.Value = Math.Min((int)(e.NewValue+9) / 10 * 10, (int)this.Limit);
                    } else {
                        this.Value = (int)e.NewValue / 10 * 10;
                    }
                } else {
                    this.Value = (int)e.NewValue;
                }
            } else {
                this.Value = (int)this.Limit;
            }
            // Writing the result back re-enters myNumUpDown_ValueChanged, and that pass settles
            // because a multiple of ten, or Limit, rounds to itself in either direction.
            this.myNumUpDown.Value = Convert.ToDecimal(this.Value);
        }

        private void myNumUpDown_ValueChanged(object sender, RoutedPropertyChangedEventArgs<decimal> e)
        {
            // Same clamp and rounding as the slider handler; the cast comes after adding 9, so
            // 17251.5 moving up gives (int)17260.5 = 17260, then 17260.
            if (e.NewValue <= this.Limit) {
                if ((int)e.NewValue>17246) {
                    if (e.NewValue > e.OldValue) {
                        this.Value = Math.Min((int)(e.NewValue+9) / 10 * 10, (int)this.Limit);
                    } else {
                        this.Value = (int)e.NewValue / 10 * 10;
                    }
                } else {
                    this.Value = (int)e.NewValue;
                }
            } else {
                this.Value = (int)this.Limit;
            }
            // Setting the spin box to the already clamped and rounded result gives the same result
            // if this handler runs again for it.
            this.myNumUpDown.Value = Convert.ToDecimal(this.Value);
        }

        private void tslider_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }
    }
}
