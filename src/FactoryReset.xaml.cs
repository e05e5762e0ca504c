/*
 * Asks the user to confirm a reset, sends one parameter write through the library, then runs a
 * fifteen-second progress animation before closing. The OK handler disables both buttons, makes
 * the SetParam call and starts the animation. The progress bar's ValueChanged handler then closes
 * the dialog with a true result once the value reaches 100, while Cancel closes it with false.
 */
using System;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;
using System.Windows.Interop;
using System.Drawing;
using System.ComponentModel;

namespace SyvoTor
    {
    /// <summary>
    /// FactoryReset.xaml の相互作用ロジック
    /// </summary>
    public partial class FactoryReset : Window
        {		
        AlbaLib _Albalib;
        private Window1 _parent;
        bool rst_mode;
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
        public FactoryReset(AlbaLib lib,bool normal)
            {
            this.InitializeComponent();
            _Albalib = lib;
            rst_mode = normal;
            // Converts the system warning icon handle into a WPF bitmap, so the dialog shows the
            // standard warning glyph beside its question.
            System.Drawing.Icon warningIcon = System.Drawing.SystemIcons.Warning;
            BitmapSource img = Imaging.CreateBitmapSourceFromHIcon(
                warningIcon.Handle,
                Int32Rect.Empty,
                BitmapSizeOptions.FromEmptyOptions());
            this.image1.Source = img;
            }

        private void Window_Loaded(object sender, RoutedEventArgs e)
            {
            _parent = Window.GetWindow(Owner) as Window1;
            }

        private void btn_Ok_Click(object sender, RoutedEventArgs e)
            {
            btn_OK.IsEnabled = false;
            btn_Cancel.IsEnabled = false;
            // A true mode sends 0 and a false mode sends 16 as the last argument; both buttons are
            // disabled first, so neither can be pressed again once the command has gone out.
            _Albalib.SetParam(TYPE_PARAM.Factory, 1, rst_mode?0:16);
            DoubleAnimation daStory = new DoubleAnimation();
            daStory.From = 0;
            daStory.To = 100;
            daStory.Duration = new TimeSpan(0, 0, 0, 15, 0);
            daStory.AutoReverse = false;
            daStory.RepeatBehavior = new RepeatBehavior(1);
            // The animation runs from 0 to 100 over 15 seconds with no repeat, and each tick
            // raises progressBar1_ValueChanged.
            progressBar1.BeginAnimation(ProgressBar.ValueProperty, daStory);

            }
        private void btn_Cancel_Click(object sender, RoutedEventArgs e)
            {
            this.DialogResult = false;
            }

        private void progressBar1_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
            {
            // The exact comparison with 100 holds because the animation ends on its To value;
            // setting DialogResult closes the window, which needs the dialog to have been opened
            // with ShowDialog.
            if (e.NewValue.Equals(100))
                {
                this.DialogResult = true;
                }
            }

        }
    }
