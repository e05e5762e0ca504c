/*
 * Lets the user edit the owner window's network settings and applies them only when no address box
 * reports a validation error. On load the grid's data context becomes the owning Window1, so the
 * boxes work against that window's state. The Set button runs the validation check and, when it
 * passes, hands the work to the owner's setNetWork. The error caption comes from application
 * settings when present.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Text;
using System.Configuration;

namespace SyvoTor
    {
    /// <summary>
    /// NetWork.xaml の相互作用ロジック
    /// </summary>
    public partial class NetWork : Window
        {
        private Window1 _parent;

        string ERROR004 = "Error";
        /// <summary>
        /// Holds the twelve IP address, subnet mask and gateway boxes in screen order; the MAC and
        /// port boxes are not part of it.
        /// </summary>
        TextBox[] textBoxs = new TextBox[12];
        #region INotifyPropertyChanged メンバー

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string property)
            {
            if (this.PropertyChanged != null)
                {
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
                }
            }
        #endregion

        public NetWork()
            {
            InitializeComponent();
            textBoxs[0] = textBox1;
            textBoxs[1] = textBox2;
            textBoxs[2] = textBox3;
            textBoxs[3] = textBox4;
            textBoxs[4] = textBox5;
            textBoxs[5] = textBox6;
            textBoxs[6] = textBox7;
            textBoxs[7] = textBox8;
            textBoxs[8] = textBox9;
            textBoxs[9] = textBox10;
            textBoxs[10] = textBox11;
            textBoxs[11] = textBox12;
            // An ERROR004 entry in appSettings replaces the default caption "Error" used in
            // validation message boxes.
            if (ConfigurationManager.AppSettings["ERROR004"] != null)
                ERROR004 = ConfigurationManager.AppSettings["ERROR004"].ToString();
            }

        private void Window_Loaded(object sender, RoutedEventArgs e)
            {
            // Owner must be set before the dialog is shown, or _parent stays null and the Set
            // button has no window to call.
            _parent = Window.GetWindow(Owner) as Window1;
            // Setting this on the grid makes every child inherit the owner window as its data
            // context.
            this.myGrid.DataContext = this._parent;
            }
        /// <summary>
        /// textboxのバリデーションチェック
        /// </summary>
        /// <returns></returns>
        private bool ValidationErrorCheck()
            {
            bool result;
            // The loop stops at the first box whose bindings report errors; later boxes are not
            // examined.
            foreach (Control control in textBoxs)
                {
                result = Validation.GetHasError(control);
                StringBuilder errorMessage = new StringBuilder();

                if (result)
                    {
                    var errors = Validation.GetErrors(control);
                    foreach (var error in errors)
                        {
                        // Each message is followed by ", ", so two errors A and B show as "A, B,
                        // ".
                        errorMessage.AppendFormat("{0}, ", error.ErrorContent);
                        }
                    // Only one message box appears per check, listing the errors of that single
                    // box.
                    MessageBox.Show(errorMessage.ToString(), ERROR004);
                    return result;
                    }
                }
            return false;
            }
        /// <summary>
        /// 設定ボタン
        /// </summary>
        private void button1_Click(object sender, RoutedEventArgs e)
            {
            // A true result means an error was already shown, so nothing is applied; otherwise the
            // owner window performs the change.
            if (ValidationErrorCheck()) return;
            _parent.setNetWork();
            }

        }
    }
