/*
 * Lets the user choose between a LAN address and a serial port, and writes the choice into the
 * application settings. The constructor asks WMI for every Win32_PnPEntity and keeps those whose
 * name contains "(COM" in PortsTable, keyed by port number. It lists them in cbCOM in key order
 * and preselects the saved port, or else the lowest one. cbCOM_SelectionChanged keeps
 * SelectedComPort in step with the list, and btnOk_Clicked stores the radio choice, port and
 * address text before closing with a true DialogResult.
 */
using System;
using System.ComponentModel;
using System.Management;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;

namespace SyvoTor
{
    /// <summary>
    /// Window2.xaml の相互実用ロジック
    /// </summary>
    public partial class Window2 : INotifyPropertyChanged
    {
        private Window1 _parent;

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
        /// -1 means no port is selected; it stays -1 when no port is found and is saved that way.
        /// </summary>
        private int SelectedComPort = -1;
        /// <summary>
        /// Sorted by port number, so its index order matches the order of the cbCOM items.
        /// </summary>
        private SortedList<int, string> PortsTable = new SortedList<int, string>();
        private string _IpLAN = Properties.Settings.Default.AvLAN;

        public Window2(AlbaLib lib)
        {
            InitializeComponent();
            // Bind LayoutRoot to this instance
            myGrid.DataContext = this;

            // LAN優先
            rbLAN.IsChecked = true;
            rbCOM.IsChecked = false;
            rbCOM.IsEnabled = false;
            // COM Port 一覧の取得
            try {
                using (ManagementClass pnpEntityClass = new ManagementClass("Win32_PnPEntity"))
                using (ManagementObjectCollection instances = pnpEntityClass.GetInstances())
                foreach (ManagementObject mo in instances) {
                    string str_COMName = (string)mo.GetPropertyValue("Name");

                    // 若干引っかかりが弱い
                    if (str_COMName != null && str_COMName.IndexOf("(COM") >= 0) {
                        int cut = str_COMName.IndexOf("(COM");
                        // Needs at least two characters before "(COM"; the one character just
                        // before it is dropped from the device name.
                        if (cut > 1) {
                            string strCOMPortNumber = str_COMName.Substring(cut);
                            strCOMPortNumber = strCOMPortNumber.Replace("(COM", "");
                            strCOMPortNumber = strCOMPortNumber.Replace(")", "");
                            // For "Communications Port (COM3)" the text left is "3". A device with
                            // other text after the closing bracket, or with a port number already
                            // listed, is skipped.
                            int intPort;
                            if (int.TryParse(strCOMPortNumber, out intPort) && !PortsTable.ContainsKey(intPort)) {
                                string strClass = str_COMName.Substring(0, cut - 1);
                                // リストに登録
                                PortsTable.Add(intPort, strClass);
                            }
                        }
                    }
                    mo.Dispose();
                }
                // Show
                cbCOM.Items.Clear();
                if (PortsTable.Count > 0) {
                    int i = 0;
                    foreach (KeyValuePair<int, string> com in PortsTable) {
                        // {0,-2} left-aligns the port number in two characters, so "COM3  : " and
                        // "COM12 : " line up.
                        cbCOM.Items.Add(string.Format("COM{0,-2} : {1}", com.Key, com.Value));
                        if (com.Key == Properties.Settings.Default.AvCOMPort) {
                            SelectedComPort = com.Key;
                            // Setting SelectedIndex raises cbCOM_SelectionChanged, which sets
                            // SelectedComPort from the same index.
                            cbCOM.SelectedIndex = i;
                        }
                        i++;
                    }
                    // Init
                    if (SelectedComPort < 0) {
                        // １つ目のCOMを候補とする
                        SelectedComPort = PortsTable.Keys[0];
                        cbCOM.SelectedIndex = 0;
                    }
                    rbCOM.IsEnabled = true;
                }
            } catch (Exception er) {
                Console.WriteLine("The process failed: {0}", er.ToString());
            }

            // Get Record
            if (rbCOM.IsEnabled) {
                // With ports listed, the saved transport choice is restored; otherwise LAN is
                // forced.
                rbLAN.IsChecked = Properties.Settings.Default.AvViaLAN;
                rbCOM.IsChecked = !Properties.Settings.Default.AvViaLAN;
            } else {
                rbLAN.IsChecked = true;
                rbCOM.IsChecked = false;
            }


        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            _parent = GetWindow(Owner) as Window1;
        }

        public string IpLAN {
            get { return _IpLAN; }
            set {
                _IpLAN = value;
                // Notify the change in property.
                OnPropertyChanged("IpLAN");
            }
        }

        private void btnOk_Clicked(object sender, RoutedEventArgs e)
        {
            Properties.Settings.Default.AvViaLAN = this.rbLAN.IsChecked.GetValueOrDefault();
            Properties.Settings.Default.AvCOMPort = this.SelectedComPort;
            // Reads the text box directly, so text typed but not yet pushed through the IpLAN
            // binding is still saved.
            Properties.Settings.Default.AvLAN = tbLAN.Text;

            DialogResult = true;
            this.Close();
        }

        private void cbCOM_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var cb = sender as ComboBox;
            if (cb.SelectedIndex >= 0) {
                // Relies on cbCOM and PortsTable having the same order and length, so the item
                // index is also the key index.
                SelectedComPort = PortsTable.Keys[cb.SelectedIndex];
            } else {
                SelectedComPort = -1;
            }
        }
 
   }

}
