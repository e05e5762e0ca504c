/*
 * Turns the window's radio buttons, check boxes, combo boxes and buttons into writes to the
 * window's camera properties and into parameter sends through ParamChanged. Several white-balance
 * handlers wait on the UI thread, read the camera parameters back through _AlbaLib and raise
 * change notifications so the gain bindings refresh. Larger changes stop the polling timers and
 * rebuild the connection through Disconnect and ConnectAndRetrieveParams: a video-mode switch, a
 * scene load and a factory reset. init_flag gates many handlers, and onepush_mode couples the
 * one-push button to the Manual radio. The pan/tilt/roll handlers rewrite the shared _PumaParam
 * bytes on press and release and send them while the pan/tilt timer is stopped.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.ComponentModel;
using System.Drawing;
using System.Security.Cryptography;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Shapes;
using System.Runtime.Serialization;
using System.Management;

using SyvoTor.Properties;


namespace SyvoTor
{
    public partial class Window1 : Window, INotifyPropertyChanged
    {
        #region クリックイベントなどの処理関数
        /// <summary>
        /// Auto also clears onepush_mode, so a later Manual check counts as a real Manual selection
        /// and not the tail of a one-push request.
        /// </summary>
        private void rbWBAuto_Checked(object sender, RoutedEventArgs e)
        {
            WhiteBalance = OutputWB.Auto;
            onepush_mode = false;
        }
        /// <summary>
        /// Checking Manual also fires after the one-push button ticks the Manual radio.
        /// onepush_mode stops that second event from overwriting the OnePush mode.
        /// </summary>
        private void rbWBmanual_Checked(object sender, RoutedEventArgs e)
        {
            if (!onepush_mode)
            {
                WhiteBalance = OutputWB.Manual;
                // After the switch to Manual, the handler waits 100 ms on the UI thread and then
                // reads the camera parameters back. The ?? keeps the previous _cameraParam when
                // GetParam returns null, so the gains refresh from either the new or the last
                // known values.
                Thread.Sleep(100);
                _cameraParam = (CameraParam)(_AlbaLib.GetParam(TYPE_PARAM.Camera) ?? _cameraParam);
                // Raising these two notifications makes the bindings re-read the red and blue
                // gains from the refreshed _cameraParam.
                OnPropertyChanged("R_GainLevel");
                OnPropertyChanged("B_GainLevel");
            }
            else
            {
                // In one-push mode this branch only consumes the flag and does no read-back.
                // btnAWC_Click does the read-back itself.
                onepush_mode = false;
            }
        }
        private void btnAWC_Click(object sender, RoutedEventArgs e)
        {
            // The flag must be set before Manual is checked, because checking it synchronously
            // runs rbWBmanual_Checked. It is cleared right after, as no event fires when Manual
            // was already checked.
            onepush_mode = true;
            WhiteBalance = OutputWB.OnePush;
            rbWBManual.IsChecked = true;
            onepush_mode = false;
            // The read-back sits here and not in rbWBmanual_Checked, because that handler skips it
            // in one-push mode and does not run at all when Manual was already checked. This way
            // each one-push press refreshes the gains exactly once.
            Thread.Sleep(100);
            _cameraParam = (CameraParam)(_AlbaLib.GetParam(TYPE_PARAM.Camera) ?? _cameraParam);
            OnPropertyChanged("R_GainLevel");
            OnPropertyChanged("B_GainLevel");
        }
        /// <summary>
        /// Serves both fixed colour-temperature radios: rbWB3200K selects K3200 and any other
        /// sender selects K5600. The wait before the read-back is 200 ms here against 100 ms for
        /// Manual.
        /// </summary>
        private void rbWBFixed_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton rb = sender as RadioButton;
            WhiteBalance = rb.Name == "rbWB3200K" ? OutputWB.K3200 : OutputWB.K5600;
            Thread.Sleep(200);
            _cameraParam = (CameraParam)(_AlbaLib.GetParam(TYPE_PARAM.Camera) ?? _cameraParam);
            OnPropertyChanged("R_GainLevel");
            OnPropertyChanged("B_GainLevel");
        }
        /// <summary>
        /// A radio name not listed in the switch leaves Flip unchanged.
        /// </summary>
        private void rbFlip_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton rb = sender as RadioButton;
            switch (rb.Name)
            {
                case "rbFlipNormal":
                    Flip = OutputFlip.Normal;
                    break;
                case "rbFlipMirror":
                    Flip = OutputFlip.Mirror;
                    break;
                case "rbFlipUD":
                    Flip = OutputFlip.UpsideDown;
                    break;
                case "rbFlipMnUD":
                    Flip = OutputFlip.MirrorAndUpsideDown;
                    break;
            }
        }
        /// <summary>
        /// Switches the video output mode from the Tag of the newly selected item. A real switch
        /// stops the polling timers, shows a progress dialog and rebuilds the connection.
        /// </summary>
        private void comboBox2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                int iIndex;
                // The Tag must parse as an int: a Tag of "2" gives iIndex 2. A non-numeric Tag
                // sets HDSDIMode to 0 with no confirmation, no UpdateOutputHDSDI call and no
                // reconnect.
                if (Int32.TryParse((e.AddedItems[0] as ComboBoxItem).Tag.ToString(), out iIndex))
                {
                    // Reselecting the mode already in use does nothing.
                    if (HDSDIMode != iIndex)
                    {
                        // The confirmation appears only when this window is the active window and
                        // init_flag is set. In every other case the mode is stored and the output
                        // display refreshed without a reconnect.
                        if (IsActive && init_flag)
                        {
                            if (System.Windows.MessageBox.Show("Do you really want to change video mode?",
                                "Confirm", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                            {
                                // The lens, info and pan/tilt timers stop before the mode is
                                // written, so none of them runs during the switch and reconnect.
                                // This method does not restart them.
                                LensTimerStop();
                                InfoTimerStop();
                                PtrTimerStop();
                                HDSDIMode = iIndex;
                                Thread.Sleep(300);
                                // The progress window is modal and owned by this window, so
                                // Disconnect and the full reconnect run only after it closes.
                                ProgressMess mess = new ProgressMess(_AlbaLib);
                                mess.Owner = this;
                                mess.ShowDialog();
                                Disconnect();
                                ConnectAndRetrieveParams(true);
                            }
                            else
                            {
                                // On No, HDSDIMode keeps its old value and UpdateOutputHDSDI runs
                                // with that value.
                                UpdateOutputHDSDI();
                            }
                        }
                        else
                        {
                            HDSDIMode = iIndex;
                            UpdateOutputHDSDI();
                        }
                    }
                }
                else
                {
                    HDSDIMode = 0;
                }
            }
        }
        /// <summary>
        /// FREEZ is 1 only for rb_Freeze_On. Any other radio routed here writes 0.
        /// </summary>
        private void rb_Freeze_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton rb = sender as RadioButton;
            if (rb.Name == "rb_Freeze_On")
                FREEZ = 1;
            else
                FREEZ = 0;
        }
        /// <summary>
        /// MultiWindow is true only for rb_MultiWindow. Every other radio routed here turns it off.
        /// </summary>
        private void rb_Window_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton rb = sender as RadioButton;
            if (rb.Name == "rb_MultiWindow")
                MultiWindow = true;
            else
                MultiWindow = false;
        }
        /// <summary>
        /// Each of the three display check boxes uses one handler per state, with Checked writing 1
        /// and Unchecked writing 0.
        /// </summary>
        private void ck_DispDate_Unchecked(object sender, RoutedEventArgs e)
        {
            DISPDATE = 0;
        }
        private void ck_DispDate_Checked(object sender, RoutedEventArgs e)
        {
            DISPDATE = 1;
        }
        private void ck_DispLogo_Checked(object sender, RoutedEventArgs e)
        {
            DISPLOGO = 1;
        }
        private void ck_DispLogo_Unchecked(object sender, RoutedEventArgs e)
        {
            DISPLOGO = 0;
        }
        private void ck_DispInfo_Unchecked(object sender, RoutedEventArgs e)
        {
            DISPINFO = 0;
        }
        private void ck_DispInfo_Checked(object sender, RoutedEventArgs e)
        {
            DISPINFO = 1;
        }
        /// <summary>
        /// The selected index is stored as the value itself, so the order of items in each list
        /// defines the encoding. SelectedIndex is -1 when the selection is cleared, and these combo
        /// handlers pass that value on as is.
        /// </summary>
        private void cb_DMY_MDY_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DMY_MDY = cb_DMY_MDY.SelectedIndex;
        }
        private void cb_LogoPos_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            LogoPos = cb_LogoPos.SelectedIndex;
        }
        private void cb_LogoTrans_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            LogoTrans = cb_LogoTrans.SelectedIndex;
        }

        private void cb_MenuLang_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            MENULANG = cb_MenuLang.SelectedIndex;
        }
        private void btn_SceneSave_Click(object sender, RoutedEventArgs e)
        {
            // Saving sends a write request for the chosen slot. After 500 ms a read of the same
            // slot follows, so the camera works from the slot it just stored. Each slot also moves
            // the current and load radios to that slot.
            SceneMode = Convert.ToInt32(FLAG_SCENE.SCENE_WR);
            // If no save radio is checked, SceneNum keeps its previous value and the write still
            // goes to that slot. For example, with rb_SceneSave3 checked, SceneNum becomes 3 and
            // both the current and load radios move to slot 3.
            if (rb_SceneSave1.IsChecked == true)
            {
                SceneNum = 1;
                rb_SceneCur1.IsChecked = true;
                rb_SceneLoad1.IsChecked = true;
            }
            else if (rb_SceneSave2.IsChecked == true)
            {
                SceneNum = 2;
                rb_SceneCur2.IsChecked = true;
                rb_SceneLoad2.IsChecked = true;
            }
            else if (rb_SceneSave3.IsChecked == true)
            {
                SceneNum = 3;
                rb_SceneCur3.IsChecked = true;
                rb_SceneLoad3.IsChecked = true;
            }
            else if (rb_SceneSave4.IsChecked == true)
            {
                SceneNum = 4;
                rb_SceneCur4.IsChecked = true;
                rb_SceneLoad4.IsChecked = true;
            }
            else if (rb_SceneSave5.IsChecked == true)
            {
                SceneNum = 5;
                rb_SceneCur5.IsChecked = true;
                rb_SceneLoad5.IsChecked = true;
            }

            // Both sends pass the same _SceneParam, and only SceneMode differs between them.
            // SceneMode must therefore be changed between the two ParamChanged calls.
            ParamChanged(TYPE_PARAM.Scene, 1, _SceneParam);
            Thread.Sleep(500);
            SceneMode = Convert.ToInt32(FLAG_SCENE.SCENE_RD);
            ParamChanged(TYPE_PARAM.Scene, 1, _SceneParam);
        }
        /// <summary>
        /// Sends a read request for the slot chosen among the load radios, then reloads every
        /// control from the camera. If no load radio is checked, SceneNum keeps its previous value.
        /// </summary>
        private void btn_SceneLoad_Click(object sender, RoutedEventArgs e)
        {
            SceneMode = Convert.ToInt32(FLAG_SCENE.SCENE_RD);
            if (rb_SceneLoad1.IsChecked == true)
            {
                SceneNum = 1;
                rb_SceneCur1.IsChecked = true;
            }
            else if (rb_SceneLoad2.IsChecked == true)
            {
                SceneNum = 2;
                rb_SceneCur2.IsChecked = true;
            }
            else if (rb_SceneLoad3.IsChecked == true)
            {
                SceneNum = 3;
                rb_SceneCur3.IsChecked = true;
            }
            else if (rb_SceneLoad4.IsChecked == true)
            {
                SceneNum = 4;
                rb_SceneCur4.IsChecked = true;
            }
            else if (rb_SceneLoad5.IsChecked == true)
            {
                SceneNum = 5;
                rb_SceneCur5.IsChecked = true;
            }
            ParamChanged(TYPE_PARAM.Scene, 1, _SceneParam);
            // init_flag is cleared after the read request. Handlers that check it, such as the
            // mask grid, the pan/tilt buttons, the tally and the speed controls, do nothing until
            // it is set again. The reconnect follows after a 300 ms wait.
            init_flag = false;
            Thread.Sleep(300);
            ConnectAndRetrieveParams(true);
        }
        /// <summary>
        /// Serves both reset buttons. btn_FactoryReset2 passes bAll false and sets
        /// FactoryResetExceptLan true; any other sender passes true and sets false, so the two
        /// values are always opposite.
        /// </summary>
        private void btn_FactoryReset_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            bool bAll = true;
            if (btn.Name == "btn_FactoryReset2")
                bAll = false;
            LensTimerStop();
            InfoTimerStop();
            PtrTimerStop();
            FactoryResetExceptLan = (btn.Name == "btn_FactoryReset2");
            FactoryReset fr = new FactoryReset(_AlbaLib, bAll);
            fr.Owner = this;
            // ShowDialog returns a nullable bool. Only an explicit true counts as confirmed; null
            // or false take the cancel branch.
            var res = fr.ShowDialog();
            if (res.HasValue && res.Value)
            {
                // After a confirmed reset, init_flag is cleared and the connection dropped. The
                // handler then blocks for 3 s before reconnecting with a full parameter fetch. The
                // timers stopped above are not restarted here.
                init_flag = false;
                Disconnect();
                Thread.Sleep(3000);
                ConnectAndRetrieveParams(true);
            }
            else
            {
                // Cancelled: the info poll starts again. The buttons sit on the System tab, where
                // the lens and pan/tilt polls do not run.
                InfoTimerStart();
            }
        }
        /// <summary>
        /// The default label shares the Live branch, so any unlisted radio selects pattern 0. The
        /// values 0 to 4 follow the order of the cases.
        /// </summary>
        private void rbVOP_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton rb = sender as RadioButton;
            switch (rb.Name)
            {
                case "rbVOP_Live":
                default:
                    VidPattern = 0;
                    break;
                case "rbVOP_CBar":
                    VidPattern = 1;
                    break;
                case "rbVOP_GScale":
                    VidPattern = 2;
                    break;
                case "rbVOP_CLine":
                    VidPattern = 3;
                    break;
                case "rbVOP_CBar7":
                    VidPattern = 4;
                    break;
            }
        }
        /// <summary>
        /// Every unmatched name, including rb_ALCModeOff, selects ALC_OFF. UpdateALCMode runs after
        /// ALCMode is written, and IrisSliderInterlock is set on every change.
        /// </summary>
        private void rb_ALCMode_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton rb = sender as RadioButton;
            switch (rb.Name)
            {
                case "rb_ALCModeAuto":
                    ALCMode = (int)BLCALC_FLAG.ALC_AUTO_ALL;
                    break;
                case "rb_ALCModeShutter":
                    ALCMode = (int)BLCALC_FLAG.ALC_SHUTTER_ONLY;
                    break;
                case "rb_ALCModeIris":
                    ALCMode = (int)BLCALC_FLAG.ALC_IRIS_ONLY;
                    break;
                default:
                    ALCMode = (int)BLCALC_FLAG.ALC_OFF;
                    break;
            }

            UpdateALCMode();
            IrisSliderInterlock = true;
        }
        /// <summary>
        /// Only rb_MaskN and rb_MaskSS change Photometory. The SpotAreaVisibility notification
        /// fires for any sender, so the spot grid follows the current radio state either way.
        /// </summary>
        private void rb_MaskArea_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton rb = sender as RadioButton;
            switch (rb.Name)
            {
                case "rb_MaskN":
                    Photometory = (byte)FLAG_MAPTOMETORY.MAP_TYPE_NML_CENTERING;
                    break;
                case "rb_MaskSS":
                    // Spot mode stores PHOTO_MODE.SPOT_SS, the mode UpdatePhotometory reads back.
                    // The grid selection is redrawn.
                    Photometory = (int)PHOTO_MODE.SPOT_SS;
                    UpdateManualMask();
                    break;
            }
            OnPropertyChanged("SpotAreaVisibility");
        }
        /// <summary>
        /// Returns a string for binding, which WPF converts to a Visibility value. It is "Visible"
        /// only when the tab control is enabled, the ALC off radio is not checked and the spot
        /// radio is checked. A null IsChecked counts as unchecked. "Hidden" keeps the grid's layout
        /// space.
        /// </summary>
        public string SpotAreaVisibility
        {
            get
            {
                if (tabCtrl.IsEnabled == true &&
                    rb_ALCModeOff.IsChecked != true && rb_MaskSS.IsChecked == true)
                    return "Visible";
                return "Hidden";
            }
        }
        private void rectMask_MouseDown(object sender, MouseButtonEventArgs e)
        {
            System.Windows.Shapes.Rectangle rect = sender as System.Windows.Shapes.Rectangle;
            if (init_flag)
            {
                // Reads the grid cell from the clicked rectangle's name: characters 9–10 give the
                // vertical index and 12–13 the horizontal one. A name such as rectMask_03_05 gives
                // alcMaskPosV 3 and alcMaskPosH 5. byte.Parse throws on non-digits, so every grid
                // rectangle name must keep this layout.
                string vpos = rect.Name.Substring(9, 2);
                string hpos = rect.Name.Substring(12, 2);
                alcMaskPosV = byte.Parse(vpos);
                alcMaskPosH = byte.Parse(hpos);
                // The new position is sent before the grid is redrawn. Clicks are ignored until
                // init_flag is set.
                ParamChanged(TYPE_PARAM.Photometory, 1, _PhotometoryParam);
                UpdateManualMask();
            }
        }
        private void rb_BlkStretch_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton rb = sender as RadioButton;
            if (rb.Name == "rb_BlkStretchOn")
                BlkStretch = true;
            else
                BlkStretch = false;
        }
        /// <summary>
        /// Turning WDR on always disables the gamma group. Turning it off re-enables the group only
        /// when rb_AutoKneeOff is checked; otherwise the group stays as it was.
        /// </summary>
        private void rb_WDR_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton rb = sender as RadioButton;
            if (rb.Name == "rb_WDROn")
            {
                WDR = true;
                gb_GammaBox.IsEnabled = false;
            }
            else
            {
                WDR = false;
                if (rb_AutoKneeOff.IsChecked == true)
                    gb_GammaBox.IsEnabled = true;
            }
        }
        /// <summary>
        /// Matched radios write their VIDEODNR level, and any unlisted name writes 0.
        /// </summary>
        private void rb_DNR_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton rb = sender as RadioButton;
            switch (rb.Name)
            {
                case "rb_DNROff":
                    DNR = (int)VIDEODNR.ITEM_VIDEODNR_OFF;
                    break;
                case "rb_DNR_1":
                    DNR = (int)VIDEODNR.ITEM_VIDEODNR_LEVEL1;
                    break;
                case "rb_DNR_2":
                    DNR = (int)VIDEODNR.ITEM_VIDEODNR_LEVEL2;
                    break;
                case "rb_DNR_3":
                    DNR = (int)VIDEODNR.ITEM_VIDEODNR_LEVEL3;
                    break;
                case "rb_DNR_4":
                    DNR = (int)VIDEODNR.ITEM_VIDEODNR_LEVEL4;
                    break;
                case "rb_DNR_5":
                    DNR = (int)VIDEODNR.ITEM_VIDEODNR_LEVEL5;
                    break;
                default:
                    DNR = 0;
                    break;
            }
        }
        /// <summary>
        /// Gamma_On is true only for rb_GammaOn.
        /// </summary>
        private void rb_Gamma_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton rb = sender as RadioButton;
            if (rb.Name == "rb_GammaOn")
                Gamma_On = true;
            else
                Gamma_On = false;
        }
        #endregion

        /// <summary>
        /// Replaces bytes outside printable ASCII, 32..126, with spaces in place, for the first
        /// length bytes.
        /// </summary>
        private void conv_printable(byte[] data, int length)
        {
        	// length must not exceed data.Length, or the indexing throws. Example: {0x41, 0x0A,
        	// 0x7F} with length 3 becomes {0x41, 0x20, 0x20}, since 0x0A is below 32 and 0x7F is
        	// above 126.
        	for (int i = 0; i < length; i++)
        	{
        		if (data[i] < 32 || data[i] > 126)
        			data[i] = (byte) ' ';
        	}
        }

        /// <summary>
        /// Copies an object by serializing it with DataContractSerializer into memory and reading
        /// it back. The serializer is built for the runtime type, so the result has that type, and
        /// the type must be serializable by DataContractSerializer. Null input returns null.
        /// </summary>
        private static object DeepClone(object source)
        {
            object deepClone = null;
            if (source == null)
                return deepClone;
            using (MemoryStream ms = new MemoryStream()) {
                DataContractSerializer dcs = new DataContractSerializer(source.GetType());
                dcs.WriteObject(ms, source);

                // WriteObject leaves the stream positioned at its end, so the stream must be
                // rewound; reading from the end would find no data.
                ms.Position = 0;
                deepClone = dcs.ReadObject(ms);
            }
            return deepClone;
        }
        private void Window_Closed(object sender, System.EventArgs e)
        {
        	// Disconnect runs only while connected, and the settings are saved on every close.
        	if (_IsConnect)
        		Disconnect();
        	Settings.Default.Save();
        }

        /// <summary>
        /// Handles a press on any pan/tilt/roll button. It rebuilds nPan, nTilt and nRoll for that
        /// button, sends them as a PumaNew or Puma parameter, and restarts the pan/tilt timer that
        /// was stopped for the edit. Presses are ignored until init_flag is set.
        /// </summary>
        private void btn_Puma_MoveButtonDown(object sender, MouseButtonEventArgs e)
        {
            Button btn = sender as Button;

            if (init_flag)
            {
                // The command flag and the speed mask both depend on PumaCmdNew, and every axis
                // byte below is built from them.
                byte PumaCmd = (PumaCmdNew) ? (byte)FLAG_HEADER.FlagPumaNewMove : (byte)FLAG_HEADER.FlagPumaMove;
                byte PumaSpMask = (PumaCmdNew) ? PumaSpeedMaskNew : PumaSpeedMaskOld;
                PtrTimerStop();
                // Speed goes in the upper bits: a masked value of 3 becomes 3 << 4 = 0x30. Each
                // axis byte is the sum PumaCmd + direction bits + shifted speed, and the (byte)
                // cast keeps only the low 8 bits of that sum.
                int iPanSp = ((int)ucPumaPanSpeed.Value & PumaSpMask) << 4;
                int iRollSp = ((int)ucPumaRollSpeed.Value & PumaSpMask) << 4;
                int iTltSp = ((int)ucPumaTiltSpeed.Value & PumaSpMask) << 4;
                // The current direction bits are captured before any change. Hold mode compares
                // against them to decide whether a press adds a direction or drops it.
                int iPanCurDir = _PumaParam.nPan & (int)FLAG_PANTILT_DIR.DIR_MASK;
                int iTltCurDir = _PumaParam.nTilt & (int)FLAG_PANTILT_DIR.DIR_MASK;
                int iRollCurDir = _PumaParam.nRoll & (int)FLAG_PANTILT_DIR.DIR_MASK;

                switch (btn.Name)
                {
                    // In hold mode, a diagonal press whose two directions are already set writes
                    // command and speed with no direction bits, so a second press drops the move.
                    // Roll keeps its bits except those in PumaCmd. Without hold, all three axes
                    // get the command and speed, and only the two moved axes get direction bits.
                    case "btn_puma_move_tl":
                        if (PumaHoldFlag)
                        {
                            if (iPanCurDir == (int)FLAG_PANTILT_DIR.DIR_LEFT && iTltCurDir == (int)FLAG_PANTILT_DIR.DIR_UP)
                            {
                                _PumaParam.nPan = (byte)(PumaCmd + iPanSp);
                                _PumaParam.nTilt = (byte)(PumaCmd + iTltSp);
                            }
                            else
                            {
                                _PumaParam.nPan = (byte)(PumaCmd + (byte)FLAG_PANTILT_DIR.DIR_LEFT + iPanSp);
                                _PumaParam.nTilt = (byte)(PumaCmd + (byte)FLAG_PANTILT_DIR.DIR_UP + iTltSp);
                            }
                            _PumaParam.nRoll = (byte)(_PumaParam.nRoll & (byte)~PumaCmd);
                        }
                        else
                        {
                            _PumaParam.nPan = (byte)(PumaCmd + (byte)FLAG_PANTILT_DIR.DIR_LEFT + iPanSp);
                            _PumaParam.nTilt = (byte)(PumaCmd + (byte)FLAG_PANTILT_DIR.DIR_UP + iTltSp);
                            _PumaParam.nRoll = (byte)(PumaCmd + iRollSp);
                        }
                        // Clears bit 7 of nIO and keeps its lower seven bits; every move case does
                        // this before the send.
                        _PumaParam.nIO &= 0x7F;
                        break;
                    case "btn_puma_move_l":
                        if (PumaHoldFlag)
                        {
                            if (iPanCurDir == (int)FLAG_PANTILT_DIR.DIR_LEFT)
                            {
                                _PumaParam.nPan = (byte)(PumaCmd + iPanSp);
                            }
                            else
                            {
                                _PumaParam.nPan = (byte)(PumaCmd + (byte)FLAG_PANTILT_DIR.DIR_LEFT + iPanSp);
                            }
                            _PumaParam.nTilt = (byte)(_PumaParam.nTilt & (byte)~PumaCmd);
                            _PumaParam.nRoll = (byte)(_PumaParam.nRoll & (byte)~PumaCmd);
                        }
                        else
                        {
                            _PumaParam.nPan = (byte)(PumaCmd + (byte)FLAG_PANTILT_DIR.DIR_LEFT + iPanSp);
                            _PumaParam.nTilt = (byte)(PumaCmd + iTltSp);
                            _PumaParam.nRoll = (byte)(PumaCmd + iRollSp);
                        }
                        _PumaParam.nIO &= 0x7F;
                        break;
                    case "btn_puma_move_bl":
                        if (PumaHoldFlag)
                        {
                            if (iPanCurDir == (int)FLAG_PANTILT_DIR.DIR_LEFT && iTltCurDir == (int)FLAG_PANTILT_DIR.DIR_DOWN)
                            {
                                _PumaParam.nPan = (byte)(PumaCmd + iPanSp);
                                _PumaParam.nTilt = (byte)(PumaCmd + iTltSp);
                            }
                            else
                            {
                                _PumaParam.nPan = (byte)(PumaCmd + (byte)FLAG_PANTILT_DIR.DIR_LEFT + iPanSp);
                                _PumaParam.nTilt = (byte)(PumaCmd + (byte)FLAG_PANTILT_DIR.DIR_DOWN + iTltSp);
                            }
                            _PumaParam.nRoll = (byte)(_PumaParam.nRoll & (byte)~PumaCmd);
                        }
                        else
                        {
                            _PumaParam.nPan = (byte)(PumaCmd + (byte)FLAG_PANTILT_DIR.DIR_LEFT + iPanSp);
                            _PumaParam.nTilt = (byte)(PumaCmd + (byte)FLAG_PANTILT_DIR.DIR_DOWN + iTltSp);
                            _PumaParam.nRoll = (byte)(PumaCmd + iRollSp);
                        }
                        _PumaParam.nIO &= 0x7F;
                        break;
                    // Single-axis moves follow the same pattern on one axis. In hold mode the
                    // other two axes lose only their PumaCmd bits; without hold they get command
                    // plus speed with no direction.
                    case "btn_puma_move_b":
                        if (PumaHoldFlag)
                        {
                            if (iTltCurDir == (int)FLAG_PANTILT_DIR.DIR_DOWN)
                                _PumaParam.nTilt = (byte)(PumaCmd + iTltSp);
                            else
                                _PumaParam.nTilt = (byte)(PumaCmd + (byte)FLAG_PANTILT_DIR.DIR_DOWN + iTltSp);
                            _PumaParam.nPan = (byte)(_PumaParam.nPan & (byte)~PumaCmd);
                            _PumaParam.nRoll = (byte)(_PumaParam.nRoll & (byte)~PumaCmd);
                        }
                        else
                        {
                            _PumaParam.nPan = (byte)(PumaCmd + iPanSp);
                            _PumaParam.nTilt = (byte)(PumaCmd + (byte)FLAG_PANTILT_DIR.DIR_DOWN + iTltSp);
                            _PumaParam.nRoll = (byte)(PumaCmd + iRollSp);
                        }
                        _PumaParam.nIO &= 0x7F;
                        break;
                    case "btn_puma_move_br":
                        if (PumaHoldFlag)
                        {
                            if (iPanCurDir == (int)FLAG_PANTILT_DIR.DIR_RIGHT && iTltCurDir == (int)FLAG_PANTILT_DIR.DIR_DOWN)
                            {
                                _PumaParam.nPan = (byte)(PumaCmd + iPanSp);
                                _PumaParam.nTilt = (byte)(PumaCmd + iTltSp);
                            }
                            else
                            {
                                _PumaParam.nPan = (byte)(PumaCmd + (byte)FLAG_PANTILT_DIR.DIR_RIGHT + iPanSp);
                                _PumaParam.nTilt = (byte)(PumaCmd + (byte)FLAG_PANTILT_DIR.DIR_DOWN + iTltSp);
                            }
                            _PumaParam.nRoll = (byte)(_PumaParam.nRoll & (byte)~PumaCmd);
                        }
                        else
                        {
                            _PumaParam.nPan = (byte)(PumaCmd + (byte)FLAG_PANTILT_DIR.DIR_RIGHT + iPanSp);
                            _PumaParam.nTilt = (byte)(PumaCmd + (byte)FLAG_PANTILT_DIR.DIR_DOWN + iTltSp);
                            _PumaParam.nRoll = (byte)(PumaCmd + iRollSp);
                        }
                        _PumaParam.nIO &= 0x7F;
                        break;
                    case "btn_puma_move_r":
                        if (PumaHoldFlag)
                        {
                            if (iPanCurDir == (int)FLAG_PANTILT_DIR.DIR_RIGHT)
                            {
                                _PumaParam.nPan = (byte)(PumaCmd + iPanSp);
                            }
                            else
                            {
                                _PumaParam.nPan = (byte)(PumaCmd + (byte)FLAG_PANTILT_DIR.DIR_RIGHT + iPanSp);
                            }
                            _PumaParam.nTilt = (byte)(_PumaParam.nTilt & (byte)~PumaCmd);
                            _PumaParam.nRoll = (byte)(_PumaParam.nRoll & (byte)~PumaCmd);
                        }
                        else
                        {
                            _PumaParam.nPan = (byte)(PumaCmd + (byte)FLAG_PANTILT_DIR.DIR_RIGHT + iPanSp);
                            _PumaParam.nTilt = (byte)(PumaCmd + iTltSp);
                            _PumaParam.nRoll = (byte)(PumaCmd + iRollSp);
                        }
                        _PumaParam.nIO &= 0x7F;
                        break;
                    case "btn_puma_move_tr":
                        if (PumaHoldFlag)
                        {
                            if (iPanCurDir == (int)FLAG_PANTILT_DIR.DIR_RIGHT && iTltCurDir == (int)FLAG_PANTILT_DIR.DIR_UP)
                            {
                                _PumaParam.nPan = (byte)(PumaCmd + iPanSp);
                                _PumaParam.nTilt = (byte)(PumaCmd + iTltSp);
                            }
                            else
                            {
                                _PumaParam.nPan = (byte)(PumaCmd + (byte)FLAG_PANTILT_DIR.DIR_RIGHT + iPanSp);
                                _PumaParam.nTilt = (byte)(PumaCmd + (byte)FLAG_PANTILT_DIR.DIR_UP + iTltSp);
                            }
                            _PumaParam.nRoll = (byte)(_PumaParam.nRoll & (byte)~PumaCmd);
                        }
                        else
                        {
                            _PumaParam.nPan = (byte)(PumaCmd + (byte)FLAG_PANTILT_DIR.DIR_RIGHT + iPanSp);
                            _PumaParam.nTilt = (byte)(PumaCmd + (byte)FLAG_PANTILT_DIR.DIR_UP + iTltSp);
                            _PumaParam.nRoll = (byte)(PumaCmd + iRollSp);
                        }
                        _PumaParam.nIO &= 0x7F;
                        break;
                    case "btn_puma_move_t":
                        if (PumaHoldFlag)
                        {
                            if (iTltCurDir == (int)FLAG_PANTILT_DIR.DIR_UP)
                                _PumaParam.nTilt = (byte)(PumaCmd + iTltSp);
                            else
                                _PumaParam.nTilt = (byte)(PumaCmd + (byte)FLAG_PANTILT_DIR.DIR_UP + iTltSp);
                            _PumaParam.nPan = (byte)(_PumaParam.nPan & (byte)~PumaCmd);
                            _PumaParam.nRoll = (byte)(_PumaParam.nRoll & (byte)~PumaCmd);
                        }
                        else
                        {
                            _PumaParam.nPan = (byte)(PumaCmd + iPanSp);
                            _PumaParam.nTilt = (byte)(PumaCmd + (byte)FLAG_PANTILT_DIR.DIR_UP + iTltSp);
                            _PumaParam.nRoll = (byte)(PumaCmd + iRollSp);
                        }
                        _PumaParam.nIO &= 0x7F;
                        break;
                    // The roll buttons reuse the LEFT and RIGHT direction values on nRoll, and pan
                    // and tilt are treated as the non-moving axes.
                    case "btn_puma_move_rl":
                        if (PumaHoldFlag)
                        {
                            if (iRollCurDir == (int)FLAG_PANTILT_DIR.DIR_LEFT)
                                _PumaParam.nRoll = (byte)(PumaCmd + iRollSp);
                            else
                                _PumaParam.nRoll = (byte)(PumaCmd + (byte)FLAG_PANTILT_DIR.DIR_LEFT + iRollSp);
                            _PumaParam.nPan = (byte)(_PumaParam.nPan & (byte)~PumaCmd);
                            _PumaParam.nTilt = (byte)(_PumaParam.nTilt & (byte)~PumaCmd);
                        }
                        else
                        {
                            _PumaParam.nRoll = (byte)(PumaCmd + (byte)FLAG_PANTILT_DIR.DIR_LEFT + iRollSp);
                            _PumaParam.nPan = (byte)(PumaCmd + iPanSp);
                            _PumaParam.nTilt = (byte)(PumaCmd + iTltSp);
                        }
                        _PumaParam.nIO &= 0x7F;
                        break;
                    case "btn_puma_move_rr":
                        if (PumaHoldFlag)
                        {
                            if (iRollCurDir == (int)FLAG_PANTILT_DIR.DIR_RIGHT)
                                _PumaParam.nRoll = (byte)(PumaCmd + iRollSp);
                            else
                                _PumaParam.nRoll = (byte)(PumaCmd + (byte)FLAG_PANTILT_DIR.DIR_RIGHT + iRollSp);
                            _PumaParam.nPan = (byte)(_PumaParam.nPan & (byte)~PumaCmd);
                            _PumaParam.nTilt = (byte)(_PumaParam.nTilt & (byte)~PumaCmd);
                        }
                        else
                        {
                            _PumaParam.nRoll = (byte)(PumaCmd + (byte)FLAG_PANTILT_DIR.DIR_RIGHT + iRollSp);
                            _PumaParam.nPan = (byte)(PumaCmd + iPanSp);
                            _PumaParam.nTilt = (byte)(PumaCmd + iTltSp);
                        }
                        _PumaParam.nIO &= 0x7F;
                        break;
                    case "btn_puma_move_c":
                        // Centre writes DIR_MASK as the direction on all three axes, whether hold
                        // is on or not. The release handler and the hold toggle leave any axis
                        // whose direction bits equal DIR_MASK untouched, so this state survives
                        // the release.
                        _PumaParam.nPan = (byte)(PumaCmd + (byte)FLAG_PANTILT_DIR.DIR_MASK + iPanSp);
                        _PumaParam.nTilt = (byte)(PumaCmd + (byte)FLAG_PANTILT_DIR.DIR_MASK + iTltSp);
                        _PumaParam.nRoll = (byte)(PumaCmd + (byte)FLAG_PANTILT_DIR.DIR_MASK + iRollSp);
                        _PumaParam.nIO &= 0x7F;
                        break;
                    case "btn_puma_move_hold":
                        if (PumaHoldFlag) {
                            // Only when hold is switched off, every axis not at DIR_MASK is reset
                            // to command plus speed with no direction, the same as a release.
                            // Switching hold on changes no axis, but the current _PumaParam is
                            // still sent below.
                            if ((_PumaParam.nPan & (int)FLAG_PANTILT_DIR.DIR_MASK) != (int)FLAG_PANTILT_DIR.DIR_MASK)
                                _PumaParam.nPan = (byte)(PumaCmd + iPanSp);
                            if ((_PumaParam.nTilt & (int)FLAG_PANTILT_DIR.DIR_MASK) != (int)FLAG_PANTILT_DIR.DIR_MASK)
                                _PumaParam.nTilt = (byte)(PumaCmd + iTltSp);
                            if ((_PumaParam.nRoll & (int)FLAG_PANTILT_DIR.DIR_MASK) != (int)FLAG_PANTILT_DIR.DIR_MASK)
                                _PumaParam.nRoll = (byte)(PumaCmd + iRollSp);
                            _PumaParam.nIO &= 0x7F;
                        }
                        PumaHoldFlag = !PumaHoldFlag;
                        btn_puma_move_hold.Background = (PumaHoldFlag == true) ? 
                            new SolidColorBrush(System.Windows.Media.Colors.LightBlue) : new SolidColorBrush(System.Windows.Media.Colors.White);
                        break;
                }
                
                // Every button name reaches this send, including unlisted ones, which send
                // _PumaParam unchanged. In the new protocol the masked speeds are copied into
                // _PumaSpeedParam after the send but not sent; btn_SetSpeedClick sends them.
                if (PumaCmdNew) {
                    ParamChanged(TYPE_PARAM.PumaNew, 1, _PumaParam);
                    _PumaSpeedParam.nPanSpeed = (byte)((int)ucPumaPanSpeed.Value & PumaSpMask);
                    _PumaSpeedParam.nTiltSpeed = (byte)((int)ucPumaTiltSpeed.Value & PumaSpMask);
                    _PumaSpeedParam.nRollSpeed = (byte)((int)ucPumaRollSpeed.Value & PumaSpMask);
                }
                else {
                    ParamChanged(TYPE_PARAM.Puma, 1, _PumaParam);
                }
                PtrTimerStart();
            }
        }

        private void btn_Puma_MoveButtonUp(object sender, MouseButtonEventArgs e)
        {
        	byte PumaCmd = (PumaCmdNew) ? (byte)FLAG_HEADER.FlagPumaNewMove : (byte)FLAG_HEADER.FlagPumaMove;       
        	byte PumaSpMask = (PumaCmdNew) ? PumaSpeedMaskNew : PumaSpeedMaskOld;
            // In hold mode a release changes nothing, so the axes keep their pressed state. The
            // flag is tested after PumaCmd and the mask have been computed.
            if (PumaHoldFlag)
                return;

            if (init_flag)
            {
                PtrTimerStop();
                int iPanSp = ((int)ucPumaPanSpeed.Value & PumaSpMask) << 4;
                int iRollSp = ((int)ucPumaRollSpeed.Value & PumaSpMask) << 4;
                int iTltSp = ((int)ucPumaTiltSpeed.Value & PumaSpMask) << 4;

                // Each axis not set to DIR_MASK returns to command plus speed with no direction
                // bits. An axis left at DIR_MASK by the centre button keeps that value.
                if ((_PumaParam.nPan & (int)FLAG_PANTILT_DIR.DIR_MASK) != (int)FLAG_PANTILT_DIR.DIR_MASK)
                    _PumaParam.nPan = (byte)(PumaCmd + iPanSp);
                if ((_PumaParam.nTilt & (int)FLAG_PANTILT_DIR.DIR_MASK) != (int)FLAG_PANTILT_DIR.DIR_MASK)
                    _PumaParam.nTilt = (byte)(PumaCmd + iTltSp);
                if ((_PumaParam.nRoll & (int)FLAG_PANTILT_DIR.DIR_MASK) != (int)FLAG_PANTILT_DIR.DIR_MASK)
                    _PumaParam.nRoll = (byte)(PumaCmd + iRollSp);
                _PumaParam.nIO &= 0x7F;
                if (PumaCmdNew)
                    ParamChanged(TYPE_PARAM.PumaNew, 1, _PumaParam);
                else
                    ParamChanged(TYPE_PARAM.Puma, 1, _PumaParam);
                PtrTimerStart();
            }
        }

        private void PumaPanSpeed_Changed(object sender, RoutedPropertyChangedEventArgs<decimal> e)
        {
            // In the old protocol the speed is capped at PumaSpeedMaskOld. Setting Value raises
            // this event again, but the value then equals the cap and the change stops there. The
            // new protocol has no cap here, and the mask is applied when speeds are sent.
            if (init_flag && !PumaCmdNew && ucPumaPanSpeed.Value > PumaSpeedMaskOld) ucPumaPanSpeed.Value = PumaSpeedMaskOld;
        }

        private void PumaRollSpeed_Changed(object sender, RoutedPropertyChangedEventArgs<decimal> e)
        {
            if (init_flag && !PumaCmdNew && ucPumaRollSpeed.Value > PumaSpeedMaskOld) ucPumaRollSpeed.Value = PumaSpeedMaskOld;
        }

        private void PumaTiltSpeed_Changed(object sender, RoutedPropertyChangedEventArgs<decimal> e)
        {
            if (init_flag && !PumaCmdNew && ucPumaTiltSpeed.Value > PumaSpeedMaskOld) ucPumaTiltSpeed.Value = PumaSpeedMaskOld;
        }

        private void btn_SetSpeedClick(object sender, RoutedEventArgs e)
        {
        	if (init_flag) {
        		// Sends nothing if any of the three speeds is 0. The new-protocol mask is applied
        		// even when PumaCmdNew is false.
        		if (ucPumaPanSpeed.Value == 0 || ucPumaTiltSpeed.Value == 0 || ucPumaRollSpeed.Value == 0)
        			return;
        		_PumaSpeedParam.nPanSpeed = (byte)((int)ucPumaPanSpeed.Value & PumaSpeedMaskNew);
        		_PumaSpeedParam.nTiltSpeed = (byte)((int)ucPumaTiltSpeed.Value & PumaSpeedMaskNew);
        		_PumaSpeedParam.nRollSpeed = (byte)((int)ucPumaRollSpeed.Value & PumaSpeedMaskNew);
        		ParamChanged(TYPE_PARAM.PumaSpeed, 1, _PumaSpeedParam);
        	}
        }

        private void rb_Tally_Clicked(object sender, RoutedEventArgs e)
        {
            RadioButton rb = sender as RadioButton;
            // The tally radios overwrite the whole nIO byte, not only one bit. Any other sender
            // name sends the current nIO unchanged as a PumaTally parameter.
            if (init_flag) {
                switch (rb.Name)
                {
                case "rb_PumaTallyOn":
                    _PumaParam.nIO = 0x11;
                    break;
                case "rb_PumaTallyOff":
                    _PumaParam.nIO = 0x10;
                    break;
                }
                ParamChanged(TYPE_PARAM.PumaTally, 1, _PumaParam);
            }
        }

    }
}
