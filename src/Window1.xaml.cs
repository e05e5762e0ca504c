/*
 * Runs a camera setup window that connects through AlbaLib, checks the model, copies every
 * parameter group into private parameter objects and exposes them to XAML bindings through
 * INotifyPropertyChanged. ConnectAndRetrieveParams opens the link, retries a Version read, reads
 * the model name, rejects anything but MEC5000, reads the remaining groups, enables the tabs and
 * then calls UpdateAllParameters. UpdateAllParameters sets control ranges, refreshes each group
 * and raises change notifications. init_flag stays false from the start of a connect until that
 * refresh ends. A one-shot threading timer polls system and channel info on a worker thread and
 * passes the notifications to the UI thread through the Dispatcher. Zoom speed and direction are
 * kept in _LensCtrlParam and sent through ParamChanged, while Disconnect disables the tabs and
 * resets the shutter lists.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.ComponentModel;
using System.Threading;

namespace SyvoTor
{
    /// <summary>
    /// Window1.xaml에 대한 상호 작용 논리
    /// </summary>

    public partial class Window1 : System.Windows.Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Raises PropertyChanged only when a handler is attached, so a call made before any
        /// binding subscribes does nothing.
        /// </summary>
        void OnPropertyChanged(string property) { if (null != _PropertyChanged) _PropertyChanged(this, new PropertyChangedEventArgs(property)); }

        //********************
        //* version
        //********************
        String AppVersion = "Ver.0.1.06";

        //********************
        //* camera
        //********************
        int f60Hz = 1;

        /// <summary>
        /// 22 rows of two values each, so GetLength(0) is 22 and GetLength(1) is 2.
        /// </summary>
        int[,] shutter_tbl = new int[,] { { 1, 1 }, { 2, 2 }, { 3, 4 }, { 6, 8 }, { 12, 15 }, { 25, 30 }, { 50, 60 }, { 75, 90 }, { 100, 100 }, { 120, 125 }, { 150, 180 }, { 215, 250 }, { 300, 350 }, { 425, 500 }, { 600, 725 }, { 1000, 1000 }, { 1250, 1500 }, { 1750, 2000 }, { 2500, 3000 }, { 3500, 4000 }, { 6000, 6000 }, { 10000, 10000 } };
        int[,] shutterL_tbl = new int[,] { { 1, 1 }, { 2, 2 }, { 3, 4 }, { 6, 8 }, { 12, 15 }, { 25, 30 }, { 50, 60 }, { 75, 90 }, { 100, 100 }, { 120, 125 }, { 150, 180 }, { 215, 250 }, { 300, 350 }, { 425, 500 }, { 600, 725 }, { 1000, 1000 }, { 1250, 1500 }, { 1750, 2000 }, { 2500, 3000 }, { 3500, 4000 }, { 6000, 6000 }, { 10000, 10000 } };
        /// <summary>
        /// Holds the same rows as shutter_tbl starting from the {25, 30} row, 17 rows in all, with
        /// the first five rows left out.
        /// </summary>
        int[,] shutterH_tbl = new int[,] { { 25, 30 }, { 50, 60 }, { 75, 90 }, { 100, 100 }, { 120, 125 }, { 150, 180 }, { 215, 250 }, { 300, 350 }, { 425, 500 }, { 600, 725 }, { 1000, 1000 }, { 1250, 1500 }, { 1750, 2000 }, { 2500, 3000 }, { 3500, 4000 }, { 6000, 6000 }, { 10000, 10000 } };
        /// <summary>
        /// 14 entries: 0 and then 5 through 17, where the last entry equals the IrisPositionMax
        /// that UpdateAllParameters sets.
        /// </summary>
        int[] iris_tbl = new int[] { 0, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17 };

        //********************
        //* Title
        //********************
        String MESSAGE001 = "CS Mount(AI)";
        String MESSAGE002 = "CS Mount(MI)";
        String MESSAGE003 = "C Mount(AI)";
        String MESSAGE004 = "C Mount(MI)";

        String MESSAGE005 = "Zoom Lens(20x)";
        String MESSAGE006 = "Zoom Lens(12x)";
        
        /// <summary>
        /// Keeps "Unknown" until ConnectAndRetrieveParams joins the model name parts, for example
        /// "MEC", "5000" and "X" give "MEC-5000X", which is shown in the title and in the error
        /// message.
        /// </summary>
        String ModelName = "Unknown";

        //********************
        //* library
        //********************
        public AlbaLib _AlbaLib = new AlbaLib();

        //********************
        //* CCU info
        //********************
        int InfoTimerIntervalMS = 1000; // 1 second
        // Lens
        private LensCtrlParam _LensCtrlParam = new LensCtrlParam();

        //********************
        //* Lens
        //********************
        public bool ZoomSliderInterlock = true;
        /// <summary>
        /// All three slider interlocks are set back to true at the end of UpdateAllParameters on
        /// every connect.
        /// </summary>
        public bool FocusSliderInterlock = true;
        public bool IrisSliderInterlock = true;
        int LensTimerIntervalMS = 1000; // 1 second
        /// <summary>
        /// These start at -1, so they differ from any non-negative setting that is compared with
        /// them later.
        /// </summary>
        int prev_IrisSpeed = -1;
        int prev_FocusAuto = -1;
        /// <summary>
        /// Starts true and is set to true again at the end of UpdateAllParameters after each
        /// connect.
        /// </summary>
        bool Update_LensParam = true;
        int prev_FocusAutoMode = -1;

        //********************
        //* IR_CUT_FILTER
        //********************
        private IR_CUT_FILTER_Param _irCutFilterParam = new IR_CUT_FILTER_Param();

        //********************
        //* CH_Info
        //********************
        private CH_Info_Param _CH_Info_Param = new CH_Info_Param();

        //********************
        //* Sys_Info
        //********************
        private Sys_Info_Param _Sys_Info_Param = new Sys_Info_Param();

        //********************
        //* CCU_Info
        //********************
        private CCU_Info_Param _CCU_Info_Param = new CCU_Info_Param();

        //********************
        //* PTR
        //********************
        int PtrTimerIntervalMS = 500; // 0.5 second
        int prevTabIndex = -1;

        //********************
        //* save, load
        //********************
        private object _lockChangeParam = new object();
        private object _lockSetParam = new object();

        // handle the transaction that the data are changed after sending data. (it means that it needs to re-write).
        int[] _flagsChanged = new int[68];

        /// <summary>
        /// Each group object is created with defaults so that the `??` fallbacks in
        /// ConnectAndRetrieveParams always have a non-null object to keep when a GetParam read
        /// returns null.
        /// </summary>
        private CameraParam _cameraParam = new CameraParam();
        private OutputParam _outputParam = new OutputParam();
        private VersionParam _versionParam = new VersionParam();
        private LensParam _lensParam = new LensParam();
        private NetWorkParam _netWorkParam = new NetWorkParam();

        //********************
        //* Freez
        //********************
        private Freez_Param _FreezParam = new Freez_Param();

        //********************
        //* Photometory
        //********************
        private Photometory_Param _PhotometoryParam = new Photometory_Param();

        //********************
        //* puma
        //********************
        private Puma_Param _PumaParam = new Puma_Param();
        /// <summary>
        /// The pan-tilt groups follow the same rule: a failed read keeps the object already held
        /// here.
        /// </summary>
        private PumaSpeed_Param _PumaSpeedParam = new PumaSpeed_Param();
        private PumaCtrlMode_Param _PumaCtrlModeParam = new PumaCtrlMode_Param();
        private PumaPreset_Param _PumaPresetParam = new PumaPreset_Param();
        private PumaPosMove_Param _PumaPosMoveParam = new PumaPosMove_Param();
        private PumaMotor_Param _PumaMotorParam = new PumaMotor_Param();
        private PumaCurrent_Param _PumaCurrentParam = new PumaCurrent_Param();


        //****************
        //*Photometory2
        //****************
        Brush[] AlcManualMaskArea = new Brush[AlcManualMaskAreaNum];

        //********************
        //* OSD Mode
        //********************
        private OsdMode_Param _OsdModeParam = new OsdMode_Param();

        //********************
        //* Misc
        //********************
        private ImgAdj_Param _ImgAdjParam = new ImgAdj_Param();
        /// <summary>
        /// ConnectAndRetrieveParams reads the model name group before the camera and output groups,
        /// so an unsupported model is rejected before those reads.
        /// </summary>
        private ModelName_Param _ModelNameParam = new ModelName_Param();
        private Scene_Param _SceneParam = new Scene_Param();
        private Out_Pattern_Param _VidPatternParam = new Out_Pattern_Param();

        // Alc
        private ALC_Mode_Param _ALCModeParam = new ALC_Mode_Param();
        /// <summary>
        /// UpdateAllParameters writes these same values, 128 and 255, again on each connect.
        /// </summary>
        private decimal ALC_center = 128;
        private decimal ALC_maximum = 255;

        private ALC_Level_Param _ALCLevelParam = new ALC_Level_Param();
        private WB_Time_Param _WBTimeParam = new WB_Time_Param();
        private EEPROM_Param _EEPROM_Param = new EEPROM_Param();

        private bool PumaCmdNew = true;

        /// <summary>
        /// The four greys are fully opaque and grow darker, from 243 down to 205 per channel, and
        /// the last three colours are pinks.
        /// </summary>
        public System.Windows.Media.Color color1 = System.Windows.Media.Color.FromArgb(255, 243, 243, 243);
        public System.Windows.Media.Color color2 = System.Windows.Media.Color.FromArgb(255, 235, 235, 235);
        public System.Windows.Media.Color color3 = System.Windows.Media.Color.FromArgb(255, 221, 221, 221);
        public System.Windows.Media.Color color4 = System.Windows.Media.Color.FromArgb(255, 205, 205, 205);
        public System.Windows.Media.Color color5 = System.Windows.Media.Colors.LightPink;
        public System.Windows.Media.Color color6 = System.Windows.Media.Colors.Pink;
        public System.Windows.Media.Color color7 = System.Windows.Media.Colors.HotPink;
        public LinearGradientBrush lgNormBrush = new LinearGradientBrush();
        public LinearGradientBrush lgSelBrush = new LinearGradientBrush();

        private PumaMnt_Param _PumaMntParam = new PumaMnt_Param();


        // Led
        private Led_Param _LedParam = new Led_Param();

        // ColAdjust
        private ColAdjust_Param _ColAdjustParam = new ColAdjust_Param();

        private byte[] EepData = new byte[16];


        /// <summary>
        /// Sets up the UI before any connection. The tabs stay disabled until a connect succeeds,
        /// and the timers are created here but not started.
        /// </summary>
        public Window1()
        {
            InitializeComponent();

            // Binding paths inside myGrid resolve against this window's properties and change
            // notifications.
            myGrid.DataContext = this;
            

            //********************
            //* Version
            //********************
            Title += AppVersion;

            // The base title with the version is kept here so that each connect builds "[ Connect
            // to … ]" from it, and titles do not stack up over repeated connects.
            _Title = Title;

            //********************
            //* tabCtrl
            //********************
            tabCtrl.IsEnabled = false;
            // The first tab is preselected while the tab control is still disabled.
            tabCtrl.SelectedIndex = 0;


            //********************
            //* Network Menu
            //********************
            MenuNetWork.Visibility = System.Windows.Visibility.Hidden;

            //********************
            //* Scene
            //********************
            tabScene.Visibility = System.Windows.Visibility.Collapsed;

            //********************
            //* Misc
            //********************
            lb_BuildDataTitle.Visibility = System.Windows.Visibility.Collapsed;
            // The build date label and its title stay collapsed, so they take no layout space.
            lb_BuildData.Visibility = System.Windows.Visibility.Collapsed;

            //***********************
            //* Puma
            //***********************
            gb_cur_preset.Visibility = System.Windows.Visibility.Collapsed;
            // The preset and speed groups are collapsed, while the hold button below is only
            // Hidden and so still keeps its layout space.
            gb_preset_info.Visibility = System.Windows.Visibility.Collapsed;
            gb_SetSpeed.Visibility = System.Windows.Visibility.Collapsed;
            gb_ZoomFocus.Visibility = System.Windows.Visibility.Collapsed;
            btn_puma_move_hold.Visibility = System.Windows.Visibility.Hidden;

            //********************
            //* Lens
            //********************
            ucZoomSpeed.Minimum = 1;
            // The speed boxes start at 1, which matches the ZoomSpeed setter that raises 0 or
            // negative values to 1.
            ucFocusSpeed.Minimum = 1;
            ucPumaPanSpeed.Minimum = 1;
            ucPumaTiltSpeed.Minimum = 1;
            ucPumaRollSpeed.Minimum = 1;


            //***************
            //* ALC
            //***************
            sl_ALC_Level.slider1.Ticks = new System.Windows.Media.DoubleCollection { 0 };
            // Each of these sliders gets one tick mark at a reference value, drawn above or left
            // of the track, for example 0 for the ALC level and 0.45 for gamma.
            sl_ALC_Level.slider1.TickPlacement = System.Windows.Controls.Primitives.TickPlacement.TopLeft;

            //***************
            //* Gamma Level
            //***************
            sl_Gamma_Level.slider1.Ticks = new System.Windows.Media.DoubleCollection { 0.45 };
            sl_Gamma_Level.slider1.TickPlacement = System.Windows.Controls.Primitives.TickPlacement.TopLeft;

            //***************
            //* Enhancer
            //***************
            sl_Brightness.slider1.Ticks = new System.Windows.Media.DoubleCollection { 0 };
            sl_Brightness.slider1.TickPlacement = System.Windows.Controls.Primitives.TickPlacement.TopLeft;
            sl_RedShift.slider1.Ticks = new System.Windows.Media.DoubleCollection { 0 };
            sl_RedShift.slider1.TickPlacement = System.Windows.Controls.Primitives.TickPlacement.TopLeft;
            sl_BlueShift.slider1.Ticks = new System.Windows.Media.DoubleCollection { 0 };
            sl_BlueShift.slider1.TickPlacement = System.Windows.Controls.Primitives.TickPlacement.TopLeft;

            //***************
            //* Misc
            //***************
            sl_RGain.slider1.Ticks = new System.Windows.Media.DoubleCollection { 512 };
            sl_RGain.slider1.TickPlacement = System.Windows.Controls.Primitives.TickPlacement.TopLeft;
            sl_BGain.slider1.Ticks = new System.Windows.Media.DoubleCollection { 512 };
            sl_BGain.slider1.TickPlacement = System.Windows.Controls.Primitives.TickPlacement.TopLeft;

            // The tick is placed at 100 here, and UpdateAllParameters moves it to 50 for MEC5000.
            sl_Enhance.slider1.Ticks = new System.Windows.Media.DoubleCollection { 100 };
            sl_Enhance.slider1.TickPlacement = System.Windows.Controls.Primitives.TickPlacement.TopLeft;

            sl_FAW.slider1.Ticks = new System.Windows.Media.DoubleCollection { 128 };
            sl_FAW.slider1.TickPlacement = System.Windows.Controls.Primitives.TickPlacement.TopLeft;

            // The chroma slider gets a single tick at 182.
            sl_Chroma.slider1.Ticks = new System.Windows.Media.DoubleCollection { 182 };
            sl_Chroma.slider1.TickPlacement = System.Windows.Controls.Primitives.TickPlacement.TopLeft;


            //***************
            // Button Color
            //***************
            SetupButtonColor();

            LensTimerInit();
            PtrTimerInit();
            // InfoTimerInit leaves its timer disarmed, so no info polling happens until
            // InfoTimerStart is called.
            InfoTimerInit();
        }

        /// <summary>
        /// Returns the library's disconnect result when a link was open, and true when nothing was
        /// connected.
        /// </summary>
        public bool Disconnect()
        {
            if (_IsConnect == true)
            {
                bool ret = _AlbaLib.Disconnect();
                // The connection and init flags are cleared before the UI is touched, so the
                // handlers that the reset below fires see a disconnected state.
                _IsConnect = false;
                init_flag = false;
                // The controls are only touched once the grid has loaded.
                if (myGrid.IsLoaded == true)
                {
                    if (tabCtrl != null)
                    {
                        int _tabIndex = tabCtrl.SelectedIndex;

                        tabCtrl.IsEnabled = false;

                        // Moving the selection to -1 and then back to the saved index changes
                        // SelectedIndex twice, so selection handlers run again for the same tab.
                        tabCtrl.SelectedIndex = -1;
                        tabCtrl.SelectedIndex = _tabIndex;

                        // Bindings on SpotAreaVisibility re-read it now that the connection state
                        // has changed.
                        OnPropertyChanged("SpotAreaVisibility");
                        ResetCameraShutterList();
                        ResetShutterHList();
                        ResetShutterLList();
                    }

                    if (label16 != null)
                    {
                        label16.Content = "";
                    }
                    
                    if (MenuNetWork != null)
                    {
                        // The network menu is hidden again, as in the constructor.
                        // ConnectAndRetrieveParams shows it only on non-LAN links.
                        MenuNetWork.Visibility = System.Windows.Visibility.Hidden;
                    }
                }

                return ret;
            }
            return true;
        }

        /// <summary>
        /// Only acts for MEC5000 and returns without touching any control otherwise. Control ranges
        /// are set first, then each group is refreshed, then notifications are raised, and only
        /// then is init_flag set.
        /// </summary>
        public void UpdateAllParameters()
        {
            // For MEC5000
            if (cam_type != Camera_Type.MEC5000)
                return;

            myZoomPos.slider1.TickPlacement = System.Windows.Controls.Primitives.TickPlacement.TopLeft;
            // Ten zoom ticks are set, and the last one equals ZoomPositionMax, 22976.
            myZoomPos.slider1.Ticks = new System.Windows.Media.DoubleCollection { 6512, 11103, 13252, 14639, 15646, 
                16384, 18032, 19680, 21328, 22976 };

            // The iris ticks run from 5 to 17, and 17 equals IrisPositionMax.
            myIrisPos2.slider1.Ticks = new System.Windows.Media.DoubleCollection { 5,6,8,10,12,14,16,17 };
            myIrisPos2.slider1.TickPlacement = System.Windows.Controls.Primitives.TickPlacement.TopLeft;

            myIrisPos.slider1.Ticks = new System.Windows.Media.DoubleCollection { 5, 6, 8, 10, 12, 14, 16, 17 };
            myIrisPos.slider1.TickPlacement = System.Windows.Controls.Primitives.TickPlacement.TopLeft;

            ALC_minimum = 0;
            ALC_center = 128;
            ALC_maximum = 255;


            // The label text matches the maximum of 255 set just below.
            lb_RGain.Content = "0 - 255";
            lb_BGain.Content = "0 - 255";

            // The maximum is written on the control, its numeric box and its slider so that all
            // three agree. WPF sliders coerce Value into [Minimum, Maximum], so these limits must
            // be in place before the values are refreshed further down.
            sl_RGain.Maximum = 255;
            sl_RGain.myNumUpDown.Maximum = 255;
            sl_RGain.slider1.Maximum = 255;
            
            sl_BGain.Maximum = 255;
            sl_BGain.myNumUpDown.Maximum = 255;
            sl_BGain.slider1.Maximum = 255;

            // The second iris speed control is collapsed for this model.
            lbIrisSpeed2.Visibility = Visibility.Collapsed;
            ucIrisSpeed2.Visibility = Visibility.Collapsed;
            sl_Enhance.slider1.Ticks = new System.Windows.Media.DoubleCollection { 50 };
            sl_Enhance.slider1.TickPlacement = System.Windows.Controls.Primitives.TickPlacement.TopLeft;

            // The labels mirror the ranges set below: the gain high limit runs from 9 to 33 and
            // the gain from 0 to 33.
            lb_GainHLim.Content = "9.0 - 33.0";
            lb_Gain.Content = "0 - 33.0";

            mysl_GainHLim.myNumUpDown.Maximum = 33;
            mysl_GainHLim.slider1.Maximum = 33;

            mysl_GainHLim.myNumUpDown.Change = 3;
            // The numeric box and the slider both get a lower bound of 9, matching the "9.0 -
            // 33.0" label.
            mysl_GainHLim.myNumUpDown.Minimum = 9;
            mysl_GainHLim.slider1.Minimum = 9;

            mysl_Gain.myNumUpDown.Maximum = 33;
            mysl_Gain.slider1.Maximum = 33;



            // The multi-window radio buttons are relabelled as a Digital Zoom On/Off choice for
            // this model.
            Disp_Mode.Header = "Digital Zoom";
            rb_MultiWindow.Content = "On";
            rb_SingleWindow.Content = "Off";

            // These groups are collapsed for MEC5000, while the 3200K and 5600K white balance
            // buttons are made visible.
            gb_BlkStretch.Visibility = Visibility.Collapsed;

            rbWB3200K.Visibility = Visibility.Visible;
            rbWB5600K.Visibility = Visibility.Visible;

            gb_WDR.Visibility = Visibility.Collapsed;
            gb_GammaBox.Visibility = Visibility.Collapsed;
            gb_BlackLevel.Visibility = Visibility.Collapsed;
            gb_AutoKnee.Visibility = Visibility.Collapsed;
            gb_WClip.Visibility = Visibility.Collapsed;

            lbZoomSpd.Content = "Speed (1 - 8)";
            // ZoomSpeedMax is also the upper clamp in the ZoomSpeed setter, so the numeric box
            // limit and the property clamp both come out at 8.
            ZoomSpeedMax = 8;
            ucZoomSpeed.Maximum = ZoomSpeedMax;

            ZoomPositionMax = 22976;
            ZoomPositionMin = 0;

            FocusSpeedMax = 8;
            // Focus positions run from 4096 to 61440, so the lower bound is not zero, unlike zoom
            // and iris.
            FocusPositionMax = 61440;
            FocusPositionMin = 4096;

            IrisPositionMax = 17;
            IrisPositionMin = 0;

            // Each position control gets its Limit, its slider and numeric box bounds and its
            // range label from the same variables. For zoom the label reads "0 - 22976".
            myZoomPos.Limit = ZoomPositionMax;
            lbZoomRange.Content = ZoomPositionMin + " - " + ZoomPositionMax;
            myZoomPos.slider1.Maximum = ZoomPositionMax;
            myZoomPos.slider1.Minimum = ZoomPositionMin;
            myZoomPos.myNumUpDown.Maximum = ZoomPositionMax;
            myZoomPos.myNumUpDown.Minimum = ZoomPositionMin;

            lbFocusRange.Content = FocusPositionMin + " - " + FocusPositionMax;
            myFocusPos.Limit = FocusPositionMax;
            myFocusPos.slider1.Maximum = FocusPositionMax;
            myFocusPos.slider1.Minimum = FocusPositionMin;
            myFocusPos.myNumUpDown.Maximum = FocusPositionMax;
            myFocusPos.myNumUpDown.Minimum = FocusPositionMin;

            lbIrisRange.Content = IrisPositionMin + " - " + IrisPositionMax;
            myIrisPos.Limit = IrisPositionMax;
            myIrisPos.slider1.Maximum = IrisPositionMax;
            myIrisPos.slider1.Minimum = IrisPositionMin;
            myIrisPos.myNumUpDown.Maximum = IrisPositionMax;
            myIrisPos.myNumUpDown.Minimum = IrisPositionMin;

            lbIrisRange2.Content = IrisPositionMin + " - " + IrisPositionMax;
            myIrisPos2.Limit = IrisPositionMax;
            myIrisPos2.slider1.Maximum = IrisPositionMax;
            myIrisPos2.slider1.Minimum = IrisPositionMin;
            myIrisPos2.myNumUpDown.Maximum = IrisPositionMax;
            myIrisPos2.myNumUpDown.Minimum = IrisPositionMin;

            // The group refreshes run only after every range above is set, so the values they load
            // are not coerced against the old limits.
            UpdateOutputHDSDI();
            SetupCameraShutter();
            SetupShutterH();
            SetupShutterL();
            UpdateCameraShutter();

            UpdateOutputFlip();

            UpdateImgAdj();
            UpdateScene();
            UpdateOutputWB();

            UpdateVidPattern();

            UpdateALCMode();
            UpdateShutterH();
            UpdateShutterL();
            UpdateALCLevel();
            UpdateWBTime();
            UpdateBlkStretch();
            UpdateWDR();
            UpdateDNR();
            UpdateGammaOn();

            UpdateEnhancer();

            UpdateGain();

            UpdateIrCutFilter();

            UpdateFocusAuto();
            UpdateFreez();
            UpdateAutoKnee();

            // The parameter objects were replaced during the connect, so each bound property is
            // announced again. Without this, the bindings would keep showing the values read
            // before.
            OnPropertyChanged("Shutter");
            OnPropertyChanged("Gamma_On");
            OnPropertyChanged("Gamma");
            OnPropertyChanged("Brightness");
            OnPropertyChanged("PaintLevelRed");
            OnPropertyChanged("PaintLevelBlue");
            OnPropertyChanged("R_GainLevel");
            OnPropertyChanged("B_GainLevel");
            OnPropertyChanged("MultiWindow");
            OnPropertyChanged("RTC_Year");
            OnPropertyChanged("RTC_Month");
            OnPropertyChanged("RTC_Day");
            OnPropertyChanged("RTC_Hour");
            OnPropertyChanged("RTC_Minute");
            OnPropertyChanged("FREEZ");
            OnPropertyChanged("VidPattern");
            OnPropertyChanged("ALCMode");
            OnPropertyChanged("ALCPriority");
            OnPropertyChanged("Firm_Ver_Official");
            OnPropertyChanged("Firm_Ver_Internal");
            OnPropertyChanged("Fpga_Ver");
            OnPropertyChanged("SubCPU_Ver");
            OnPropertyChanged("BlkStretch");
            OnPropertyChanged("WDR");
            OnPropertyChanged("DNR");
            OnPropertyChanged("WhiteClip");
            OnPropertyChanged("ChromaGain");
            OnPropertyChanged("GenlockHpos");
            OnPropertyChanged("GainLimitH");
            OnPropertyChanged("GainLimitL");

            OnPropertyChanged("Board_Name"); // Build
            OnPropertyChanged("CH_Lens_Code");
            OnPropertyChanged("CH_Product_Code");
            OnPropertyChanged("CH_Sensor_Code");
            OnPropertyChanged("CH_Version");
            OnPropertyChanged("CH_Serial_Number");
            OnPropertyChanged("CH_Model_Name");
            OnPropertyChanged("Sys_Stat");
            OnPropertyChanged("HDMI_Stat");
            OnPropertyChanged("HDMI_Info");
            
            OnPropertyChanged("Board_Serial");
            OnPropertyChanged("Firm_Build_Date");

           

            // Photometory
            UpdatePhotometory();
            UpdateColAdjust();

            // init_flag becomes true only after all controls are refreshed. It stays false for the
            // whole load, from the start of ConnectAndRetrieveParams onward.
            init_flag = true;
            
            // The lens timer is started only when the ALC or Lens tab is the one selected; the
            // info poll refreshes the System tab whatever the tab.
            if ((tabCtrl.SelectedItem == tabALC) || (tabCtrl.SelectedItem == tabLens))
            {
                LensTimerStart();
            }
            InfoTimerStart();
            Update_LensParam = true;
            IrisSliderInterlock = true;
            FocusSliderInterlock = true;
            ZoomSliderInterlock = true;

            // Puma
            UpdatePuma();
            // The pan-tilt and multi-window refreshes run after init_flag has been set to true.
            UpdatePTRMount();
            UpdateCurrentPuma();

            UpdateMultiWindow();
        }

        /// <summary>
        /// Returns whether the camera ended up connected and loaded. Every failure path shows a
        /// message or disconnects before it returns false.
        /// </summary>
        public bool ConnectAndRetrieveParams(bool ReReadParam)
        {
            // Connect
            if ((_IsConnect == false) || (_AlbaLib.GetIsConnect() == false))
            {
                // A new link is opened when either the local flag or the library reports no
                // connection. The link settings come from the saved user settings: LAN or COM
                // port.
                _IsConnect = _AlbaLib.Connect(Properties.Settings.Default.AvViaLAN, Properties.Settings.Default.AvLAN, Properties.Settings.Default.AvCOMPort);
            }

            // Nothing was opened, so the method returns without calling Disconnect.
            if (_IsConnect == false)
            {
                // failed
                MessageBox.Show("Can not connect to selected target!!");

                return false;
            }

            // The Version group is read up to three times. With RetryConnNum at 2, reads fail at 2
            // and 1, the third read passes true because the counter is now 0, and if that read
            // fails too the link is closed and false is returned.
            int RetryConnNum = 2;
            while (true)
            {
                if (_AlbaLib.GetParam(TYPE_PARAM.Version, 0, (RetryConnNum == 0)) != null)
                {
                    // ok
                    break;
                }

                if (RetryConnNum <= 0)
                {
                    // disconnect
                    Disconnect();

                    return false;
                }

                RetryConnNum--;
            }

            if (_IsConnect == true)
            {
                // init_flag is held false while the groups are read and the controls are rebuilt.
                init_flag = false;

                // The network menu is only offered when the link is not over LAN.
                if (Properties.Settings.Default.AvViaLAN == false)
                {
                    MenuNetWork.Visibility = System.Windows.Visibility.Visible;
                }

                // Lens
                _lensParam = (LensParam)_AlbaLib.GetParam(TYPE_PARAM.Lens, 0) ?? _lensParam;
                label16.Content = LensTypeName;
                label16.Content = "";

                // Build Name
                _ModelNameParam = (ModelName_Param)_AlbaLib.GetParam(TYPE_PARAM.ModelName, 0) ?? _ModelNameParam;
                // The name is built before the check, so the error message can show it, for
                // example "MEC-" plus the other parts.
                ModelName = ModelName0 + "-" + ModelName1 + ModelName2;

                // The model counts as MEC only when ModelName0 starts with "MEC". ModelName1
                // "5000" selects MEC5000, and any other value or model becomes Unknown.
                cam_type = Camera_Type.Unknown;
                if (ModelName0.IndexOf("MEC", 0) == 0)
                {
                    switch (ModelName1)
                    {
                        case "5000": cam_type = Camera_Type.MEC5000; break;
                        default: cam_type = Camera_Type.Unknown; break;
                    }
                }

                // An unsupported model closes the link before any of the remaining groups are
                // read.
                if (cam_type == Camera_Type.Unknown)
                {
                    // failed
                    MessageBox.Show("Can not connect to unknown target [ " + ModelName + " ]!!", "Error", MessageBoxButton.OK, MessageBoxImage.Error);

                    Disconnect();

                    return false;
                }

                // Each read keeps the previously held object whenever GetParam returns null, so a
                // failed read leaves the old or default values in place.
                _cameraParam = (CameraParam)_AlbaLib.GetParam(TYPE_PARAM.Camera, 0) ?? _cameraParam;
                _outputParam = (OutputParam)_AlbaLib.GetParam(TYPE_PARAM.Output, 0) ?? _outputParam;
                _versionParam = (VersionParam)_AlbaLib.GetParam(TYPE_PARAM.Version, 0) ?? _versionParam;
                _netWorkParam = (NetWorkParam)_AlbaLib.GetParam(TYPE_PARAM.Network, 0) ?? _netWorkParam;
                
                _ImgAdjParam = (ImgAdj_Param)_AlbaLib.GetParam(TYPE_PARAM.ImgAdj, 0) ?? _ImgAdjParam;

                _ALCModeParam = (ALC_Mode_Param)_AlbaLib.GetParam(TYPE_PARAM.ALC_Mode, 0) ?? _ALCModeParam;

                _VidPatternParam = (Out_Pattern_Param)_AlbaLib.GetParam(TYPE_PARAM.Out_Pattern, 0) ?? _VidPatternParam;

                _ALCLevelParam = (ALC_Level_Param)_AlbaLib.GetParam(TYPE_PARAM.ALC_Level, 0) ?? _ALCLevelParam;

                _WBTimeParam = (WB_Time_Param)_AlbaLib.GetParam(TYPE_PARAM.WB_Time, 0) ?? _WBTimeParam;
                _irCutFilterParam = (IR_CUT_FILTER_Param)_AlbaLib.GetParam(TYPE_PARAM.IR_CUT_FILTER, 0) ?? _irCutFilterParam;
                _ColAdjustParam = (ColAdjust_Param)_AlbaLib.GetParam(TYPE_PARAM.ColAdjust, 0) ?? _ColAdjustParam;
                _OsdModeParam = (OsdMode_Param)_AlbaLib.GetParam(TYPE_PARAM.OsdMode, 0) ?? _OsdModeParam;

                _PhotometoryParam = (Photometory_Param)_AlbaLib.GetParam(TYPE_PARAM.Photometory, 0) ?? _PhotometoryParam;

                _FreezParam = (Freez_Param)_AlbaLib.GetParam(TYPE_PARAM.Freez, 0) ?? _FreezParam;

                // _PumaParam
                _PumaParam = (Puma_Param)_AlbaLib.GetParam(TYPE_PARAM.Puma, 0) ?? _PumaParam;

                // _PumaMntParam
                _PumaMntParam = (PumaMnt_Param)_AlbaLib.GetParam(TYPE_PARAM.PumaMnt, 0) ?? _PumaMntParam;

                // _PumaCurrentParam
                _PumaCurrentParam = (PumaCurrent_Param)_AlbaLib.GetParam(TYPE_PARAM.PumaCurrent, 0) ?? _PumaCurrentParam;

                _PumaSpeedParam = (PumaSpeed_Param)_AlbaLib.GetParam(TYPE_PARAM.PumaSpeed, 0) ?? _PumaSpeedParam;
                _PumaCtrlModeParam = (PumaCtrlMode_Param)_AlbaLib.GetParam(TYPE_PARAM.PumaCtrlMode, 0) ?? _PumaCtrlModeParam;
                _PumaMotorParam = (PumaMotor_Param)_AlbaLib.GetParam(TYPE_PARAM.PumaMotor, 0) ?? _PumaMotorParam;
                // Preset info is disabled after every connect.
                g_PresetInfo.IsEnabled = false;



                _CH_Info_Param = (CH_Info_Param)_AlbaLib.GetParam(TYPE_PARAM.CH_Info, 0) ?? _CH_Info_Param;
                // The product code is set to 1 whatever value the camera reported.
                _CH_Info_Param.nProduct_Code = 1;
                _Sys_Info_Param = (Sys_Info_Param)_AlbaLib.GetParam(TYPE_PARAM.Sys_Info, 0) ?? _Sys_Info_Param;
                _CCU_Info_Param = (CCU_Info_Param)_AlbaLib.GetParam(TYPE_PARAM.CCU_Info, 0) ?? _CCU_Info_Param;


                // update
                Title = _Title + "   [ Connect to " + ModelName + " ]";


                // enable tabCtrl after retrieving the parameters
                tabCtrl.IsEnabled = true;

                {
                    // The library's link state is checked again after all the reads. If the link
                    // was lost, the window disconnects instead of filling the controls.
                    if (_AlbaLib.GetIsConnect() == false)
                    {
                        Disconnect();
                    }

                    else
                        UpdateAllParameters();
                }
            }
            return _IsConnect;
        }


        /// <summary>
        /// Runs when the window is finalized. It closes the library link and saves the user
        /// settings.
        /// </summary>
        ~Window1()
        {
            _AlbaLib.Disconnect();

            Properties.Settings.Default.Save();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        #region "CCU_Info"
        /// <summary>
        /// Creates the timer only once, and Change(Timeout.Infinite, Timeout.Infinite) keeps it
        /// disarmed, so calling this again has no effect.
        /// </summary>
        public void InfoTimerInit()
        {
            if (InfoTimer == null)
            {
                // timer instance
                InfoTimer = new System.Threading.Timer(UpdateCCU_Info);

                InfoTimer.Change(Timeout.Infinite, Timeout.Infinite);
            }
        }
        /// <summary>
        /// Arms a single callback 1000 ms ahead with no period. Polling goes on only because
        /// UpdateCCU_Info re-arms the timer through InfoTimerResume, and the enable flag stops a
        /// second start from re-arming a running poll.
        /// </summary>
        public void InfoTimerStart()
        {
            if (InfoTimerEnable == true)
                return;

            InfoTimerEnable = true;
            if (InfoTimer != null)
                InfoTimer.Change(InfoTimerIntervalMS, Timeout.Infinite);
        }
        /// <summary>
        /// Clears the flag before disarming, so a callback already in progress finds the flag false
        /// in InfoTimerResume and does not re-arm.
        /// </summary>
        private void InfoTimerStop()
        {
            lock (PollTimerLock)
            {
                InfoTimerEnable = false;
                if (InfoTimer != null)
                    InfoTimer.Change(Timeout.Infinite, Timeout.Infinite);
            }
        }
        /// <summary>
        /// Re-arms only while polling is enabled, and each re-arm schedules exactly one more
        /// callback.
        /// </summary>
        public void InfoTimerResume()
        {
            lock (PollTimerLock)
            {
                if (InfoTimerEnable == false)
                    return;

                InfoTimerEnable = true;
                if (InfoTimer != null)
                    InfoTimer.Change(InfoTimerIntervalMS, Timeout.Infinite);
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread. It reads both info groups, and only when both reads return
        /// data are they stored and the notifications raised, on the UI thread. A failed read
        /// keeps the last groups, and the timer is re-armed either way.
        /// </summary>
        private void UpdateCCU_Info(object obj)
        {
            Sys_Info_Param sysInfo = (Sys_Info_Param)_AlbaLib.GetParam(TYPE_PARAM.Sys_Info, 0);
            CH_Info_Param chInfo = (CH_Info_Param)_AlbaLib.GetParam(TYPE_PARAM.CH_Info, 0);


            if ((sysInfo != null) && (chInfo != null))
            {
                // Invoke blocks until the UI thread has raised the notifications, so the next poll
                // is armed only after that and polls never overlap.
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new SetDelegate(() =>
                {
                    _Sys_Info_Param = sysInfo;
                    _CH_Info_Param = chInfo;
                    CCU_InfoExecute();
                }));
            }
            InfoTimerResume();
        }

        // This is executed by Dispatcher.Invoke call
        private void CCU_InfoExecute()
        {
            // Runs on the UI thread, so the bindings on these info properties re-read the freshly
            // stored groups safely.
            OnPropertyChanged("Sys_Stat");
            OnPropertyChanged("HDMI_Stat");
            OnPropertyChanged("HDMI_Info");
            
            
            
            OnPropertyChanged("CH_Lens_Code");
            OnPropertyChanged("CH_Product_Code");
            OnPropertyChanged("CH_Sensor_Code");
            OnPropertyChanged("CH_Version");
            OnPropertyChanged("CH_Serial_Number");
            OnPropertyChanged("CH_Model_Name");
        }
        #endregion

        // Lens
        public int ZoomSpeed
        {
            get
            {
                return _LensCtrlParam.ZoomSpeed;
            }
            // Clamps the value into 1 to ZoomSpeedMax: 0 becomes 1, 12 becomes 8 when the maximum
            // is 8, and 5 stays 5. It only stores the speed, which goes to the camera inside
            // _LensCtrlParam with the next ZoomDir change.
            set
            {
                if (value <= 0)
                {
                    _LensCtrlParam.ZoomSpeed = 1;
                }
                else if (value > ZoomSpeedMax)
                {
                    _LensCtrlParam.ZoomSpeed = ZoomSpeedMax;
                }
                else
                {
                    _LensCtrlParam.ZoomSpeed = value;
                }

                OnPropertyChanged("ZoomSpeed");
            }
        }

        /// <summary>
        /// Storing a direction sends a command at once. Stop sends Zoom_Stop and any other
        /// direction sends Zoom_Trigger, both carrying the current speed in _LensCtrlParam. No
        /// change notification is raised for this property.
        /// </summary>
        public ZoomDir ZoomDir
        {
            get
            {
                return _LensCtrlParam.ZoomDir;
            }
            set
            {
                _LensCtrlParam.ZoomDir = value;

                if (value == ZoomDir.None)
                {
                    ParamChanged(TYPE_PARAM.Zoom_Stop, 3, _LensCtrlParam);
                }
                else
                {
                    ParamChanged(TYPE_PARAM.Zoom_Trigger, 3, _LensCtrlParam);
                }
            }
        }
    }
}
