/*
 * Pairs a slider with a decimal spin box and exposes the chosen number as the Value dependency
 * property, also raising PropertyChanged. Dragging the slider snaps its value to whole SmallChange
 * steps from the slider's minimum, then writes the result into the spin box and Value. Editing the
 * spin box clamps Value into the spin box's Minimum and Maximum. Range, step, decimal places and
 * unit label all forward to the inner controls.
 */
using System;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using CustomControlLibrary;
using System.ComponentModel;

namespace SyvoTor
    {
    /// <summary>
    /// SliderWithDecimalSpin.xaml の相互作用ロジック
    /// </summary>
    public partial class SliderWithDecimalSpin : UserControl, INotifyPropertyChanged
        {
        /// <summary>
        /// The default is cast to decimal because a dependency property rejects a default value
        /// whose type differs from the registered type.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register
           ("Value",
           typeof(decimal),
           typeof(SliderWithDecimalSpin),
           new FrameworkPropertyMetadata((decimal)0));
        public decimal Value
            {
            get { return (decimal)GetValue(ValueProperty); }
            set
                {
                // WPF bindings and animations call SetValue directly, so PropertyChanged fires
                // only when Value is assigned through this setter.
                SetValue(ValueProperty, value);
                this.OnPropertyChanged("Value");
                }
            }
        #region INotifyPropertyChanged メンバー

        private void OnPropertyChanged(string property)
            {
            if (this.PropertyChanged != null)
                {
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
                }
            }
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        public SliderWithDecimalSpin()
            {
            InitializeComponent();

            // Pointing the grid at the control itself makes bindings inside it resolve against
            // these properties instead of the host's data context.
            this.myGrid.DataContext = this;
            }
        /// <summary>
        /// Minimum and Maximum set only the spin box range; the clamping in
        /// myNumUpDown_ValueChanged reads them back from there.
        /// </summary>
        public decimal Minimum
            {
            get { return myNumUpDown.Minimum; }
            set { myNumUpDown.Minimum = value; }
            }
        public decimal Maximum
            {
            get { return myNumUpDown.Maximum; }
            set { myNumUpDown.Maximum = value; }
            }
        public decimal Change
            {
            get { return myNumUpDown.Change; }
            set {
                myNumUpDown.Change = value;
                this.OnPropertyChanged("Change");
                }
            }
        public bool IgnoreChange
            {
            get { return myNumUpDown.IgnoreChange; }
            set {
                myNumUpDown.IgnoreChange  = value;
                this.OnPropertyChanged("IgnoreChange");
                }
            }
        public int DecimalPlaces
            {
            get { return myNumUpDown.DecimalPlaces; }
            set { myNumUpDown.DecimalPlaces = value; }
            }
        public string Unit
            {
            get { return (string)tbUnit.Content; }
            set
                {
                tbUnit.Content = value;
                this.OnPropertyChanged("Unit");
                }
            }

        private void slider1_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
            {

            Slider slider = sender as Slider;

            // Worked example: with slider Minimum 1, SmallChange 0.5 and NewValue 2.3, (2.3 - 1) /
            // 0.5 = 2.6 rounds to 3, giving an offset of 1.5. An exact half step rounds away from
            // zero.
            double snappedOffset = (
                Math.Round(
                ((e.NewValue - slider.Minimum) / slider.SmallChange), 0,
                MidpointRounding.AwayFromZero)
                ) * slider.SmallChange;
            // Adding Minimum back turns the offset into the snapped value; the example above gives
            // 2.5.
            myNumUpDown.Value = Convert.ToDecimal(snappedOffset + slider.Minimum );
            // Value is read back from the spin box, not from the computed double, so both report
            // the same decimal figure.
            this.Value = this.myNumUpDown.Value;


            }

        private void myNumUpDown_LostFocus(object sender, RoutedEventArgs e)
            {
            }

        /// <summary>
        /// Clamps only Value: with Minimum 0, Maximum 10 and a new value of 12, Value becomes 10.
        /// Spin box changes do not move slider1 in this code.
        /// </summary>
        private void myNumUpDown_ValueChanged(object sender, RoutedPropertyChangedEventArgs<decimal> e)
            {
            if (e.NewValue < this.Minimum) this.Value = this.Minimum;
            else if (e.NewValue > this.Maximum) this.Value = this.Maximum;
            else this.Value = e.NewValue;
            }
        }
    }
