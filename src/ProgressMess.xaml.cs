/*
 * Shows a progress bar that fills over a fixed 15 seconds after the window loads, then closes the
 * window with a true DialogResult. On load it also calls SetParam on the AlbaLib passed to the
 * constructor with TYPE_PARAM.Reboot, just before the animation starts, so the wait is timed from
 * that call.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Media.Animation;

namespace SyvoTor
{
    /// <summary>
    /// ProgressMess.xaml の相互実用ロジック
    /// </summary>
    public partial class ProgressMess
    {
        private Window1 _parent;
        private AlbaLib _Albalib;

        public ProgressMess(AlbaLib lib)
        {
            InitializeComponent();

            _Albalib = lib;
        }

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

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            _parent = GetWindow(Owner) as Window1;

            // Prepare the animation.
            DoubleAnimation anim1 = new DoubleAnimation();
            anim1.From = 0;
            anim1.To = 100;
            anim1.Duration = new Duration(TimeSpan.FromSeconds(15));
            anim1.AutoReverse = false;
            anim1.RepeatBehavior = new RepeatBehavior(1);

            _Albalib.SetParam(TYPE_PARAM.Reboot, 0, null);

            // Start the animation.
            progressBar1.BeginAnimation(ProgressBar.ValueProperty, anim1);
        }

        // プログレスバー完成で終了
        private void progressBar1_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The animation ends exactly on its To value of 100, so this fires once at the end;
            // setting DialogResult closes the window and requires it to have been opened with
            // ShowDialog.
            if (e.NewValue.Equals(100)) {
                DialogResult = true;
            }
        }
   }
}
