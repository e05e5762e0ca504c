/*
 * Code-behind for the main window, turning clicks, radio buttons, check boxes, spinners and bound
 * properties into camera commands. Almost every handler follows one pattern: it changes a field of
 * a cached parameter object and passes that object to ParamChanged with a TYPE_PARAM tag. Reads go
 * through _AlbaLib.GetParam, and the cached object is kept when GetParam returns null. The EEPROM
 * text boxes check their text as it changes and store the parsed address, size and data bytes with
 * validity flags, which the Read and Write buttons use later. init_flag makes some handlers ignore
 * events that fire while the window is still being set up.
 */
using System;
using System.Text;
using System.Timers;
using System.ComponentModel;
using System.Management;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace SyvoTor
{
    /// <summary>
    /// Interaction logic for Window1.xaml
    /// </summary>
    public partial class Window1 : System.Windows.Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Fills the two button brushes that mark the preset Load and Save buttons as on or off.
        /// Both run from top to bottom, (0,0) to (0,1). The normal brush has two stops at 0.5, so
        /// its colour changes sharply at the middle, while the selected brush blends through three
        /// stops. Stops are appended to whatever the brush already holds, so a second call would
        /// add a second set.
        /// </summary>
        private void SetupButtonColor()
        {
            lgNormBrush.StartPoint = new Point(0, 0);
            lgNormBrush.EndPoint = new Point(0, 1);
            lgNormBrush.GradientStops.Add(new GradientStop(color1, 0.0));
            lgNormBrush.GradientStops.Add(new GradientStop(color2, 0.5));
            lgNormBrush.GradientStops.Add(new GradientStop(color3, 0.5));
            lgNormBrush.GradientStops.Add(new GradientStop(color4, 1.0));
            lgSelBrush.StartPoint = new Point(0, 0);
            lgSelBrush.EndPoint = new Point(0, 1);
            lgSelBrush.GradientStops.Add(new GradientStop(color5, 0.0));
            lgSelBrush.GradientStops.Add(new GradientStop(color6, 0.5));
            lgSelBrush.GradientStops.Add(new GradientStop(color7, 1.0));
        }

        /// <summary>
        /// Handles every preset button. Load and Save switch nPresetMode between 0 and their own
        /// mode (1 for recall, 2 for save), and a second press turns the mode off again. Numbered
        /// buttons give preset 1 to 15, and CUR gives 0. What a number button does depends on the
        /// current mode: recall sends the preset with a speed, save stores it, and mode 0 only
        /// reads it back. The info group and the labels then show that preset's pan, tilt and roll
        /// positions.
        /// </summary>
        private void btn_Puma_PresetClick(object sender, RoutedEventArgs e)
        {
            Button sendButton = sender as Button;
            // -1 means "no preset chosen", which is the result for the Load and Save buttons and
            // for any unknown name, so the block below is skipped.
            int preset_num = -1;
            bool read_preset = false;
            if (sendButton != null)
            {
                switch(sendButton.Name)
                {
                    case "btn_puma_preset_load":
                        nPresetMode = (nPresetMode == 1) ? 0 : 1;
                        break;
                    case "btn_puma_preset_save":
                        nPresetMode = (nPresetMode == 2) ? 0 : 2;
                        break;
                    case "btn_puma_preset_01":
                        preset_num = 1;
                        break;
                    case "btn_puma_preset_02":
                        preset_num = 2;
                        break;
                    case "btn_puma_preset_03":
                        preset_num = 3;
                        break;
                    case "btn_puma_preset_04":
                        preset_num = 4;
                        break;
                    case "btn_puma_preset_05":
                        preset_num = 5;
                        break;
                    case "btn_puma_preset_06":
                        preset_num = 6;
                        break;
                    case "btn_puma_preset_07":
                        preset_num = 7;
                        break;
                    case "btn_puma_preset_08":
                        preset_num = 8;
                        break;
                    case "btn_puma_preset_09":
                        preset_num = 9;
                        break;
                    case "btn_puma_preset_10":
                        preset_num = 10;
                        break;
                    case "btn_puma_preset_11":
                        preset_num = 11;
                        break;
                    case "btn_puma_preset_12":
                        preset_num = 12;
                        break;
                    case "btn_puma_preset_13":
                        preset_num = 13;
                        break;
                    case "btn_puma_preset_14":
                        preset_num = 14;
                        break;
                    case "btn_puma_preset_15":
                        preset_num = 15;
                        break;
                    case "btn_puma_preset_CUR":
                        preset_num = 0;
                        break;
                    default:
                        break;
                }
                if (preset_num >= 0)
                {
                    // The low four bits of nArea hold the preset number (0 to 15), and a recall
                    // adds the speed in the high four bits.
                    _PumaPresetParam.nArea = ((byte)preset_num);
                    //Recall Set
                    if (nPresetMode == 1)
                    {
                        Byte speed_mask;

                        // The new command set gives the speed four bits (0 to 15) and the old one
                        // three bits (0 to 7). For example, preset 3 at speed 5 gives 3 | (5 << 4)
                        // = 0x53. With the old set, speed 9 would be masked to 1, which is why
                        // PumaPresetSpeed_Changed limits the spinner to 7.
                        if (PumaCmdNew) speed_mask = PumaSpeedMaskNew;
                        else speed_mask = PumaSpeedMaskOld;

                        _PumaPresetParam.nArea |= (byte)(((int)ucPumaPresetSpeed.Value & speed_mask) << 4);

                        // The recall is sent from _PumaPresetParam when the batch timer fires;
                        // the read below goes into a local, so the speed bits just added to
                        // nArea stay. Recall mode stays on, so other presets can be recalled one
                        // after another.
                        ParamChanged(TYPE_PARAM.PumaRecall, 1, _PumaPresetParam);
                        read_preset = true;
                    }
                    //Preset Save
                    else if (nPresetMode == 2)
                    {
                        ParamChanged(TYPE_PARAM.PumaPreset, 1, _PumaPresetParam);

                        // Save works once: the mode goes back to 0 after a single store, so the
                        // next number button only reads.
                        nPresetMode = 0;
                    }
                    //Preset Get
                    else if (nPresetMode == 0)
                    {
                        // With no mode set, the press just reads the stored preset and shows it.
                        read_preset = true;
                    }
                    g_PresetInfo.IsEnabled = true;
                    if (read_preset)
                    {
                        // The read goes into a local, so _PumaPresetParam keeps what a recall
                        // queued. If GetParam returns null, _PumaPresetParam's values are shown.
                        PumaPreset_Param preset = (PumaPreset_Param)_AlbaLib.GetParam(TYPE_PARAM.PumaPreset, preset_num) ?? _PumaPresetParam;

                        lPumaPreset.Content = "Preset[" + preset_num.ToString() + "]:";
                        lPumaPanPresetPos.Content = preset.nPanPos.ToString();
                        lPumaTiltPresetPos.Content = preset.nTiltPos.ToString();
                        lPumaRollPresetPos.Content = preset.nRollPos.ToString();
                    }
                    else
                    {
                        // After a save nothing is read back. The labels show the live position
                        // held in _PumaCurrentParam.
                        lPumaPreset.Content = "Preset[" + preset_num.ToString() + "]:";
                        lPumaPanPresetPos.Content = _PumaCurrentParam.nPanPos.ToString();
                        lPumaTiltPresetPos.Content = _PumaCurrentParam.nTiltPos.ToString();
                        lPumaRollPresetPos.Content = _PumaCurrentParam.nRollPos.ToString();
                    }
                    
                }
                else
                {
                    // Load or Save was pressed, so no preset is chosen and the info group is
                    // disabled until a number button is pressed.
                    g_PresetInfo.IsEnabled = false;
                }
                // Runs after every press, so the highlight always shows the current mode. At most
                // one of the two buttons can be highlighted.
                btn_puma_preset_load.Background = (nPresetMode == 1) ? lgSelBrush : lgNormBrush; 
                btn_puma_preset_save.Background = (nPresetMode == 2) ? lgSelBrush : lgNormBrush;
            }
        }

        private void PumaPresetSpeed_Changed(object sender, RoutedPropertyChangedEventArgs<decimal> e)
        {
            // Only applies once init_flag is set and the old command set is in use. There the
            // recall speed has three bits, so anything above 7 is set back to 7.
            if (init_flag == true && PumaCmdNew == false && ucPumaPresetSpeed.Value > PumaSpeedMaskOld)
            {
                ucPumaPresetSpeed.Value = PumaSpeedMaskOld;
            }
        }

        //Puma Mount Ceiling
        public void UpdatePTRMount()
        {
            // Shows the cached mount mode: 2 is Auto, 1 is Ceiling, and any other value, including
            // 0, shows Normal.
            if (ptr_mount_ceil == 2) rb_PumaMountAuto.IsChecked = true;
            else if (ptr_mount_ceil == 1) rb_PumaMountCeil.IsChecked = true;
            else rb_PumaMountNormal.IsChecked = true;
        }
        /// <summary>
        /// Reading returns the cached mode. Setting it stores the new value and sends it to the
        /// camera at once, so every assignment counts as a command.
        /// </summary>
        private byte ptr_mount_ceil
        {
            get
            {
                return _PumaMntParam.nMode;
            }
            set
            {
                _PumaMntParam.nMode = value;
                ParamChanged(TYPE_PARAM.PumaMnt, 1, _PumaMntParam);
            }
        }
        /// <summary>
        /// Matches the clicked radio button by name. Any button other than Auto or Ceiling sends 0
        /// (Normal).
        /// </summary>
        private void rb_Mount_Clicked(object sender, RoutedEventArgs e)
        {
            RadioButton rbMountMode = (RadioButton)sender;

            if (rbMountMode.Name == "rb_PumaMountAuto") {
                ptr_mount_ceil = 2;
            }
            else if(rbMountMode.Name == "rb_PumaMountCeil") { 
                ptr_mount_ceil = 1;
            }
            else {
                ptr_mount_ceil = 0;
            }
        }

        /// <summary>
        /// Builds the control mode from two check boxes: bit 1 for zoom and bit 0 for angle. For
        /// example, both checked gives 0x03, and only zoom gives 0x02. Clicks before init_flag is
        /// set are ignored.
        /// </summary>
        private void cb_PumaCtrlMode_Click(object sender, RoutedEventArgs e)
        {
            if (init_flag == true)
            {
                int ctrlMode = 0;
                ctrlMode |= ((cb_PumaCtrlZoom.IsChecked == true) ? (int)eCtrlMode.PumaCtrlZoom : 0x00);
                ctrlMode |= ((cb_PumaCtrlAngle.IsChecked == true) ? (int)eCtrlMode.PumaCtrlAngle : 0x00);

                _PumaCtrlModeParam.nCtrlMode = ((byte)ctrlMode);
                ParamChanged(TYPE_PARAM.PumaCtrlMode, 1, _PumaCtrlModeParam);
            }
        }

        public Brush elpsTallyColor
        {
            // Red when bit 6 (0x40) of the status byte is set, light green otherwise. Each read
            // creates a new brush.
            get { if ((_PumaCurrentParam.nStatus & 0x40) == 0x40) return new SolidColorBrush(Colors.Red); else return new SolidColorBrush(Colors.LightGreen); }
        }

        /// <summary>
        /// Preview events run before the slider handles the press, so the flag is already cleared
        /// when the drag begins. The focus and iris handlers below do the same for their own
        /// sliders.
        /// </summary>
        private void myZoomPos_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            ZoomSliderInterlock = false;
        }

        private void myFocusPos_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            FocusSliderInterlock = false;
        }

        private void myIrisPos_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            IrisSliderInterlock = false;
        }

        /// <summary>
        /// Turning auto knee on locks the gamma group. Turning it off unlocks the group only if the
        /// WDR Off button is checked, so gamma stays locked while WDR is active. In both cases the
        /// image adjust parameter is sent with 2048 as its second argument.
        /// </summary>
        private void rb_AutoKnee_Clicked(object sender, System.Windows.RoutedEventArgs e)
        {
            RadioButton radiobt = (RadioButton)sender;

            switch (radiobt.Name)
            {
                case "rb_AutoKneeOn":
                    _ImgAdjParam.nAutoKnee = 1;
                    gb_GammaBox.IsEnabled = false;
                    break;
                case "rb_AutoKneeOff":
                    _ImgAdjParam.nAutoKnee = 0;
                    if (rb_WDROff.IsChecked == true)
                    {
                        gb_GammaBox.IsEnabled = true;
                    }
                    break;
            }

            ParamChanged(TYPE_PARAM.ImgAdj, 2048, _ImgAdjParam);
        }

        /// <summary>
        /// Setting this sends the whole LED parameter at once. There is no change notification
        /// here, unlike the colour properties.
        /// </summary>
        public byte Leds
        {
            get
            {
                return _LedParam.nLED;
            }
            set
            {
                _LedParam.nLED = value;
                ParamChanged(TYPE_PARAM.Leds, 1, _LedParam);
            }
        }

        /// <summary>
        /// The twelve colour properties all work the same way. The spinner's decimal is converted
        /// to sbyte, which drops any fraction toward zero (3.7 becomes 3) and throws
        /// OverflowException outside -128 to 127. The whole _ColAdjustParam is then sent, not just
        /// the changed field, and the property name is raised so bindings refresh.
        /// </summary>
        public Decimal ColAdjRedPhase
        {
            get
            {
                return _ColAdjustParam.nR_Phase;
            }
            set
            {
                _ColAdjustParam.nR_Phase = (sbyte)value;
                ParamChanged(TYPE_PARAM.ColAdjust, 1, _ColAdjustParam);
                OnPropertyChanged("ColAdjRedPhase");
            }
        }
        public Decimal ColAdjGreenPhase
        {
            get
            {
                return _ColAdjustParam.nG_Phase;
            }
            set
            {
                _ColAdjustParam.nG_Phase = (sbyte)value;
                ParamChanged(TYPE_PARAM.ColAdjust, 1, _ColAdjustParam);
                OnPropertyChanged("ColAdjGreenPhase");
            }
        }
        public Decimal ColAdjBluePhase
        {
            get
            {
                return _ColAdjustParam.nB_Phase;
            }
            set
            {
                _ColAdjustParam.nB_Phase = (sbyte)value;
                ParamChanged(TYPE_PARAM.ColAdjust, 1, _ColAdjustParam);
                OnPropertyChanged("ColAdjBluePhase");
            }
        }
        public Decimal ColAdjYellowPhase
        {
            get
            {
                return _ColAdjustParam.nY_Phase;
            }
            set
            {
                _ColAdjustParam.nY_Phase = (sbyte)value;
                ParamChanged(TYPE_PARAM.ColAdjust, 1, _ColAdjustParam);
                OnPropertyChanged("ColAdjYellowPhase");
            }
        }
        public Decimal ColAdjCyanPhase
        {
            get
            {
                return _ColAdjustParam.nC_Phase;
            }
            set
            {
                _ColAdjustParam.nC_Phase = (sbyte)value;
                ParamChanged(TYPE_PARAM.ColAdjust, 1, _ColAdjustParam);
                OnPropertyChanged("ColAdjCyanPhase");
            }
        }
        public Decimal ColAdjMagentaPhase
        {
            get
            {
                return _ColAdjustParam.nM_Phase;
            }
            set
            {
                _ColAdjustParam.nM_Phase = (sbyte)value;
                ParamChanged(TYPE_PARAM.ColAdjust, 1, _ColAdjustParam);
                OnPropertyChanged("ColAdjMagentaPhase");
            }
        }
        public Decimal ColAdjRedGain
        {
            get
            {
                return _ColAdjustParam.nR_Gain;
            }
            set
            {
                _ColAdjustParam.nR_Gain = (sbyte)value;
                ParamChanged(TYPE_PARAM.ColAdjust, 1, _ColAdjustParam);
                OnPropertyChanged("ColAdjRedGain");
            }
        }
        public Decimal ColAdjGreenGain
        {
            get
            {
                return _ColAdjustParam.nG_Gain;
            }
            set
            {
                _ColAdjustParam.nG_Gain = (sbyte)value;
                ParamChanged(TYPE_PARAM.ColAdjust, 1, _ColAdjustParam);
                OnPropertyChanged("ColAdjGreenGain");
            }
        }
        public Decimal ColAdjBlueGain
        {
            get
            {
                return _ColAdjustParam.nB_Gain;
            }
            set
            {
                _ColAdjustParam.nB_Gain = (sbyte)value;
                ParamChanged(TYPE_PARAM.ColAdjust, 1, _ColAdjustParam);
                OnPropertyChanged("ColAdjBlueGain");
            }
        }
        public Decimal ColAdjYellowGain
        {
            get
            {
                return _ColAdjustParam.nY_Gain;
            }
            set
            {
                _ColAdjustParam.nY_Gain = (sbyte)value;
                ParamChanged(TYPE_PARAM.ColAdjust, 1, _ColAdjustParam);
                OnPropertyChanged("ColAdjYellowGain");
            }
        }
        public Decimal ColAdjCyanGain
        {
            get
            {
                return _ColAdjustParam.nC_Gain;
            }
            set
            {
                _ColAdjustParam.nC_Gain = (sbyte)value;
                ParamChanged(TYPE_PARAM.ColAdjust, 1, _ColAdjustParam);
                OnPropertyChanged("ColAdjCyanGain");
            }
        }
        public Decimal ColAdjMagentaGain
        {
            get
            {
                return _ColAdjustParam.nM_Gain;
            }
            set
            {
                _ColAdjustParam.nM_Gain = (sbyte)value;
                ParamChanged(TYPE_PARAM.ColAdjust, 1, _ColAdjustParam);
                OnPropertyChanged("ColAdjMagentaGain");
            }
        }

        /// <summary>
        /// Copies every cached colour field through its own property. Each assignment runs that
        /// property's setter, so ParamChanged runs twelve times with the same _ColAdjustParam and
        /// each name is raised twice, once in the setter and once in the list below.
        /// </summary>
        public void UpdateColAdjust()
        {
            ColAdjRedPhase = _ColAdjustParam.nR_Phase;
            ColAdjGreenPhase = _ColAdjustParam.nG_Phase;
            ColAdjBluePhase = _ColAdjustParam.nB_Phase;
            ColAdjYellowPhase = _ColAdjustParam.nY_Phase;
            ColAdjCyanPhase = _ColAdjustParam.nC_Phase;
            ColAdjMagentaPhase = _ColAdjustParam.nM_Phase;

            ColAdjRedGain = _ColAdjustParam.nR_Gain;
            ColAdjGreenGain = _ColAdjustParam.nG_Gain;
            ColAdjBlueGain = _ColAdjustParam.nB_Gain;
            ColAdjYellowGain = _ColAdjustParam.nY_Gain;
            ColAdjCyanGain = _ColAdjustParam.nC_Gain;
            ColAdjMagentaGain = _ColAdjustParam.nM_Gain;

            OnPropertyChanged("ColAdjRedPhase");
            OnPropertyChanged("ColAdjGreenPhase");
            OnPropertyChanged("ColAdjBluePhase");
            OnPropertyChanged("ColAdjYellowPhase");
            OnPropertyChanged("ColAdjCyanPhase");
            OnPropertyChanged("ColAdjMagentaPhase");

            OnPropertyChanged("ColAdjRedGain");
            OnPropertyChanged("ColAdjGreenGain");
            OnPropertyChanged("ColAdjBlueGain");
            OnPropertyChanged("ColAdjYellowGain");
            OnPropertyChanged("ColAdjCyanGain");
            OnPropertyChanged("ColAdjMagentaGain");
        }

        private void myFocusPos_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Runs on the preview mouse-down, before any Click. Down sets step 2, Up step 1 and Reset
        /// step 0. A button with any other name keeps the previous step but still sends it.
        /// ALCLevel is raised afterwards so its display reloads.
        /// </summary>
        private void btn_ALCStep_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Button sendButton = (Button)sender;
            switch (sendButton.Name)
            {
                case "btn_ALCStepDown":
                    _ALCLevelParam.nStep = 2;
                    break;
                case "btn_ALCStepUp":
                    _ALCLevelParam.nStep = 1;
                    break;
                case "btn_ALCStepReset":
                    _ALCLevelParam.nStep = 0;
                    break;
            }
            ParamChanged(TYPE_PARAM.ALC_Step, 1, _ALCLevelParam);
            OnPropertyChanged("ALCLevel");
        }

        /// <summary>
        /// Reads EepSize bytes (1 if the size text is not valid) from the checked address and
        /// appends a hex dump to the log. Nothing happens until the address text is valid.
        /// </summary>
        private void btn_EEPRead_Click(object sender, RoutedEventArgs e)
        {
            Byte datalen = 1;

            if (EepAddress_valid == false)
            {
                return;
            }

            if (EepSize_valid == true)
            {
                datalen = EepSize;
            }

            // << binds more tightly than |, so the length sits in bits 16 and up and the address
            // in the low 16 bits. For example, 32 bytes at 0x0100 give 0x200100.
            int sizeAndAddress = datalen << 16 | EepAddress;

            _EEPROM_Param = (EEPROM_Param)_AlbaLib.GetParam(TYPE_PARAM.EEPROM_Data, sizeAndAddress) ?? _EEPROM_Param;
            string ss = "";
            // A new line with a four-digit hex address starts every 16 bytes. For example, 20
            // bytes from 0x0010 give "0010 :" followed by 16 bytes, then "0020 :" followed by 4
            // bytes.
            for (int i = 0; i < datalen; i++)
            {
                if ((i % 16) == 0)
                {
                    ss += Environment.NewLine;
                    ss += (EepAddress + i).ToString("X04") + " : ";
                }
                ss += _EEPROM_Param.nData[i].ToString("X02");
                ss += " ";
            }

            ss += Environment.NewLine;

            tb_EepLog.AppendText(ss);
            tb_EepLog.ScrollToEnd();
        }

        /// <summary>
        /// Writes bytes at the checked address and logs them in the same layout as a read. The
        /// length depends on which texts are valid: with both size and data it is the smaller of
        /// the two, with size only it is EepSize, and otherwise it is the data count. For example,
        /// size 8 with data "1,2,3" writes 3 bytes.
        /// </summary>
        private void btn_EEPWrite_Click(object sender, RoutedEventArgs e)
        {
            Byte datalen = 1;

            if (EepAddress_valid == false)
            {
                return;
            }

            if (EepSize_valid == true)
            {
                if (EepData_valid == true)
                {
                    datalen = (EepSize < EepDataSize) ? EepSize : EepDataSize;
                }
                else
                {
                    datalen = EepSize;
                }
            }
            else
            {
                datalen = EepDataSize;
            }

            _EEPROM_Param.nAddress = EepAddress;
            _EEPROM_Param.nSize = datalen;

            if (EepData_valid == true)
            {
                for (int i = 0; i < datalen; i++)
                {
                    _EEPROM_Param.nData[i] = EepData[i];
                }
            }
            else
            {
                // With no valid data text, the bytes written are their own positions: 0, 1, 2 and
                // so on.
                for (int i = 0; i < datalen; i++)
                {
                    _EEPROM_Param.nData[i] = (byte)i;
                }
            }
            // The log shows the bytes just put into the buffer, not values read back from the
            // camera.
            ParamChanged(TYPE_PARAM.EEPROM_Data, 1, _EEPROM_Param);
            string ss = "";
            for (int i = 0; i < datalen; i++)
            {
                if ((i % 16) == 0)
                {
                    ss += Environment.NewLine;
                    ss += (EepAddress + i).ToString("X04") + " : ";
                }
                ss += _EEPROM_Param.nData[i].ToString("X02");
                ss += " ";
            }

            ss += Environment.NewLine;

            tb_EepLog.AppendText(ss);
            tb_EepLog.ScrollToEnd();
        }

        /// <summary>
        /// Sends the reset command with the current cached EEPROM parameter.
        /// </summary>
        private void btn_EEPReset_Click(object sender, RoutedEventArgs e)
        {
            ParamChanged(TYPE_PARAM.EEPROM_Reset, 1, _EEPROM_Param);
        }

        /// <summary>
        /// Shared by the EEPROM text boxes. Only keys that can form decimal or "0x" hex lists pass:
        /// digits, X, comma, A to F, arrows, Delete, Backspace and Tab. Marking any other key as
        /// handled stops it from being typed. Space is not among the allowed keys, but
        /// EepParseTextToData trims spaces away anyway.
        /// </summary>
        private void tb_Eep_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            TextBox EepData = sender as TextBox;

            if (EepData == null)
            {
                return;
            }

            // number 0-9
            if ((e.Key >= Key.D0 && e.Key <= Key.D9) ||
                // numpad number 0-9
                (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) ||
                // X
                (e.Key == Key.X) ||
                // OemComma
                (e.Key == Key.OemComma) ||
                // A-F
                (e.Key >= Key.A && e.Key <= Key.F) ||
                // Left / Right arrow, Delete, Back and Tab
                (e.Key == Key.Left || e.Key == Key.Right || e.Key == Key.Delete || e.Key == Key.Back || e.Key == Key.Tab))
            {
                e.Handled = false;
                return;
            }

            e.Handled = true;
        }

        /// <summary>
        /// Parses at most one value, since datalen starts at 1, so in "0x10,5" only the first
        /// number is read. The flag is cleared first, so every early return leaves the address
        /// invalid. The local TextBox has the same name as the field, which is why "this." is
        /// needed on the last line.
        /// </summary>
        private void tb_EepAddress_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            TextBox EepAddress = sender as TextBox;

            EepAddress_valid = false;
            if (EepAddress == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(EepAddress.Text) == true)
            {
                return;
            }

            uint[] data = new uint[16];
            int datalen = 1;

            EepAddress_valid = EepParseTextToData(EepAddress.Text, data, ref datalen);
            if (EepAddress_valid == false)
            {
                return;
            }
            // Addresses must fit in 16 bits, so the largest is 0xFFFF.
            if (data[0] > 0xFFFF)
            {
                EepAddress_valid = false;
                return;
            }
            this.EepAddress = (ushort)(data[0] & 0xFFFF);
        }

        /// <summary>
        /// Same steps as the address handler, but the size must fit in one byte, so the range is 0
        /// to 255.
        /// </summary>
        private void tb_EepSize_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            TextBox EepSize = sender as TextBox;

            EepSize_valid = false;
            if (EepSize == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(EepSize.Text) == true)
            {
                return;
            }

            uint[] data = new uint[16];
            int datalen = 1;

            EepSize_valid = EepParseTextToData(EepSize.Text, data, ref datalen);
            if (EepSize_valid == false)
            {
                return;
            }
            if (data[0] > 0xFF)
            {
                EepSize_valid = false;
                return;
            }
            this.EepSize = (byte)(data[0] & 0xFF);
        }

        /// <summary>
        /// Accepts up to 16 comma-separated values, and any more are ignored. The count is stored
        /// before the range check, so a value above 0xFF only clears the flag after the earlier
        /// bytes have already been copied.
        /// </summary>
        private void tb_EepData_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            TextBox EepData = sender as TextBox;

            EepData_valid = false;
            if (EepData == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(EepData.Text) == true)
            {
                return;
            }

            uint[] data = new uint[16];
            int datalen = 16;

            EepData_valid = EepParseTextToData(EepData.Text, data, ref datalen);
            if (EepData_valid == false)
            {
                return;
            }
            EepDataSize = (byte)datalen;

            for (int i = 0; i < EepDataSize; i++)
            {
                if (data[i] > 0xFF)
                {
                    EepData_valid = false;
                    return;
                }
                this.EepData[i] = (byte)(data[i] & 0xFF);
            }
        }

        /// <summary>
        /// Splits the text at commas and parses each trimmed part into data. On entry data_len is
        /// the most values to read, and on return it is the number actually stored. Returns false
        /// as soon as one part fails to parse. Empty input returns true with a length of 0, and a
        /// trailing comma is allowed, so "1,2," gives two values.
        /// </summary>
        private bool EepParseTextToData(string data_str, uint[] data, ref int data_len)
        {
            string data_rest = data_str.Trim();
            string data_item = "";
            int data_count = 0;
            int data_len_max = data_len;

            while (data_rest.Length > 0 && data_count < data_len_max)
            {
                int com_pos = data_rest.IndexOf(",");
                if (com_pos < 0)
                {
                    data_item = data_rest.Trim();
                    data_rest = "";
                }
                else
                {
                    data_item = data_rest.Substring(0, com_pos).Trim();
                    data_rest = data_rest.Remove(0, com_pos + 1);
                }
                // Only lowercase "0x" selects hex. "0X1F" goes to the decimal path and fails.
                int hex_pos = data_item.IndexOf("0x");
                if (hex_pos < 0)
                {
                    UInt32 temp;
                    try
                    {
                        // Convert throws on an empty part (as in "1,,2"), on letters, on negative
                        // numbers and on anything above uint's range. The catch turns all of these
                        // into false.
                        temp = Convert.ToUInt32(data_item);
                    }
                    catch
                    {
                        return false;
                    }
                    data[data_count] = temp;
                    data_count++;
                }
                else
                {
                    // Everything up to and including "0x" is removed. The remaining characters are
                    // read from right to left, each weighted by the next power of 16. For example,
                    // "1F" gives 15*1 + 1*16 = 31.
                    data_item = data_item.Remove(0, hex_pos + 2);
                    byte[] charArray = System.Text.Encoding.ASCII.GetBytes(data_item);
                    int basenum = 1;
                    UInt32 temp = 0;
                    for (int i = data_item.Length - 1; i >= 0; --i)
                    {
                        if (charArray[i] >= '0' && charArray[i] <= '9')
                        {
                            temp += (UInt32)(charArray[i] - '0') * (UInt32)basenum;
                        }
                        else if (charArray[i] >= 'A' && charArray[i] <= 'F')
                        {
                            temp += (UInt32)(charArray[i] - 'A' + 10) * (UInt32)basenum;
                        }
                        else if (charArray[i] >= 'a' && charArray[i] <= 'f')
                        {
                            temp += (UInt32)(charArray[i] - 'a' + 10) * (UInt32)basenum;
                        }
                        else
                        {
                            // Any character that is not a hex digit fails the whole parse, and the
                            // values already stored in data are not reported back.
                            return false;
                        }
                        basenum *= 16;
                    }
                    data[data_count] = temp;
                    data_count++;
                }
            }
            data_len = data_count;
            return true;
        }
    }
}
