/*
 * Holds the shared state of the camera control window: connection and title values, the backing
 * delegate for property-change notification, timer settings, lens position limits, three timers
 * with their enable flags, configuration-memory access fields and bit constants for two head-data
 * formats. Other parts of Window1 read and update these fields.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using System.Security.Permissions;
using System.IO.Ports;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;

using System.Windows.Threading;

using System.Net.Sockets;


using System.Windows.Media.Media3D;

using CustomControlLibrary;

using System.Security.Principal;
using System.Management;

namespace SyvoTor
{
    public partial class Window1 : Window, System.ComponentModel.INotifyPropertyChanged
    {

        private bool init_flag;
        private Window1.Camera_Type cam_type = Window1.Camera_Type.Unknown; 
        private bool _IsConnect = false;
        private string _Title = "5K Micro Elite Camera Control";

        private PropertyChangedEventHandler _PropertyChanged;

        /// <summary>
        /// Handlers are kept in _PropertyChanged through Delegate.Combine and Delegate.Remove, so
        /// removing a handler that was never added leaves the list unchanged.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                this._PropertyChanged = (PropertyChangedEventHandler)Delegate.Combine(this._PropertyChanged, value);
            }
            remove
            {
                this._PropertyChanged = (PropertyChangedEventHandler)Delegate.Remove(this._PropertyChanged, value);
            }
        }

        /// <summary>
        /// Both values are in milliseconds: a 30 ms interval and a 10 ms due time.
        /// </summary>
        private const int _iTimerIntervalMS = 30;
        private const int _iTimerDueMS      = 10;

        /// <summary>
        /// In each lens range the Max field holds the lower raw value and the Min field the higher
        /// one, for example FocusPositionMax 0x0000 and FocusPositionMin 0x0B83.
        /// </summary>
        int ZoomSpeedMax = 0x0007;
        int ZoomPositionMax = 0x0000;
        int ZoomPositionMin = 0x0045;
        int FocusSpeedMax = 0x0008;
        int FocusPositionMax = 0x0000;
        int FocusPositionMin = 0x0B83;
        int IrisPositionMax = 0x0000;
        int IrisPositionMin = 0x07A8;

        private System.Threading.Timer InfoTimer;
        private bool InfoTimerEnable;
        // Held by each poll's stop and re-arm, so a stop cannot fall between a callback's flag
        // check and its Change.
        private readonly object PollTimerLock = new object();

        private int _ZoomCurPos = 0x0000;
        private int _FocusCurPos = 0x0000;
        private int _IrisCurPos = 0x0000;

        private System.Threading.Timer LensTimer;
        private bool LensTimerEnable;

        private int IR_Cut_Mode;
        private int FocusAutoMode;

        private System.Threading.Timer PtrTimer;
        private bool PtrTimerEnable;

        private System.Threading.Timer _objTimer;

        private static int APindex;

        private int vFmt;  
        private decimal ALC_minimum;
        private bool onepush_mode;
        public bool FactoryResetExceptLan;

        private bool PumaHoldFlag = false;

        public int nPresetMode = 0;

        /// <summary>
        /// Each configuration-memory value is paired with its own _valid flag.
        /// </summary>
        private bool EepAddress_valid;
        private ushort EepAddress;
        private bool EepSize_valid;
        private byte EepSize;
        private bool EepData_valid;
        private byte EepDataSize;

        const int AlcManualMaskAreaHNum = 16;
        const int AlcManualMaskAreaVNum = 16;
        /// <summary>
        /// A 16 by 16 grid gives 256 mask areas.
        /// </summary>
        const int AlcManualMaskAreaNum = AlcManualMaskAreaHNum * AlcManualMaskAreaVNum;

        static readonly decimal brightness_base = 16m;

        /// <summary>
        /// The old format keeps its valid bit at 0x80 and its speed in the low three bits (0 to 7).
        /// The new format keeps its valid bit at 0x04 and its speed in the low four bits (0 to 15).
        /// </summary>
        const byte PumaValidFlagOld = 0x80;
        const byte PumaValidFlagNew = 0x04;
        const byte PumaSpeedMaskOld = 0x07;
        const byte PumaSpeedMaskNew = 0x0f;

        /// <summary>
        /// The camera models ConnectAndRetrieveParams tells apart by their model name.
        /// </summary>
        public enum Camera_Type
        {
            Unknown,
            MEC5000
        }

        /// <summary>
        /// The UI-thread work that the polling timers hand to Dispatcher.Invoke.
        /// </summary>
        private delegate void SetDelegate();

    }
}
