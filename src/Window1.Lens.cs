/*
 * Connects the main window's lens, IR-cut filter, enhancer and information controls to the device
 * library. Bound property setters and button handlers write into shared parameter objects and call
 * ParamChanged. ParamChanged records a flag per parameter type and restarts a one-shot debounce
 * timer. When that timer fires, ApplyParam snapshots every flagged object and sends it through
 * SetParam. Two one-shot polling timers, one for the lens and one for pan-tilt, read device state
 * on thread-pool threads, update the UI through Dispatcher.Invoke, and re-arm themselves. Handlers
 * wrap each command in LensTimerStop and LensTimerStart, and the two polling timers share
 * PollTimerLock.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Threading;
using System.ComponentModel;

namespace SyvoTor
{
    /// <summary>
    /// Window1.xaml の相互作用ロジック
    /// </summary>
    public partial class Window1 : Window, INotifyPropertyChanged
    {
        /*----- LensControl Signalto next level -----*/
        // Zoom
        public int ZoomPos
        {
            get { return _LensCtrlParam.ZoomPos; }
            set
            {
                // Clamps the value to the zoom slider's own Minimum and Maximum; e.g. with a
                // slider spanning 0 to 1000, a value of 1200 is stored as 1000. The setter only
                // updates the shared parameter and notifies bindings; nothing is sent until
                // ZoomAutoStart queues a request.
                if (value < (int)myZoomPos.Minimum)
                    _LensCtrlParam.ZoomPos = (int)myZoomPos.Minimum;
                else if (value > (int)myZoomPos.Maximum)
                    _LensCtrlParam.ZoomPos = (int)myZoomPos.Maximum;
                else
                    _LensCtrlParam.ZoomPos = value;

                OnPropertyChanged("ZoomPos");
            }
        }
        /// <summary>
        /// Holds the zoom position last read back by UpdateLensStatus on the poll thread;
        /// Lens_InfoExecute copies it into ZoomPos while the zoom interlock is on.
        /// </summary>
        public int ZoomCurPos
        {
            get { return _ZoomCurPos; }
            set { _ZoomCurPos = value; OnPropertyChanged("ZoomCurPos"); }
        }

        // オートスタート指令
        public void ZoomAutoStart()
        {
            // Queues a Zoom_Position request with flag 0x05; the target is whatever
            // _LensCtrlParam.ZoomPos holds when ApplyParam clones the parameter later, not at this
            // moment.
            ParamChanged(TYPE_PARAM.Zoom_Position, (int)Zoom_cmd.Start, _LensCtrlParam);
        }
        // Zoom Command
        enum Zoom_cmd {
            /// <summary>
            /// Bit values combined into the request flag word; of these, only Start is passed by
            /// the code here.
            /// </summary>
            MOVE = 0x01,    // 0000 0001
            DIR_SET = 0x02,	// 0000 0010
            DIR = 0x04,		// 0000 0100
            SPD_SET = 0x08,	// 0000 1000
            POS_SET = 0x10,     // 0001 0000
            /// <summary>
            /// 0x01 | 0x04 gives 0x05.
            /// </summary>
            Start = MOVE | DIR,
        };

        /* Focus */
        public int FocusSpeed
        {
            get { return _LensCtrlParam.FocusSpeed; }
            set
            {
                // Zero or a negative value becomes 1, and anything above FocusSpeedMax is capped,
                // so this setter never stores a speed of 0; ApplyParam separately turns a stored 0
                // into 255.
                if (value <= 0)
                    _LensCtrlParam.FocusSpeed = 1;
                else if (value > FocusSpeedMax)
                    _LensCtrlParam.FocusSpeed = FocusSpeedMax;
                else
                    _LensCtrlParam.FocusSpeed = value;

                OnPropertyChanged("FocusSpeed");
            }
        }

        public int FocusPos
        {
            get { return _LensCtrlParam.FocusPos; }
            set
            {
                // Clamps to the slider limits in the same way as ZoomPos, with no command queued
                // here.
                if (value < (int)myFocusPos.Minimum)
                    _LensCtrlParam.FocusPos = (int)myFocusPos.Minimum;
                else if (value > (int)myFocusPos.Maximum)
                    _LensCtrlParam.FocusPos = (int)myFocusPos.Maximum;
                else
                    _LensCtrlParam.FocusPos = value;

                OnPropertyChanged("FocusPos");
            }
        }

        public FocusDir FocusDir
        {
            get { return _LensCtrlParam.FocusDir; }
            set
            {
                // The direction is stored first so that the clone taken later by ApplyParam
                // carries it. None queues Focus_Stop and any other direction queues Focus_Trigger.
                // Both pass flag 0x18, so only the parameter slot distinguishes the two actions.
                // No property-change notification is raised.
                _LensCtrlParam.FocusDir = value;
                if (value == FocusDir.None)
                    ParamChanged(TYPE_PARAM.Focus_Stop, (int)Focus_cmd.Stop, _LensCtrlParam);
                else
                    ParamChanged(TYPE_PARAM.Focus_Trigger, (int)Focus_cmd.Stop, _LensCtrlParam);
            }
        }

        /// <summary>
        /// Focus position last read from the lens by the poll thread.
        /// </summary>
        public int FocusCurPos
        {
            get { return _FocusCurPos; }
            set { _FocusCurPos = value; OnPropertyChanged("FocusCurPos"); }
        }

        // オートスタート指令
        public void FocusAutoStart()
        {
            // Queues Focus_Position with flag 0x28, using the FocusPos held in _LensCtrlParam when
            // ApplyParam runs.
            ParamChanged(TYPE_PARAM.Focus_Position, (int)Focus_cmd.Start, _LensCtrlParam);
        }
        // Focus Command
        enum Focus_cmd
        {
            Stop = 0x18,    // 0001 1000
            Start = 0x28,   // 0010 1000
        }

        /* Focus Auto */
        public int FocusAuto
        {
            get { return _LensCtrlParam.FocusAuto; }
            set
            {
                // Only stores the mode and notifies bindings; FocusAutoParamChanged must be called
                // afterwards to send it, as both AF click handlers do.
                _LensCtrlParam.FocusAuto = value;
                OnPropertyChanged("FocusAuto");

            }
        }

        // FocusAuto
        enum FocusAuto_mode
        {
            /// <summary>
            /// The implicit values 0, 1 and 2 are compared directly with the int FocusAuto.
            /// </summary>
            OFF,
            PUSH,
            REALTIME,
        }

        public void FocusAutoParamChanged()
        {
            // Queues Focus_Auto with flag 0x40; for this slot ApplyParam also forces a FocusSpeed
            // of 0 to 255.
            ParamChanged(TYPE_PARAM.Focus_Auto, (int)AFauto_cmd.Start, _LensCtrlParam);
        }

        // FocusAuto GUI Update
        public void UpdateFocusAuto()
        {
            // Any value other than REALTIME (2) or PUSH (1), including out-of-range values, checks
            // the Off button.
            switch (FocusAuto)
            {
                case (int)FocusAuto_mode.REALTIME:
                    rbtn_AF_RTime.IsChecked = true;
                    break;
                case (int)FocusAuto_mode.PUSH:
                    rbtn_AF_OPush.IsChecked = true;
                    break;
                default:
                    rbtn_AF_Off.IsChecked = true;
                    break;
            }
        }

        // FocusAuto 表示
        public void AFDisp()
        {
            // Shows "AF" for both automatic modes and clears the label for OFF or any other value.
            if (FocusAuto == (int)FocusAuto_mode.REALTIME || FocusAuto == (int)FocusAuto_mode.PUSH)
                label_afinfo.Content = "AF";
            else
                label_afinfo.Content = "";
        }

        // AF Command
        enum AFauto_cmd
        {
            Start = 0x40, // 0100 0000
        }

        // FZ Command
        enum ZF_cmd
        {
            /// <summary>
            /// The same 0x2D value is also the flag for ZF_Stop in btn_ZFStop_Click.
            /// </summary>
            Start = 0x2D, // 0010 1101
        }

        // オートスタート指令
        public void ZFAutoStart()
        {
            // Queues ZF_Position with 0x2D, so one request carries both the zoom and focus
            // targets.
            ParamChanged(TYPE_PARAM.ZF_Position, (int)ZF_cmd.Start, _LensCtrlParam);
        }

        /* Iris */
        public int IrisSpeed
        {
            get { return _LensCtrlParam.IrisSpeed; }
            set
            {
                // Keeps the iris speed within 1 to 5; e.g. 0 becomes 1 and 9 becomes 5.
                if (value < 1)
                    _LensCtrlParam.IrisSpeed = 1;
                else if (value > 5)
                    _LensCtrlParam.IrisSpeed = 5;
                else
                    _LensCtrlParam.IrisSpeed = value;

                OnPropertyChanged("IrisSpeed");
            }
        }

        public int IrisPos
        {
            get { return _LensCtrlParam.IrisPos; }
            set
            {
                // Values outside the slider range clamp to its limits. A value inside the range is
                // rounded up to the first iris_tbl entry, in table order, that is not below it, so
                // only table positions are stored. If no entry is at least the value, IrisPos
                // keeps its previous value, yet the notification is still raised.
                if (value < (int)myIrisPos.Minimum)
                    _LensCtrlParam.IrisPos = (int)myIrisPos.Minimum;
                else if (value > (int)myIrisPos.Maximum)
                    _LensCtrlParam.IrisPos = (int)myIrisPos.Maximum;
                else
                {
                    for (int ii = 0; ii < iris_tbl.Length; ii++)
                    {
                        if (value <= iris_tbl[ii])
                        {
                            _LensCtrlParam.IrisPos = iris_tbl[ii];
                            break;
                        }
                    }
                }
                OnPropertyChanged("IrisPos");
            }
        }

        public IrisDir IrisDir
        {
            get { return _LensCtrlParam.IrisDir; }
            set
            {
                // Stores the direction, then queues an Iris_Step request with flag 0x180; no
                // property-change notification is raised.
                _LensCtrlParam.IrisDir = value;
                ParamChanged(TYPE_PARAM.Iris_Step, 0x180, _LensCtrlParam);  // 0000 0001 1000 0000
            }
        }

        /// <summary>
        /// Iris position read back from the Iris_Position parameter by the poll thread.
        /// </summary>
        public int IrisCurPos
        {
            get { return _IrisCurPos; }
            set { _IrisCurPos = value; OnPropertyChanged("IrisCurPos"); }
        }

        public int IrisMode
        {
            get { return _LensCtrlParam.IrisMode; }
            set
            {

                // The mode is stored and announced only; nothing is queued here.
                _LensCtrlParam.IrisMode = value;
                OnPropertyChanged("IrisMode");
            }
        }

        // AWB
        public void AWBDisp1()
        {
            // Status text shown while one-push white balance runs; AWBDisp2 clears it.
            label_wbinfo.Content = "Working.. OnePushWB";
        }
        public void AWBDisp2()
        {
            label_wbinfo.Content = "";
        }

        /* Lens Ctrl */
        // Thread update lens position
        public void LensTimerInit()
        {
            // The timer is created once; later calls leave the existing timer untouched.
            if (LensTimer == null)
            {
                // タイマーの登録
                // The timer is created stopped, with infinite due time and period, and fires only
                // after LensTimerStart.
                LensTimer = new System.Threading.Timer(UpdateLensStatus);
                LensTimer.Change(Timeout.Infinite, Timeout.Infinite);
            }
        }

        public void LensTimerStart()
        {
            // A repeat Start while polling is enabled does nothing, so the timer is never armed
            // twice. After LensTimerStop the flag is false, and the timer is armed again.
            if (LensTimerEnable)
                return;

            LensTimerEnable = true;
            // One-shot: the due time is the interval and the period is infinite, so each callback
            // must re-arm through LensTimerResume.
            if (LensTimer != null)
                LensTimer.Change(LensTimerIntervalMS, Timeout.Infinite);
        }

        void LensTimerStop()
        {
            // Holding PollTimerLock means a callback finishing during Stop cannot re-arm the timer
            // after polling has been disabled.
            lock (PollTimerLock)
            {
                LensTimerEnable = false;
                if (LensTimer != null)
                    LensTimer.Change(Timeout.Infinite, Timeout.Infinite);
            }
        }

        void LensTimerResume()
        {
            lock (PollTimerLock)
            {
                // Re-arms only if polling is still enabled, so a Stop issued while the callback
                // was running takes effect.
                if (LensTimerEnable == false)
                    return;

                if (LensTimer != null)
                    LensTimer.Change(LensTimerIntervalMS, Timeout.Infinite);
            }
        }

        private void UpdateLensStatus(Object obj)
        {
            // Runs on a thread-pool thread. A null result skips all readings for this cycle. On
            // that path the timer is not re-armed, though Lens_InfoExecute still runs if
            // connected.
            LensCtrlParam lensCtrl = (LensCtrlParam)_AlbaLib.GetParam(TYPE_PARAM.LensCtrl, 0);
            if (lensCtrl != null)
            {
                ZoomCurPos = lensCtrl.ZoomPos;
                FocusCurPos = lensCtrl.FocusPos;

                // FocusAutoMode changes only when the device reports a new mode, and that change
                // is what makes Lens_InfoExecute resync the AF buttons.
                if (prev_FocusAuto != lensCtrl.FocusAuto)
                {
                    prev_FocusAuto = lensCtrl.FocusAuto;
                    FocusAutoMode = lensCtrl.FocusAuto;
                }

                // Speeds are copied, through their clamping setters, only on the first poll after
                // the Lens or ALC tab is selected; the flag is cleared at the end of every
                // callback.
                if (Update_LensParam)
                {
                    ZoomSpeed = lensCtrl.ZoomSpeed;
                    FocusSpeed = lensCtrl.FocusSpeed;
                }

                // Iris data comes from a separate read; a null iris result skips only the iris
                // fields.
                LensCtrlParam irisCtrl = (LensCtrlParam)_AlbaLib.GetParam(TYPE_PARAM.Iris_Position, 0);
                if (irisCtrl != null)
                {
                    IrisCurPos = irisCtrl.IrisPos;
                    // IrisSpeed is written only when the device value changes, so a speed set from
                    // the UI stays until the device reports a different one.
                    if (prev_IrisSpeed != irisCtrl.IrisSpeed)
                    {
                        prev_IrisSpeed = irisCtrl.IrisSpeed;
                        IrisSpeed = irisCtrl.IrisSpeed;
                    }
                }

                IR_CUT_FILTER_Param irCut = (IR_CUT_FILTER_Param)_AlbaLib.GetParam(TYPE_PARAM.IR_CUT_FILTER, 0);
                // The IR cut mode follows the same one-time refresh as the speeds.
                if ((irCut != null) && (Update_LensParam))
                {
                    IR_Cut_Mode = irCut.nFilter;
                }
                // Dispatcher.Invoke blocks until Lens_InfoExecute finishes on the UI thread, so
                // the re-arm below happens only after the controls are updated and polls never
                // overlap.
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new SetDelegate(Lens_InfoExecute));
                LensTimerResume();
            }
            else if (_IsConnect == true)
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new SetDelegate(Lens_InfoExecute));

            // Reset on every path, including a failed read, so the one-time refresh is not
            // retried.
            Update_LensParam = false;
        }

        private void Lens_InfoExecute()
        {
            // Checked again on the UI thread, since the connection can drop between the read and
            // this call.
            if (_AlbaLib.GetIsConnect() == false)
                return;

            // The radio buttons are touched only when the mode changed since the last sync, so a
            // user's click is not overridden on every tick.
            if (prev_FocusAutoMode != FocusAutoMode)
            {
                switch (FocusAutoMode)
                {
                    case (int)FocusAuto_mode.REALTIME:
                        rbtn_AF_RTime.IsChecked = true;
                        break;
                    case (int)FocusAuto_mode.PUSH:
                        rbtn_AF_OPush.IsChecked = true;
                        break;
                    default:
                        rbtn_AF_Off.IsChecked = true;
                        break;
                }
                prev_FocusAutoMode = FocusAutoMode;
            }
            AFDisp();

            // While an interlock is on, the target follows the measured position so the slider
            // tracks the lens. The position setters only clamp and notify, so this feedback sends
            // no command. The absolute-move handlers clear the interlock so the entered target is
            // kept.
            if (ZoomSliderInterlock == true)
            {
                // Zoom position feedback
                if (ZoomPos != ZoomCurPos)
                    ZoomPos = ZoomCurPos;
            }
            if (FocusSliderInterlock == true)
            {
                // Focus position feedback
                if (FocusPos != FocusCurPos)
                    FocusPos = FocusCurPos;
            }
            // IrisPos snaps to the iris table, so after the copy it can still differ from
            // IrisCurPos, and the copy then repeats on the next tick.
            if (IrisSliderInterlock == true)
            {
                // Iris position feedback
                if (IrisPos != IrisCurPos)
                    IrisPos = IrisCurPos;
            }
        }

        // Thread update zoom position
        private void UpdateZoomStatus(Object obj)
        {
            // Copies both the zoom and focus readings from a single LensCtrl read.
            LensCtrlParam lensCtrl = (LensCtrlParam)_AlbaLib.GetParam(TYPE_PARAM.LensCtrl, 0);
            ZoomCurPos = lensCtrl.ZoomPos;
            FocusCurPos = lensCtrl.FocusPos;
        }

        private void UpdateFocusStatus(Object obj)
        {
            LensCtrlParam lensCtrl = (LensCtrlParam)_AlbaLib.GetParam(TYPE_PARAM.LensCtrl, 0);
            ZoomCurPos = lensCtrl.ZoomPos;
            FocusCurPos = lensCtrl.FocusPos;
        }

        private void UpdateIrisStatus(Object obj)
        {
            // Reads only the iris position from the Iris_Position parameter.
            LensCtrlParam lensCtrl = (LensCtrlParam)_AlbaLib.GetParam(TYPE_PARAM.Iris_Position, 0);
            IrisCurPos = lensCtrl.IrisPos;
        }

        private void btnZoomMove_Click(object sender, RoutedEventArgs e)
        {
            // Each handler brackets its change with LensTimerStop and LensTimerStart, so no poll
            // runs while parameters are edited. Start re-arms because Stop cleared the enable
            // flag.
            LensTimerStop();
            // With the interlock off, the slider target is not replaced by feedback until a
            // Tele/Wide press or a tab change turns it back on.
            ZoomSliderInterlock = false;
            ZoomAutoStart();
            LensTimerStart();
        }

        private void btn_FocusMove_Click(object sender, RoutedEventArgs e)
        {
            LensTimerStop();

            FocusSliderInterlock = false;
            FocusAutoStart();
            // The AF Off button is checked in the UI as part of a manual focus move.
            rbtn_AF_Off.IsChecked = true;
            LensTimerStart();
        }

        private void btn_IrisMove_Click(object sender, RoutedEventArgs e)
        {
            LensTimerStop();

            IrisSliderInterlock = false;
            // Iris_Position request with flag 0x280, which carries the IrisPos held in
            // _LensCtrlParam.
            int flag = 0x280; // 0000 0010 1000 0000
            ParamChanged(TYPE_PARAM.Iris_Position, flag, _LensCtrlParam);
            LensTimerStart();
        }

        private void btn_ZFMove_Click(object sender, RoutedEventArgs e)
        {
            LensTimerStop();

            // Both interlocks are cleared because this one request moves both axes.
            ZoomSliderInterlock = false;
            FocusSliderInterlock = false;
            ZFAutoStart();
            rbtn_AF_Off.IsChecked = true;
            LensTimerStart();
        }

        private void btn_ZFStop_Click(object sender, RoutedEventArgs e)
        {
            LensTimerStop();
            // The directions are set on the parameter directly rather than through FocusDir, so no
            // separate Focus_Stop is queued. The ZF_Stop request reuses the 0x2D flag.
            _LensCtrlParam.ZoomDir = ZoomDir.None;
            _LensCtrlParam.FocusDir = FocusDir.None;
            int flag = (int)ZF_cmd.Start; // 0010 1101
            ParamChanged(TYPE_PARAM.ZF_Stop, flag, _LensCtrlParam);
            LensTimerStart();
        }

        /* Zoom Buttons */
        private void btnTele_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            LensTimerStop();
            // The interlock is on during a continuous move so the slider follows the lens; the
            // direction is applied through the ZoomDir property.
            ZoomSliderInterlock = true;
            ZoomDir = ZoomDir.Tele;
            LensTimerStart();
        }

        private void btnTele_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            LensTimerStop();
            // Releasing the button sets the direction back to None.
            ZoomDir = ZoomDir.None;
            LensTimerStart();
        }

        private void btnWide_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            LensTimerStop();
            ZoomSliderInterlock = true;
            ZoomDir = ZoomDir.Wide;
            LensTimerStart();
        }

        private void btnWide_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            LensTimerStop();
            ZoomDir = ZoomDir.None;
            LensTimerStart();
        }

        /* Focus Buttons */
        private void btn_NEAR_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            LensTimerStop();
            // The FocusDir setter queues a Focus_Trigger here and a Focus_Stop when the button is
            // released.
            FocusDir = FocusDir.Near;
            FocusSliderInterlock = true;
            rbtn_AF_Off.IsChecked = true;
            LensTimerStart();
        }

        private void btn_NEAR_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            LensTimerStop();
            FocusDir = FocusDir.None;
            LensTimerStart();
        }

        private void btn_FAR_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            LensTimerStop();
            FocusSliderInterlock = true;
            FocusDir = FocusDir.Far;
            rbtn_AF_Off.IsChecked = true;
            LensTimerStart();
        }

        private void btn_FAR_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            LensTimerStop();
            FocusDir = FocusDir.None;
            LensTimerStart();
        }

        /* Auto Focus Buttons */
        private void btn_AFMode_Click(object sender, RoutedEventArgs e)
        {
            LensTimerStop();
            // The mode is read from the radio buttons; with none checked it falls back to OFF.
            if (rbtn_AF_RTime.IsChecked == true)
                FocusAuto = (int)FocusAuto_mode.REALTIME;
            else if (rbtn_AF_OPush.IsChecked == true)
                FocusAuto = (int)FocusAuto_mode.PUSH;
            else
                FocusAuto = (int)FocusAuto_mode.OFF;
            FocusAutoParamChanged();
            LensTimerStart();
            // The label is updated immediately rather than on the next poll.
            AFDisp();
        }

        /// <summary>
        /// Overload taking the mode number directly (0 OFF, 1 PUSH, 2 REALTIME); it updates neither
        /// the radios nor the label.
        /// </summary>
        private void btn_AFMode_Click(int mode)
        {
            LensTimerStop();
            FocusAuto = mode;
            FocusAutoParamChanged();
            LensTimerStart();
        }

        /* Iris Buttons */
        private void btn_IrisOpen_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The interlock is set so the slider follows the iris while it steps; the IrisDir
            // setter queues the Iris_Step request.
            IrisSliderInterlock = true;
            LensTimerStop();
            IrisDir = IrisDir.Open;
            LensTimerStart();
        }

        private void btn_IrisClose_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            IrisSliderInterlock = true;
            LensTimerStop();
            IrisDir = IrisDir.Close;
            LensTimerStart();
        }

        /* IR Cut Filter Ctrl */
        // Sender sets the specified mode
        public int IR_Filter
        {
            get { return _irCutFilterParam.nFilter; }
            set
            {
                // Queued under IR_CUT_FILTER with flag 1.
                _irCutFilterParam.nFilter = value;
                ParamChanged(TYPE_PARAM.IR_CUT_FILTER, 1, _irCutFilterParam);		// 1: CMD
                OnPropertyChanged("Filter");
            }
        }

        // Callback from response
        public void UpdateIrCutFilter()
        {
            // Values other than 1 and 0 leave both buttons unchanged.
            switch (IR_Filter)
            {
                case 1:
                    rbtn_IR_On.IsChecked = true;
                    break;
                case 0:
                    rbtn_IR_Off.IsChecked = true;
                    break;
            }
        }

        private void rbtn_IR_Click(object sender, RoutedEventArgs e)
        {
            RadioButton rbtn = sender as RadioButton;

            // Dispatches on the control name; a button with any other name changes nothing.
            switch (rbtn.Name)
            {
                case "rbtn_IR_On":
                    IR_Filter = 1;
                    break;

                case "rbtn_IR_Off":
                    IR_Filter = 0;
                    break;
            }
        }

        /* System Information */

        public string CH_Lens_Code
        {
            // Alignment 0 adds no padding, and X1 prints hex with at least one digit; e.g. 10
            // gives "A" and 26 gives "1A".
            get { return String.Format("{0,0:X1}", _CH_Info_Param.nLens_Code); }
        }

        public string CH_Product_Code
        {
            get { return String.Format("{0,0:X1}", _CH_Info_Param.nProduct_Code); }
        }

        public string CH_Sensor_Code
        {
            get { return String.Format("{0,0:X1}", _CH_Info_Param.nSensor_Code); }
        }

        public string CH_Version
        {
            // X2 pads to two hex digits; e.g. 5 gives "05".
            get { return String.Format("{0,0:X2}", _CH_Info_Param.nVersion); }
        }

        public string CH_Model_Name
        {
            get {
                // On every read of the property, the byte array is passed to conv_printable with
                // its length before ASCII decoding. ASCII decoding turns bytes above 127 into "?".
                conv_printable(_CH_Info_Param.nName, _CH_Info_Param.nName.GetLength(0));
                return System.Text.Encoding.ASCII.GetString(_CH_Info_Param.nName); 
            }
        }

        public string CH_Serial_Number
        {
            get {
                conv_printable(_CH_Info_Param.nSerial, _CH_Info_Param.nSerial.GetLength(0));
                return System.Text.Encoding.ASCII.GetString(_CH_Info_Param.nSerial);
            }
        }
        public string Sys_Stat
        {
            get { return String.Format("{0,0:X2}", _Sys_Info_Param.nSys_Stat); }
        }

        public string HDMI_Stat
        {
            get { return String.Format("{0,0:X2}", _Sys_Info_Param.nHDMI_Stat); }
        }

        public string HDMI_Info
        {
            // X4 pads to four hex digits; e.g. 0x1A gives "001A".
            get { return String.Format("{0,0:X4}", _Sys_Info_Param.nHDMI_Info); }
        }

        public string Board_Serial
        {
            // Decoded directly, without the conv_printable step used for the model name and
            // serial.
            get { return System.Text.Encoding.ASCII.GetString(_CCU_Info_Param.nSerial_No); }
        }

        public string Firm_Build_Date
        {
            // Joins the build date and time as "date / time".
            get { return System.Text.Encoding.ASCII.GetString(_CCU_Info_Param.nBuild_Date) + " / " + System.Text.Encoding.ASCII.GetString(_CCU_Info_Param.nBuild_Time); }
        }
        
        /* PTR Kai Timer */
        public void PtrTimerInit()
        {
            if (PtrTimer == null)
            {
                // タイマーの登録
                // The pan-tilt poll timer follows the same one-shot, self-rearming pattern as the
                // lens timer.
                PtrTimer = new System.Threading.Timer(UpdatePtrStatus);
                PtrTimer.Change(Timeout.Infinite, Timeout.Infinite);
            }
        }

        public void PtrTimerStart()
        {
            // As with the lens timer, a repeat Start while enabled is ignored.
            if (PtrTimerEnable)
                return;

            PtrTimerEnable = true;
            if (PtrTimer != null)
                PtrTimer.Change(PtrTimerIntervalMS, Timeout.Infinite);
        }

        void PtrTimerStop()
        {
            // Uses the same PollTimerLock as the lens timer.
            lock (PollTimerLock)
            {
                PtrTimerEnable = false;
                if (PtrTimer != null)
                    PtrTimer.Change(Timeout.Infinite, Timeout.Infinite);
            }
        }

        public void PtrTimerResume()
        {
            lock (PollTimerLock)
            {
                if (PtrTimerEnable == false)
                    return;

                if (PtrTimer != null)
                    PtrTimer.Change(PtrTimerIntervalMS, Timeout.Infinite);
            }
        }


        /* Timer Call Back Update PTR param */
        private void UpdatePtrStatus(Object obj)
        {
            // Runs on a thread-pool thread. The new reading replaces _PumaCurrentParam before the
            // UI update, so UpdateCurrentPuma sees it. The timer is re-armed only when the read
            // succeeds.
            PumaCurrent_Param pumaCurrentParam = (PumaCurrent_Param)_AlbaLib.GetParam(TYPE_PARAM.PumaCurrent, 0);
            if (pumaCurrentParam != null)
            {
                _PumaCurrentParam = pumaCurrentParam;
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new SetDelegate(Ptr_InfoExecute));
                PtrTimerResume();
            }
            else if (_IsConnect)
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new SetDelegate(Ptr_InfoExecute));
        }


        private void Ptr_InfoExecute()
        {
            // Skips the UI refresh once disconnected.
            if (_AlbaLib.GetIsConnect() == false)
                return;

            UpdateCurrentPuma();
        }


        /* Tab Control common */
        private void tabCtrl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Tab changes are ignored until initialization has finished.
            if (init_flag == true)
            {
                // SelectionChanged is a routed event that also bubbles up from selectors inside
                // the tabs; comparing the index lets only a real tab switch through.
                if (prevTabIndex != tabCtrl.SelectedIndex)
                {
                    if ((tabCtrl.SelectedItem.Equals(tabLens) == true) || (tabCtrl.SelectedItem.Equals(tabALC) == true))
                    {
                        // The Lens and ALC tabs both need lens polling. Update_LensParam makes the
                        // next poll refresh the speeds and IR cut mode once, and all three
                        // interlocks are turned back on.
                        LensTimerStart();
                        Update_LensParam = true;    // Update Focus auto, Speed 
                        IrisSliderInterlock = true;
                        FocusSliderInterlock = true;
                        ZoomSliderInterlock = true;
                    }
                    else
                        LensTimerStop();
                    if (tabCtrl.SelectedItem.Equals(tabPTR) == true)
                    {
                        // Fresh pan-tilt settings are fetched; if the read returns null, the
                        // previous _PumaParam is kept.
                        _PumaParam = (Puma_Param)_AlbaLib.GetParam(TYPE_PARAM.Puma, 0) ?? _PumaParam;
                        UpdatePuma();
                        PtrTimerStart();
                    }
                    else
                        PtrTimerStop();
                    prevTabIndex = tabCtrl.SelectedIndex;
                }
            }
        }

        /* Menu */
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            Window2 win2 = new Window2(_AlbaLib);
            win2.Owner = this;
            // On a true dialog result, all three pollers are stopped before disconnecting, and
            // ConnectAndRetrieveParams then reconnects.
            if (win2.ShowDialog() == true)
            {
                LensTimerStop();
                InfoTimerStop();
                PtrTimerStop();
                Disconnect();
                ConnectAndRetrieveParams(false);
            }
        }

        private void MenuItemQuit_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void MenuItemNetWork_Click(object sender, RoutedEventArgs e)
        {
            NetWork Network = new NetWork();
            Network.Owner = this;
            Network.ShowDialog();
        }

        /* Timer function */
        private void CreateCallbackTimer(TimerCallback target)
        {
            // Any pending timer is disposed first, so each call restarts the countdown from
            // _iTimerDueMS; a burst of changes therefore ends in one ApplyParam.
            DestroyTimer();

            _objTimer = new System.Threading.Timer(target);
            _objTimer.Change(_iTimerDueMS, _iTimerIntervalMS);
        }

        private void DestroyTimer()
        {
            if (_objTimer != null)
            {
                _objTimer.Dispose();
                _objTimer = null;
            }
        }

        // It traps changes in variables from its into a certain size function
        // Parameter change event testing is to work with regular intervals
        public bool ParamChanged(TYPE_PARAM type, int flag, Object obj)
        {
            // Changes made before init_flag is set are dropped entirely.
            if (init_flag == true)
            {
                lock (_lockChangeParam)
                {
                    // There is one slot per parameter type. A second change of the same type
                    // before ApplyParam runs replaces the earlier flag instead of combining with
                    // it; e.g. 0x28 followed by 0x40 on one type leaves only 0x40.
                    _flagsChanged[(int)type] = flag;
                    // While disconnected the flag stays pending, and it is sent by the first
                    // ApplyParam after a later change arrives while connected.
                    if (_IsConnect)
                    {
                        CreateCallbackTimer(ApplyParam);
                    }
                }
            }

            // Returns true in every case.
            return true;
        }

        // Parameter change setting methods
        private void ApplyParam(Object obj)
        {
            // Local variable <變数>に値をコピーしAPIを実行
            int i = 0;
            // The local copies hold 68 entries and are indexed by position in _flagsChanged, so
            // that array must not be longer.
            int[] flagsChanged = new int[68];
            object[] changedObjects = new object[68];

            APindex++;
            lock (_lockChangeParam)
            {
                // Destroying the timer inside the lock stops the periodic timer from calling
                // ApplyParam again for this batch. A ParamChanged waiting on the lock then starts
                // a new timer for the next batch.
                DestroyTimer();

                foreach (int flags in _flagsChanged)
                {
                    // Debug用にローカルに値をコピー後、キャッシュを削除
                    flagsChanged[i] = flags;

                    // Make sure there is a change.
                    if (flags != 0)
                    {
                        // Each flagged slot gets a deep clone, so later UI edits cannot alter what
                        // is sent. Some types share an object: ALC_Level and ALC_Step both clone
                        // _ALCLevelParam, and the lens commands clone _LensCtrlParam. A type with
                        // no case sends its flag with a null object.
                        switch((TYPE_PARAM)i)
                        {
                            case TYPE_PARAM.Camera:
                                changedObjects[i] = DeepClone(_cameraParam);
                                break;
                            case TYPE_PARAM.LensCtrl:
                                changedObjects[i] = DeepClone(_LensCtrlParam);
                                break;
                            case TYPE_PARAM.Output:
                                changedObjects[i] = DeepClone(_outputParam);
                                break;
                            case TYPE_PARAM.Network:
                                changedObjects[i] = DeepClone(_netWorkParam);
                                break;
                            case TYPE_PARAM.Freez:
                                changedObjects[i] = DeepClone(_FreezParam);
                                break;
                            case TYPE_PARAM.OsdMode:
                                changedObjects[i] = DeepClone(_OsdModeParam);
                                break;
                            case TYPE_PARAM.ImgAdj:
                                changedObjects[i] = DeepClone(_ImgAdjParam);
                                break;
                            case TYPE_PARAM.Scene:
                                changedObjects[i] = DeepClone(_SceneParam);
                                break;
                            case TYPE_PARAM.ALC_Mode:
                                changedObjects[i] = DeepClone(_ALCModeParam);
                                break;
                            case TYPE_PARAM.Out_Pattern:
                                changedObjects[i] = DeepClone(_VidPatternParam);
                                break;
                            case TYPE_PARAM.WB_Time:
                                changedObjects[i] = DeepClone(_WBTimeParam);
                                break;
                            case TYPE_PARAM.ALC_Level:
                                changedObjects[i] = DeepClone(_ALCLevelParam);
                                break;
                            case TYPE_PARAM.ALC_Step:
                                changedObjects[i] = DeepClone(_ALCLevelParam);
                                break;
                            case TYPE_PARAM.Zoom_Stop:
                            case TYPE_PARAM.Zoom_Trigger:
                            case TYPE_PARAM.Zoom_Position:
                                // A zoom speed of 0 is replaced with 255 in the shared parameter
                                // itself before cloning, so the change stays for later sends too;
                                // FocusSpeed below is handled the same way.
                                if (_LensCtrlParam.ZoomSpeed == 0)            //No0(Timing)
                                    _LensCtrlParam.ZoomSpeed = 255;
                                changedObjects[i] = DeepClone(_LensCtrlParam);
                                break;
                            case TYPE_PARAM.Focus_Stop: 
                            case TYPE_PARAM.Focus_Trigger:
                            case TYPE_PARAM.Focus_Position:
                            case TYPE_PARAM.Focus_Auto:
                                if (_LensCtrlParam.FocusSpeed == 0)            //No0(Timing)
                                    _LensCtrlParam.FocusSpeed = 255;
                                changedObjects[i] = DeepClone(_LensCtrlParam);
                                break;
                            case TYPE_PARAM.Iris_Position:
                                changedObjects[i] = DeepClone(_LensCtrlParam);
                                break;
                            case TYPE_PARAM.Iris_Step:
                                changedObjects[i] = DeepClone(_LensCtrlParam);
                                break;
                            case TYPE_PARAM.Iris_Auto:
                                changedObjects[i] = DeepClone(_LensCtrlParam);
                                break;
                            case TYPE_PARAM.ZF_Stop:
                                changedObjects[i] = DeepClone(_LensCtrlParam);
                                break;
                            case TYPE_PARAM.ZF_Position:
                                changedObjects[i] = DeepClone(_LensCtrlParam);
                                break;
                            case TYPE_PARAM.IR_CUT_FILTER:
                                changedObjects[i] = DeepClone(_irCutFilterParam);
                                break;
                            case TYPE_PARAM.ModelName:
                                changedObjects[i] = DeepClone(_ModelNameParam);
                                break;
                            case TYPE_PARAM.Photometory:
                                changedObjects[i] = DeepClone(_PhotometoryParam);
                                break;
                            case TYPE_PARAM.EEPROM_Data:
                                changedObjects[i] = DeepClone(_EEPROM_Param);
                                break;
                            case TYPE_PARAM.EEPROM_Reset:
                                changedObjects[i] = DeepClone(_EEPROM_Param);
                                break;
                            case TYPE_PARAM.Puma:
                                changedObjects[i] = DeepClone(_PumaParam);
                                break;
                            case TYPE_PARAM.PumaTally:
                                changedObjects[i] = DeepClone(_PumaParam);
                                break;
                            case TYPE_PARAM.PumaPreset:
                                changedObjects[i] = DeepClone(_PumaPresetParam);
                                break;
                            case TYPE_PARAM.PumaRecall:
                                changedObjects[i] = DeepClone(_PumaPresetParam);
                                break;
                            case TYPE_PARAM.PumaNew:
                                changedObjects[i] = DeepClone(_PumaParam);
                                break;
                            case TYPE_PARAM.PumaPosMove:
                                changedObjects[i] = DeepClone(_PumaPosMoveParam);
                                break;
                            case TYPE_PARAM.Factory:
                                // Factory sends a boxed 0 instead of a parameter object.
                                changedObjects[i] = 0;
                                break;
                            case TYPE_PARAM.PumaMnt:
                                changedObjects[i] = DeepClone(_PumaMntParam);
                                break;
                            case TYPE_PARAM.ColAdjust:
                                changedObjects[i] = DeepClone(_ColAdjustParam);
                                break;
                            case TYPE_PARAM.Leds:
                                changedObjects[i] = DeepClone(_LedParam);
                                break;
                            case TYPE_PARAM.PumaCtrlMode:
                                changedObjects[i] = DeepClone(_PumaCtrlModeParam);
                                break;
                            case TYPE_PARAM.PumaSpeed:
                                changedObjects[i] = DeepClone(_PumaSpeedParam);
                                break;
                        }

                        // Clearing the slot inside the lock marks the change as taken; a change
                        // queued after this point waits for the next batch.
                        _flagsChanged[i] = 0;
                    }
                    ++i;
                }
            }

            // Sending happens outside _lockChangeParam, so the UI can queue new changes while
            // SetParam calls run; _lockSetParam keeps two batches from interleaving.
            lock (_lockSetParam)
            {
                i = 0;
                foreach (int flags in flagsChanged)
                {
                    // Changes are sent in ascending TYPE_PARAM order. If the connection is lost,
                    // the remaining changes in the batch are skipped, and because their slots were
                    // cleared they are not retried.
                    if (flags != 0 && _AlbaLib.GetIsConnect())
                    {
                        // Send various parameters
                        _AlbaLib.SetParam((TYPE_PARAM)i, flags, changedObjects[i]);
                    }
                    ++i;
                }
            }
        }

        // Enhancer Control
        public void UpdateEnhancer()
        {
            // Raises change notifications for all four enhancer values so that bindings re-read
            // them.
            OnPropertyChanged("Enhancer_HD");
            OnPropertyChanged("Enhancer_SD1");
            OnPropertyChanged("Enhancer_Core");
            OnPropertyChanged("Enhancer_Level");
        }

        public int Enhancer_HD
        {
            get { return _cameraParam.Enhancer_HD; }
            set
            {
                // Each enhancer value is clamped to 0 through 255 and queued as a Camera change
                // with flag 0x20. Several enhancer edits within the timer's due time merge into
                // one Camera send because they share the slot and the flag.
                if (value < 0)
                    _cameraParam.Enhancer_HD = 0;
                else if (value > 255)
                    _cameraParam.Enhancer_HD = 255;
                else
                    _cameraParam.Enhancer_HD = value;

                ParamChanged(TYPE_PARAM.Camera, 0x20, _cameraParam);
                OnPropertyChanged("Enhancer_HD");
            }
        }

        public int Enhancer_SD1
        {
            get { return _cameraParam.Enhancer_SD1; }
            set
            {
                if (value < 0)
                    _cameraParam.Enhancer_SD1 = 0;
                else if (value > 255)
                    _cameraParam.Enhancer_SD1 = 255;
                else
                    _cameraParam.Enhancer_SD1 = value;

                ParamChanged(TYPE_PARAM.Camera, 0x20, _cameraParam);
                OnPropertyChanged("Enhancer_SD1");
            }
        }

        public int Enhancer_Core
        {
            get { return _cameraParam.Enhancer_Core; }
            set
            {
                if (value < 0)
                    _cameraParam.Enhancer_Core = 0;
                else if (value > 255)
                    _cameraParam.Enhancer_Core = 255;
                else
                    _cameraParam.Enhancer_Core = value;

                ParamChanged(TYPE_PARAM.Camera, 0x20, _cameraParam);
                OnPropertyChanged("Enhancer_Core");
            }
        }

        public int Enhancer_Level
        {
            get { return _cameraParam.Enhancer_Level; }
            set
            {
                if (value < 0)
                    _cameraParam.Enhancer_Level = 0;
                else if (value > 255)
                    _cameraParam.Enhancer_Level = 255;
                else
                    _cameraParam.Enhancer_Level = value;

                ParamChanged(TYPE_PARAM.Camera, 0x20, _cameraParam);
                OnPropertyChanged("Enhancer_Level");
            }
        }
    }
}
