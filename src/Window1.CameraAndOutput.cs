/*
 * Binds the window's camera, image-adjust, output, lens, network, freeze, photometry and pan-tilt
 * settings to WPF controls through INotifyPropertyChanged properties backed by shared parameter
 * objects such as _cameraParam and _outputParam. Most setters clamp or convert the input, write it
 * into the matching object, and pass that whole object to ParamChanged with a category and an item
 * id. They then either notify the binding or refresh the controls directly. The Update methods
 * work the other way, pushing stored values back into radio buttons, checkboxes and labels after
 * the objects change. f60Hz, derived from HDSDIMode, picks the shutter_tbl column used by the
 * shutter list and ShutSpeed. Network fields are only sent when setNetWork runs.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Net.NetworkInformation;

using System.ComponentModel;

namespace SyvoTor
{
    /// <summary>
    /// Window1.xaml の相互作用ロジック
    /// </summary>
    public partial class Window1 : Window, INotifyPropertyChanged
    {
        /** GUIと連携しているプロパティ シャッター速度
         *  カメラパラメータ系
         * @param nohting
         * @return バリアブル・シャッター速度
         */
        public int Shutter
        {
            get { return _cameraParam.Shutter; }
            set
            {
                // The value is stored without clamping; ShutSpeed's setter is the path that keeps
                // it on a table entry. ParamChanged receives the whole _cameraParam with the
                // Shutter item id, and only then is the binding notified.
                _cameraParam.Shutter = value;
                ParamChanged(TYPE_PARAM.Camera, (int)TYPE_CAMERA.Shutter, _cameraParam);
                OnPropertyChanged("Shutter");
            }
        }

        /** GUIと連携しているプロパティ AD_Gain
         *  カメラパラメータ系
         * @param nohting
         * @return AD_Gain値
         */
        public decimal AD_Gain
        {
            get {
                // The UI scale is three units per analog gain step, so AnalogGain 1 reads as 0 and
                // AnalogGain 12 reads as 33.
                return (decimal)(_cameraParam.AnalogGain - 1) * 3; 
            }
            set 
            {
                // Every branch zeroes DigitalGain, so this property drives analog gain only.
                // Inputs below 0 or above 33 clamp to the ends of the 1–12 range.
                if (value < 0)
                {
                    _cameraParam.DigitalGain = 0;
                    _cameraParam.AnalogGain = 1;
                }
                else if (value > 33)
                {
                    _cameraParam.DigitalGain = 0;
                    _cameraParam.AnalogGain = 12;
                }
                else
                {
                    _cameraParam.DigitalGain = 0;                    
                    // Decimal division is followed by a truncating int cast. An input of 7 gives
                    // 7/3 + 1 = 3.33, which is stored as 3, so the getter reads back 6.
                    // Non-multiples of 3 snap down to the previous multiple.
                    _cameraParam.AnalogGain = (int)((value / 3) + 1);
                }

                ParamChanged(TYPE_PARAM.Camera, (int)TYPE_CAMERA.Gain, _cameraParam);
                OnPropertyChanged("AD_Gain");
            }
        }

        /** 画面更新用
         * カメラパラメータ系
         * @param nothing
         * @return nothing
         */
        public void UpdateGain()
        {
            // Raises the notification without changing anything, so bindings re-read AD_Gain after
            // _cameraParam has been refreshed elsewhere.
            OnPropertyChanged("AD_Gain");
        }



        private void UpdateAutoKnee()
        {
            // Any nonzero nAutoKnee counts as on. Both buttons are assigned explicitly, so neither
            // keeps a stale checked state.
            rb_AutoKneeOn.IsChecked  = _ImgAdjParam.nAutoKnee != 0;
            rb_AutoKneeOff.IsChecked = _ImgAdjParam.nAutoKnee == 0;
        }


        /** GUIと連携しているプロパティ  Gamma_On
         * 映像調整 ガンマ 
         * @param nohting
         * @return true:Gamma On, Flse : Gamma Off
         */
        public bool Gamma_On
        {

            get 
            {
                // Only GAMMA_OFF reads as off; every other stored curve reads as on.
                if (_ImgAdjParam.nGamma == (int)eIMGADJ.GAMMA_OFF)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            set
            {
                if (value)
                {
                    // Turning gamma on keeps a stored curve that already lies between GAMMA_0_45
                    // and GAMMA_0_34 numerically. A value below that range becomes GAMMA_0_45, and
                    // a value above it becomes CINEMA_2000DT, so the outcome depends on the
                    // numeric order of the eIMGADJ members.
                    if (_ImgAdjParam.nGamma < (int)eIMGADJ.GAMMA_0_45)
                    {
                        _ImgAdjParam.nGamma = (int)eIMGADJ.GAMMA_0_45;
                    }
                    else if (_ImgAdjParam.nGamma > (int)eIMGADJ.GAMMA_0_34)
                    {
                        _ImgAdjParam.nGamma = (int)eIMGADJ.CINEMA_2000DT;
                    }
                }
                else
                {
                    _ImgAdjParam.nGamma = (int)eIMGADJ.GAMMA_OFF;
                }

                // The notification goes out after ParamChanged, so bound controls read the value
                // that has already been passed on.
                ParamChanged(TYPE_PARAM.ImgAdj, (int)TYPE_IMGADJ.Gamma, _ImgAdjParam);
                OnPropertyChanged("Gamma_On");
            }
        }

        private void UpdateGammaOn()
        {
            // Tests Gamma against zero rather than reading Gamma_On, and sets both radio buttons
            // explicitly so they always show opposite states.
            if (Gamma == 0)
            {
                rb_GammaOff.IsChecked = true;
                rb_GammaOn.IsChecked = false;
            }
            else 
            {
                rb_GammaOff.IsChecked = false;
                rb_GammaOn.IsChecked = true;
            }
        }

        /** GUIと連携しているプロパティ  B_GainLevel
         * ホワイトバランス　B調整
         * @param nohting
         * @return B_GainLevel
         */
        public int B_GainLevel
        {
            get { return _cameraParam.B_GainLevel; }
            set 
            {
                // Zero and negatives map to 0, and 255 and above map to 255, so the stored level
                // always stays within 0–255.
                if (value < 1)
                {
                    _cameraParam.B_GainLevel = 0;
                }
                else if(value >= 255)
                {
                    _cameraParam.B_GainLevel = 255;
                }
                else
                {
                    _cameraParam.B_GainLevel = value;
                }

                    // Sends the WB_Gain item with the whole _cameraParam, which carries both the B
                    // and R levels; R_GainLevel sends the same item id.
                    ParamChanged(TYPE_PARAM.Camera, (int)TYPE_CAMERA.WB_Gain, _cameraParam);

                OnPropertyChanged("B_GainLevel");

            }
        }

        /** GUIと連携しているプロパティ  R_GainLevel
         * ホワイトバランス　R調整
         * @param nohting
         * @return R_GainLevel
         */
        public int R_GainLevel
        {
            get { return _cameraParam.R_GainLevel; }
            set 
            {
                // Same 0–255 clamp as B_GainLevel.
                if (value < 1)
                {
                    _cameraParam.R_GainLevel = 0;
                }
                else if(value >= 255)
                {
                    _cameraParam.R_GainLevel = 255;
                }
                else
                {
                    _cameraParam.R_GainLevel = value;
                }

                    ParamChanged(TYPE_PARAM.Camera, (int)TYPE_CAMERA.WB_Gain, _cameraParam);

                OnPropertyChanged("R_GainLevel");

            }
        }

        /** 画面更新用
         * @param nothing
         * @return nothing
         */
        private void UpdateColorGain(){
            // Raises both notifications so the B and R bindings re-read _cameraParam after it has
            // been refreshed.
            OnPropertyChanged("B_GainLevel");
            OnPropertyChanged("R_GainLevel");
        }

        

        /** GUIと連携しているプロパティ  PaintLevelRed
         * ホワイトバランス　ペイントレベル
         * @param nohting
         * @return PaintLevelRed
         */
        public int PaintLevelRed
        {
            get { return _cameraParam.PaintLevelRed; }
            set 
            {
                // Clamps to −30..30, so out-of-range input is stored as the nearest limit. The
                // later notification makes the control show the clamped value instead of what was
                // typed.
                if (value < -30)
                {
                    _cameraParam.PaintLevelRed = -30;
                }
                else if (value > 30)
                {
                    _cameraParam.PaintLevelRed = 30;
                }
                else
                {
                    _cameraParam.PaintLevelRed = value;
                }

                    // Red and blue both send the WB_PaintLevel item with the whole _cameraParam.
                    ParamChanged(TYPE_PARAM.Camera, (int)TYPE_CAMERA.WB_PaintLevel, _cameraParam);
                OnPropertyChanged("PaintLevelRed");
            }
        }

        /** GUIと連携しているプロパティ  PaintLevelBlue
         * ホワイトバランス　ペイントレベル
         * @param nohting
         * @return PaintLevelBlue
         */
        public int PaintLevelBlue
        {
            get { return _cameraParam.PaintLevelBlue; }
            set 
            {
                // Same −30..30 clamp as PaintLevelRed.
                if (value < -30)
                {
                    _cameraParam.PaintLevelBlue = -30;
                }
                else if (value > 30)
                {
                    _cameraParam.PaintLevelBlue = 30;
                }
                else
                {
                    _cameraParam.PaintLevelBlue = value;
                }
                    ParamChanged(TYPE_PARAM.Camera, (int)TYPE_CAMERA.WB_PaintLevel, _cameraParam);

                OnPropertyChanged("PaintLevelBlue");
            }
        }


        /** GUIと連携している
         * カメラパラメータ系
         * シャッタースピードリストからシャッタースピード(枚/秒)となる
         * シャッタースピードのリスト番号を取得する、またはセットする
         * @param set:リスト番号
         * @return 現在のリスト番号
         */
        public int ShutSpeed
        {
            get
            {
                // Maps the raw Shutter value to the nearest row of shutter_tbl in column f60Hz,
                // assuming that column is ascending. Values below the first entry, or at or above
                // the last, return the first or last index.
                if (Shutter < shutter_tbl[0, f60Hz])
                    return 0;

                else if (Shutter >= shutter_tbl[shutter_tbl.GetLength(0) - 1, f60Hz])
                    return shutter_tbl.GetLength(0) - 1;

                int i;
                // Scans adjacent pairs for the one that brackets Shutter and returns the closer
                // row; on a tie (v1 == v2) the lower index wins. Example: with a column of 60,
                // 100, 250 and Shutter 180, i = 1 gives v1 = 80 and v2 = 70, so index 2 is
                // returned.
                for (i = 0; i < shutter_tbl.GetLength(0) - 1; i++)
                {
                    int v1 = Shutter - shutter_tbl[i, f60Hz];
                    int v2 = shutter_tbl[i + 1, f60Hz] - Shutter;

                    if (v1 >= 0 && v2 >= 0)
                    {
                        if (v1 > v2)
                            return (i + 1);
                        else
                            return i;
                    }
                }

                // Reached only when no pair brackets Shutter; i then equals the last index.
                return i;
            }
            set
            { 
                // The combo box is filled by SetupCameraShutter. Until that has run, the setter
                // ignores the index and leaves Shutter untouched.
                if (cb_ShutterSpeed.Items.Count <= 0)
                    return;

                int rate;

                // Out-of-range indexes clamp to the first or last row.
                if (value < 0)
                    rate = 0;
                else if (value >= shutter_tbl.GetLength(0))
                    rate = shutter_tbl.GetLength(0) - 1;
                else
                    rate = value;
                
                // Going through the Shutter property sends ParamChanged and notifies Shutter. The
                // stored value is therefore an exact entry from the active column.
                Shutter = shutter_tbl[rate, f60Hz];

                OnPropertyChanged("ShutSpeed");
            }
        }


        /** シャッタープルダウンの設定
         * @paran nothing
         * @return nothing
         */
        public void SetupCameraShutter()
        {
            // Rows are added in table order, so a combo index equals a shutter_tbl row index, as
            // ShutSpeed expects. The labels come from the f60Hz column in effect at call time and
            // do not follow later changes of f60Hz.
            cb_ShutterSpeed.Items.Clear();

            for (int i = 0; i < shutter_tbl.GetLength(0); i++)
            {
                cb_ShutterSpeed.Items.Add("1/" + shutter_tbl[i, f60Hz].ToString());
            }  
        }

        /** シャッタープルダウンの再設定
         * @paran nothing
         * @return nothing
         */
        public void ResetCameraShutterList()
        {
        }

        /** シャッタプルダウンの更新
         *  画面更新用
         * @paran nothing
         * @return nothing
         */
        public void UpdateCameraShutter()
        {
            // Makes the combo box re-run the ShutSpeed getter after Shutter or f60Hz has changed.
            OnPropertyChanged("ShutSpeed");
        }


        /** 出力設定：マルチ・シングルプロパティ
         * 出力 マルチ・シングル
         * @wparam Nothing
         * @return true:マルチ false:シングル
         */
        public bool MultiWindow
        {
            get 
            {
                // Only the stored value 1 reads as multi; any other value reads as single.
                if (_outputParam.MultiWindow != 1)
                    return false;
                
                return true;
            }
            set
            {
                // Stores exactly 1 or 0, so a value written here round-trips through the getter.
                _outputParam.MultiWindow = (value ? 1 : 0);


                ParamChanged(TYPE_PARAM.Output, (int)TYPE_OUTPUT.MultiWindow, _outputParam);

                OnPropertyChanged("MultiWindow");
            }
        }

        public void UpdateMultiWindow()
        {
            // Both buttons are assigned so the pair always shows opposite states, using the same
            // rule as the getter that only 1 means multi.
            rb_MultiWindow.IsChecked = (_outputParam.MultiWindow == 1);
            rb_SingleWindow.IsChecked = (_outputParam.MultiWindow != 1);
        }

        /** 出力設定：Flipプロパティ
         * 出力 Flip
         * @wparam Nothing
         * @return Flip
         */
        public OutputFlip Flip
        {
            get
            {
                return _outputParam.Flip;
            }
            set
            {
                _outputParam.Flip = value;

                // Instead of raising a property notification, this setter refreshes the radio
                // buttons directly through UpdateOutputFlip.
                ParamChanged(TYPE_PARAM.Output, (int)TYPE_OUTPUT.Flip, _outputParam);

                
                UpdateOutputFlip();
            }
        }
        
        /** 出力設定： 画面更新
         * 出力 Flip
         * @param Nothing
         * @return Nothing
         */
        public void UpdateOutputFlip()
        {
            // Checks only the matching button and relies on WPF radio-button grouping to clear the
            // others. A value outside the four listed cases leaves the buttons as they were.
            switch (Flip)
            {
                case OutputFlip.Normal:
                    rbFlipNormal.IsChecked = true;
                    break;

                case OutputFlip.Mirror:
                    rbFlipMirror.IsChecked = true;
                    break;

                case OutputFlip.UpsideDown:
                    rbFlipUD.IsChecked = true;
                    break;

                case OutputFlip.MirrorAndUpsideDown:
                    rbFlipMnUD.IsChecked = true;
                    break;
            }
        }


        /** 出力設定： WhiteBalanceプロパティ
         * 出力 WhiteBalance
         * @wparam Nothing
         * @return WhiteBalance
         */
        public OutputWB WhiteBalance
        {
            get
            {
                return _outputParam.WhiteBalance;
            }
            set
            {
                _outputParam.WhiteBalance = value;

                // As with Flip, the controls are refreshed directly by UpdateOutputWB rather than
                // through a notification.
                ParamChanged(TYPE_PARAM.Output, (int)TYPE_OUTPUT.WB, _outputParam);

                UpdateOutputWB();
            }
        }
        
        /** 出力設定： WhiteBalance画面更新
         * 出力 WhiteBalance
         * @param Nothing
         * @return Nothing
         */
        public void UpdateOutputWB()
        {
            // Each button is assigned explicitly. Manual and OnePush both show as the manual
            // button, and any other value leaves all four unchecked.
            rbWBAuto.IsChecked = (WhiteBalance == OutputWB.Auto);
            rbWBManual.IsChecked = (WhiteBalance == OutputWB.Manual || WhiteBalance == OutputWB.OnePush);
            rbWB3200K.IsChecked = (WhiteBalance == OutputWB.K3200);
            rbWB5600K.IsChecked = (WhiteBalance == OutputWB.K5600);
        }

        /** 出力設定： HDSDIMode プロパティ
         * 出力 HDSDIMode
         * @param Nothing
         * @return HDSDIMode
         */
        public int HDSDIMode
        {
            get
            {
                return _outputParam.HDSDIMode;
            }

            set
            {
                // Storing the mode also recalculates f60Hz and vFormat through UpdateOutputHDSDI,
                // so the shutter table column changes with it.
                _outputParam.HDSDIMode = value;

                ParamChanged(TYPE_PARAM.Output, (int)TYPE_OUTPUT.HSDIMode, _outputParam);

                UpdateOutputHDSDI();
            }
        }

        /// <summary>
        /// Wraps vFmt so that each write raises a notification; UpdateOutputHDSDI sets it from
        /// HDSDIMode.
        /// </summary>
        public int vFormat
        {
            get
            {
                return vFmt;
            }
            set
            {
                vFmt = value;

                OnPropertyChanged("vFormat");
            }
        }

        /** 出力設定： HDSDIMode 画面更新
         * 出力 HDSDIMode
         * @param Nothing
         * @return Nothing
         */
        public void UpdateOutputHDSDI()
        {
            // f60Hz is 1 for modes below 0x10 and for 0x20, and 0 otherwise; ShutSpeed and
            // SetupCameraShutter use it as the column index into shutter_tbl. For example, 0x11
            // gives 0, while 0x03 and 0x20 give 1. No ShutSpeed notification is raised here, so
            // the combo re-reads only after UpdateCameraShutter.
            f60Hz = (HDSDIMode < 0x10 || HDSDIMode == 0x20 ? 1 : 0);

            // Translates each listed mode to a vFormat number. Any mode not listed, such as 0x02,
            // yields 0.
            switch (HDSDIMode)
            {
                case 0x00:
                    vFormat = 1;
                    break;
                
                case 0x01:
                    vFormat = 2;
                    break;
                
                case 0x03:
                    vFormat = 5;
                    break;

                case 0x10:
                    vFormat = 7;
                    break;

                case 0x11:
                    vFormat = 8;
                    break;

                case 0x13:
                    vFormat = 10;
                    break;

                case 0x1A:
                    vFormat = 6;
                    break;

                case 0x20:
                    vFormat = 4;
                    break;

                default:
                    vFormat = 0;
                    break;
            }
        }

        public string Firm_Ver_Official
        {
            // Formats two bytes as two-digit uppercase hex joined by a dot, and the alignment of 0
            // adds no padding. For example, Main1 = 1 and Main2 = 0x2A give "01.2A". The three
            // properties below use the same pattern on other fields.
            get { return string.Format("{0,0:X2}.{1,0:X2}", _versionParam.Main1, _versionParam.Main2); }
        }
        public string Firm_Ver_Internal
        {
            get { return string.Format("{0,0:X2}.{1,0:X2}", _versionParam.Main3, _versionParam.Main4); }
        }
        public string Fpga_Ver
        {
            get { return string.Format("{0,0:X2}.{1,0:X2}", _versionParam.Fpga3, _versionParam.Fpga4); }
        }
        public string SubCPU_Ver
        {
            get { return string.Format("{0,0:X2}.{1,0:X2}", _versionParam.Pan3, _versionParam.Pan4); }
        }


        /**
         * 接続レンズ情報：レンズタイプ プロパティ
         * 接続レンズ情報 レンズタイプ
         * @wparam Nothing
         * @return LensType
         */
        public int LensType
        {
            get
            {
                return _lensParam.nLensType;

            }
            set
            {
                // Only the LensType notification is raised here. LensTypeName is recomputed from
                // LensType on each read.
                _lensParam.nLensType = value;

                ParamChanged(TYPE_PARAM.Lens, (int)TYPE_LENS.LensType, _lensParam);

                OnPropertyChanged("LensType");

            }
        }
        
        
         /**
          * 接続レンズ情報：レンズタイプ名 プロパティ
          * @wparam Nothing
          * @return LensTypeName
          */
        public string LensTypeName
        {
            get
            {
                // Each listed LensTypeId maps to its own message constant. Any other id returns an
                // empty string, so the bound text shows nothing.
                switch (LensType)
                {
                    case (int)LensTypeId.EF2x: return MESSAGE001;
                    case (int)LensTypeId.EF1_4x_STM: return MESSAGE002;
                    case (int)LensTypeId.CN7x17: return MESSAGE003;
                    case (int)LensTypeId.HJ22: return MESSAGE004;
                    case (int)LensTypeId.HJ15: return MESSAGE005;
                    case (int)LensTypeId.HJ15_LIVE: return MESSAGE006;
                }

                return "";
            }
        }

        /**
         * ネットワーク情報：IPアドレス(1) プロパティ
         * パラメータ設定［ネットワーク設定］IP1
         * @wparam Nothing
         * @return IP1
         */
        public int IP1
        {
            get
            {
                return _netWorkParam.nIP1;
            }

            set
            {

                // Stores the octet without a range check and without calling ParamChanged; the
                // whole network block is sent only when setNetWork runs.
                _netWorkParam.nIP1 = value;

                /* すぐ反映させると通信切れたときに困る。 */
                OnPropertyChanged("IP1");
            }
        }

        /**
         * ネットワーク情報：IPアドレス(2) プロパティ
         * パラメータ設定［ネットワーク設定］IP2
         * @wparam Nothing
         * @return IP2
         */
        public int IP2
        {
            get
            {
                return _netWorkParam.nIP2;
            }

            set
            {
                // Like IP1, this value is held locally until setNetWork sends it.
                _netWorkParam.nIP2 = value;
                OnPropertyChanged("IP2");
            }
        }

        /**
         * ネットワーク情報：IPアドレス(3) プロパティ
         * パラメータ設定［ネットワーク設定］IP3
         * @wparam Nothing
         * @return IP3
         */
        public int IP3
        {
            get
            {
                return _netWorkParam.nIP3;
            }

            set
            {
                _netWorkParam.nIP3 = value;
                OnPropertyChanged("IP3");


            }
        }

        /**
         * ネットワーク情報：IPアドレス(4) プロパティ
         * パラメータ設定［ネットワーク設定］IP4
         * @wparam Nothing
         * @return IP4
         */
        public int IP4
        {
            get
            {
                return _netWorkParam.nIP4;
            }

            set
            {
                _netWorkParam.nIP4 = value;
                OnPropertyChanged("IP4");
            }
        }


        /**
         * ネットワーク情報：サブネット(1) プロパティ
         * パラメータ設定［ネットワーク設定］Subnet1
         * @wparam Nothing
         * @return Subnet1
         */
        public int Subnet1
        {
            get
            {
                return _netWorkParam.nSubnet1;
            }

            set
            {
                // Subnet octets follow the same rule: they are stored and notified here, and sent
                // only by setNetWork.
                _netWorkParam.nSubnet1 = value;
                OnPropertyChanged("Subnet1");
            }
        }

        /**
         * ネットワーク情報：サブネット(2) プロパティ
         * パラメータ設定［ネットワーク設定］Subnet2
         * @wparam Nothing
         * @return Subnet2
         */
        public int Subnet2
        {
            get
            {
                return _netWorkParam.nSubnet2;
            }

            set
            {
                _netWorkParam.nSubnet2 = value;
                OnPropertyChanged("Subnet2");
            }
        }

        /**
         * ネットワーク情報：サブネット(3) プロパティ
         * パラメータ設定［ネットワーク設定］Subnet3
         * @wparam Nothing
         * @return Subnet3
         */
        public int Subnet3
        {
            get
            {
                return _netWorkParam.nSubnet3;
            }

            set
            {
                _netWorkParam.nSubnet3 = value;
                OnPropertyChanged("Subnet3");
            }
        }

        /**
         * ネットワーク情報：サブネット(4) プロパティ
         * パラメータ設定［ネットワーク設定］Subnet4
         * @wparam Nothing
         * @return Subnet4
         */
        public int Subnet4
        {
            get
            {
                return _netWorkParam.nSubnet4;
            }

            set
            {
                _netWorkParam.nSubnet4 = value;
                OnPropertyChanged("Subnet4");
            }
        }


        /**
         * ネットワーク情報：ゲートウェイ(1) プロパティ
         * パラメータ設定［ネットワーク設定］Gateway1
         * @wparam Nothing
         * @return Gateway1
         */
        public int Gateway1
        {
            get
            {
                return _netWorkParam.nGateway1;
            }

            set
            {
                // Gateway octets are also held until setNetWork sends the whole block.
                _netWorkParam.nGateway1 = value;
                OnPropertyChanged("Gateway1");
            }
        }

        /**
         * ネットワーク情報：ゲートウェイ(2) プロパティ
         * パラメータ設定［ネットワーク設定］Gateway2
         * @wparam Nothing
         * @return Gateway2
         */
        public int Gateway2
        {
            get
            {
                return _netWorkParam.nGateway2;
            }

            set
            {
                _netWorkParam.nGateway2 = value;
                OnPropertyChanged("Gateway2");
            }
        }

        /**
         * ネットワーク情報：ゲートウェイ(3) プロパティ
         * パラメータ設定［ネットワーク設定］Gateway3
         * @wparam Nothing
         * @return Gateway3
         */
        public int Gateway3
        {
            get
            {
                return _netWorkParam.nGateway3;
            }

            set
            {
                _netWorkParam.nGateway3 = value;
                OnPropertyChanged("Gateway3");
            }
        }

        /**
         * ネットワーク情報：ゲートウェイ(4) プロパティ
         * パラメータ設定［ネットワーク設定］Gateway4
         * @wparam Nothing
         * @return Gateway4
         */
        public int Gateway4
        {
            get
            {
                return _netWorkParam.nGateway4;
            }

            set
            {
                _netWorkParam.nGateway4 = value;
                OnPropertyChanged("Gateway4");
            }
        }


        /**
         * ネットワーク情報：MACアドレス(1) プロパティ
         * パラメータ設定［ネットワーク設定］Mac1
         * @wparam Nothing
         * @return Mac1
         */
        public string Mac1
        {
            get
            {
                // X2 renders the value as two uppercase hex digits, so 10 shows as "0A" and 255 as
                // "FF".
                return  string.Format("{0:X2}", _netWorkParam.nMac1);
            }

            set
            {
                // Parses the text as base 16, so "0A" and "a" both store 10. Input is not limited
                // to two digits, so "1FF" stores 511. Text that is not hex makes Convert.ToInt32
                // throw FormatException before the assignment, leaving the previous value in
                // place.
                _netWorkParam.nMac1 = Convert.ToInt32(value, 16);
                OnPropertyChanged("Mac1");
            }
        }

        /**
         * ネットワーク情報：MACアドレス(2) プロパティ
         * パラメータ設定［ネットワーク設定］Mac2
         * @wparam Nothing
         * @return Mac2
         */
        public string Mac2
        {
            get
            {
                return string.Format("{0:X2}", _netWorkParam.nMac2);
            }

            set
            {
                // Same hex parsing and error behaviour as Mac1.
                _netWorkParam.nMac2 = Convert.ToInt32(value, 16);
                OnPropertyChanged("Mac2");
            }
        }


        /**
         * ネットワーク情報：MACアドレス(3) プロパティ
         * パラメータ設定［ネットワーク設定］Mac3
         * @wparam Nothing
         * @return Mac3
         */
        public string Mac3
        {
            get
            {
                return string.Format("{0:X2}", _netWorkParam.nMac3);
            }

            set
            {
                _netWorkParam.nMac3 = Convert.ToInt32(value, 16);
                OnPropertyChanged("Mac3");
            }
        }

        /**
         * ネットワーク情報：MACアドレス(4) プロパティ
         * パラメータ設定［ネットワーク設定］Mac4
         * @wparam Nothing
         * @return Mac4
         */
        public string Mac4
        {
            get
            {
                return string.Format("{0:X2}", _netWorkParam.nMac4);
            }

            set
            {
                _netWorkParam.nMac4 = Convert.ToInt32(value, 16);
                OnPropertyChanged("Mac4");
            }
        }

        /**
         * ネットワーク情報：MACアドレス(5) プロパティ
         * パラメータ設定［ネットワーク設定］Mac5
         * @wparam Nothing
         * @return Mac5
         */
        public string Mac5
        {
            get
            {
                return string.Format("{0:X2}", _netWorkParam.nMac5);
            }

            set
            {
                _netWorkParam.nMac5 = Convert.ToInt32(value, 16);
                OnPropertyChanged("Mac5");
            }
        }

        
        /**
         * ネットワーク情報：MACアドレス(6) プロパティ
         * パラメータ設定［ネットワーク設定］Mac6
         * @wparam Nothing
         * @return Mac6
        */
        public string Mac6
        {
            get
            {
                return string.Format("{0:X2}", _netWorkParam.nMac6);
            }

            set
            {
                _netWorkParam.nMac6 = Convert.ToInt32(value, 16);
                OnPropertyChanged("Mac6");
            }
        }


        /**
         * ネットワーク情報：ポート に関するプロパティ
         * パラメータ設定［ネットワーク設定］Port
         * @wparam Nothing
         * @return Port
         */
        public int Port
        {
            get
            {
                return _netWorkParam.nPort;
            }

            set
            {
                // Stored and notified only; the port goes out with the rest of the network block
                // when setNetWork runs.
                _netWorkParam.nPort = value;
                OnPropertyChanged("Port");
                
            }
        }

        public void setNetWork()
        {
            // Sends the entire _netWorkParam in one call tagged with the IP1 item id. The
            // addresses, MAC bytes and port edited through the properties above therefore go out
            // together.
            ParamChanged(TYPE_PARAM.Network, (int)TYPE_NW.IP1, _netWorkParam);
        }

        /** フリーズ設定プロパティ
          * @param なし
          * @return 今の設定
          */
        public int FREEZ
        {
            get
            {
                return _FreezParam.nFreez;
            }
            set
            {
                _FreezParam.nFreez = value;

                // Sends the freeze setting without raising a notification; the radio buttons are
                // refreshed separately by UpdateFreez.
                ParamChanged(TYPE_PARAM.Freez, (int)TYPE_FREEZ.Freez, _FreezParam);
            }
        }

        /** フリーズ設定プロパティの更新
         * @param なし
         * @return なし
         */
        public void UpdateFreez()
        {
            // Only 1 counts as frozen, and any other value checks the off button. Only one button
            // is set, relying on radio grouping to clear the other.
            if (FREEZ == 1)
                rb_Freeze_On.IsChecked = true;
            else
                rb_Freeze_Off.IsChecked = true;
        }


        //  Photometory
        public int Photometory
        {
            get
            {
                return _PhotometoryParam.nMode;
            }
            set
            {
                // Sends only when the mode actually changes, so repeated writes of the same value
                // do not call ParamChanged again.
                if (_PhotometoryParam.nMode != value)
                {
                    _PhotometoryParam.nMode = value;
                    ParamChanged(TYPE_PARAM.Photometory, (int)TYPE_PHOTOMETORY.Mode, _PhotometoryParam);
                }
            }
        }
        public byte alcMaskPosH
        {
            get
            {
                return _PhotometoryParam.nPosH;
            }
            set
            {
                // Only updates _PhotometoryParam; this setter makes no ParamChanged call. The
                // equality test turns a repeated value into a no-op.
                if (_PhotometoryParam.nPosH != value)
                {
                    _PhotometoryParam.nPosH = value;
                }
            }
        }
        public byte alcMaskPosV
        {
            get
            {
                return _PhotometoryParam.nPosV;
            }
            set
            {
                // Same as alcMaskPosH, for the vertical position.
                if (_PhotometoryParam.nPosV != value)
                {
                    _PhotometoryParam.nPosV = value;
                }
            }
        }

        public void UpdatePhotometory()
        {
            // SPOT_SS is the only mode that checks its own button and refreshes the manual mask
            // through UpdateManualMask. Every other mode falls through to rb_MaskN.
            switch (Photometory)
            {
                case (int)PHOTO_MODE.SPOT_SS:
                    rb_MaskSS.IsChecked = true;
                    UpdateManualMask();
                    break;

                default:
                    rb_MaskN.IsChecked = true;
                    break;
            }
            
            // Raised for every mode so that anything bound to SpotAreaVisibility re-evaluates
            // after the mode display changes.
            OnPropertyChanged("SpotAreaVisibility");
        }

        /* パンチルトズームRemote PanTiltZoom */
        public void UpdatePuma()
        {
            // Bit 0 of nIO drives the tally radio buttons; the other bits are not used here.
            if ( (_PumaParam.nIO & 0x01) != 0 ) {
                rb_PumaTallyOn.IsChecked = true;
            } else {
                rb_PumaTallyOff.IsChecked = true;
            }

            // PumaCmdNew selects where the speeds come from: the separate speed fields of
            // _PumaSpeedParam, or bits packed into the axis values of _PumaParam.
            if (PumaCmdNew)
            {
                ucPumaRollSpeed.Value = _PumaSpeedParam.nRollSpeed;
                ucPumaTiltSpeed.Value = _PumaSpeedParam.nTiltSpeed;
                ucPumaPanSpeed.Value = _PumaSpeedParam.nPanSpeed;
            } else {
                // In C#, >> binds tighter than &, so each value is shifted right by 4 and then
                // masked with PumaSpeedMaskOld, dropping the low four bits.
                ucPumaRollSpeed.Value = (_PumaParam.nRoll >> 4 & PumaSpeedMaskOld);
                ucPumaTiltSpeed.Value = (_PumaParam.nTilt >> 4 & PumaSpeedMaskOld);
                ucPumaPanSpeed.Value = (_PumaParam.nPan >> 4 & PumaSpeedMaskOld);
            }
            
            // A box is checked only when every bit of its flag is present in nCtrlMode, so zoom
            // and angle can both be checked at once.
            cb_PumaCtrlZoom.IsChecked = ((_PumaCtrlModeParam.nCtrlMode & (int)eCtrlMode.PumaCtrlZoom) == (int)eCtrlMode.PumaCtrlZoom);
            cb_PumaCtrlAngle.IsChecked = ((_PumaCtrlModeParam.nCtrlMode & (int)eCtrlMode.PumaCtrlAngle) == (int)eCtrlMode.PumaCtrlAngle);
        }

        /* 現在値の Update */
        public void UpdateCurrentPuma()
        {
            // Raised on every current-value update, before the status decode, so the tally colour
            // binding refreshes together with the labels.
            OnPropertyChanged("elpsTallyColor");
            // These flags record which axes are still initializing, so their positions show "-"
            // instead of a number.
            bool bPanInit = false, bTiltInit = false, bRollInit = false;


            // nStatus packs three 2-bit fields: bits 5–4 for pan, 3–2 for tilt and 1–0 for roll,
            // each read as 0 Initializing, 1 Stop, 2 Moving or 3 Limit. Example: 0x26 is binary
            // 100110, which gives pan Moving, tilt Stop and roll Moving. Each field is masked to
            // two bits, so the four cases cover every value and every label is set.
            switch ((_PumaCurrentParam.nStatus & 0x30) >> 4)
            {
                case 0x00:
                    ucPumaPanStatus.Content = "Initializing";
					bPanInit = true;
                    break;
                case 0x01:
                    ucPumaPanStatus.Content = "Stop";
                    break;
                case 0x02:
                    ucPumaPanStatus.Content = "Moving";
                    break;
                case 0x03:
                    ucPumaPanStatus.Content = "Limit";
                    break;
            }


            // The 0xC mask isolates bits 3–2, and the shift brings them down to 0–3.
            switch ((_PumaCurrentParam.nStatus & 0xC) >> 2)
            {
                case 0x00:
                    ucPumaTiltStatus.Content = "Initializing";
					bTiltInit = true;
                    break;
                case 0x01:
                    ucPumaTiltStatus.Content = "Stop";
                    break;
                case 0x02:
                    ucPumaTiltStatus.Content = "Moving";
                    break;
                case 0x03:
                    ucPumaTiltStatus.Content = "Limit";
                    break;
            }


            // The roll field already sits in the low two bits, so no shift is needed.
            switch (_PumaCurrentParam.nStatus & 0x3)
            {
                case 0x00:
                    ucPumaRollStatus.Content = "Initializing";
					bRollInit = true;
                    break;
                case 0x01:
                    ucPumaRollStatus.Content = "Stop";
                    break;
                case 0x02:
                    ucPumaRollStatus.Content = "Moving";
                    break;
                case 0x03:
                    ucPumaRollStatus.Content = "Limit";
                    break;
            }

            // When rb_Pos is checked, the raw step counts are shown; otherwise each count is
            // converted to an angle using the motor parameters.
            if (rb_Pos.IsChecked == true)
            {
                ucPumaPanPos.Content = bPanInit ? "-" : _PumaCurrentParam.nPanPos.ToString();
                ucPumaTiltPos.Content = bTiltInit ? "-" : _PumaCurrentParam.nTiltPos.ToString();
                ucPumaRollPos.Content = bRollInit ? "-" : _PumaCurrentParam.nRollPos.ToString();
            }
            else
            {
                // The count is cast to float first, so the whole expression is float arithmetic:
                // position × step angle ÷ gear ratio ÷ 1000. Example: 2000 steps with step angle
                // 18 and ratio 1 give 36.0. A zero gear ratio yields Infinity or NaN rather than
                // an exception.
                float fPanPos = (float)_PumaCurrentParam.nPanPos * _PumaMotorParam.nPanStepAngle / _PumaMotorParam.nPanGearRatio / 1000.0f;
                float fTiltPos = (float)_PumaCurrentParam.nTiltPos * _PumaMotorParam.nTiltStepAngle / _PumaMotorParam.nTiltGearRatio / 1000.0f;
                float fRollPos = (float)_PumaCurrentParam.nRollPos * _PumaMotorParam.nRollStepAngle / _PumaMotorParam.nRollGearRatio / 1000.0f;

                // F1 rounds to one decimal place for display.
                ucPumaPanPos.Content = bPanInit ? "-" : fPanPos.ToString("F1");
                ucPumaTiltPos.Content = bTiltInit ? "-" : fTiltPos.ToString("F1");
                ucPumaRollPos.Content = bRollInit ? "-" : fRollPos.ToString("F1");
            }
        }
    }
}
