/*
 * Wraps the native camera-control library albalib.dll in one managed class, and each object owns
 * one native instance handle for its whole lifetime. A caller connects over LAN or a serial port,
 * then reads or writes device settings chosen by a TYPE_PARAM code. Each request copies a managed
 * parameter object into a matching fixed-layout struct and marshals it into unmanaged memory for
 * the native get or set call; for reads, the filled struct is copied back and turned into a
 * managed object. Each GetParam and SetParam result goes through one checker that shows a message
 * box on failure, and when the failing code has bit 0x80 clear the class drops the link and
 * reconnects using the details saved by the last Connect call. The handle, the cached connection
 * flag and those saved details are the state all methods share, and GetParam and SetParam return
 * null or false until Connect has succeeded.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;

namespace SyvoTor
{
    /// <summary>
    /// Holds one native library instance per object. The expected order is: create the object, call
    /// Connect, then use GetParam and SetParam. The handle is released only when the garbage
    /// collector finalizes the object.
    /// </summary>
    public class AlbaLib
    {
        #region const_value

        /// <summary>
        /// Shown for return codes 0x81, 0x84 and 0x85. CheckRet appends the code and the parameter
        /// type, so the box reads, for example, "...mismatch?): [ErrCode: 0x84] [Type: Camera ]".
        /// </summary>
        private string ERROR001 = "Communication error (Maybe version mismatch?):";
        /// <summary>
        /// Used for return code 0x82. The \r\n is a real carriage return and line feed because this
        /// is a regular string literal, not a verbatim one, so the message box shows two lines.
        /// </summary>
        private string ERROR015 = "Initializing..\r\nPlease click button after initializing!!";
        /// <summary>
        /// Used for return code 0x83. Like ERROR015 it holds a real line break and is shown on two
        /// lines.
        /// </summary>
        private string ERROR016 = "Working..\r\nPlease click button after finish current operation!!";
        /// <summary>
        /// Used for return code 0x86.
        /// </summary>
        private string ERROR017 = "Invalid operation!!";

        #endregion
        #region private_var

        /// <summary>
        /// Last fLAN passed to Connect. The automatic reconnect in GetParam and SetParam reuses it.
        /// </summary>
        private bool bLAN;
        /// <summary>
        /// Last address or path string passed to Connect. It is stored even when that connect
        /// failed, so a later reconnect retries the same target.
        /// </summary>
        private string strIpAddress;
        /// <summary>
        /// Last comPort passed to Connect. In LAN mode it is stored, but the reconnect still ends
        /// up on the fixed port 0x8002 because Connect substitutes that value.
        /// </summary>
        private int nPort;

        #endregion

        #region export_defs

        /// <summary>
        /// Every entry point except GetRemoteFile takes the handle from AlbaLib_CreateInstance as
        /// its first argument. The int results are status codes that CheckRet reads, with 0 meaning
        /// success. Strings use the default DllImport character set, which marshals them as ANSI.
        /// </summary>
        [DllImport("albalib.dll")]
        private static extern int AlbaLib_Connect(IntPtr hLib, bool fLAN, string pszPath, int port);
        [DllImport("albalib.dll")]
        private static extern int AlbaLib_Disconnect(IntPtr hLib);
        [DllImport("albalib.dll")]
        private static extern IntPtr AlbaLib_CreateInstance();
        [DllImport("albalib.dll")]
        private static extern int AlbaLib_ReleaseInstance(IntPtr hLib);
        /// <summary>
        /// param points at unmanaged memory that GetParam allocates with the struct's
        /// Marshal.SizeOf. The native side fills that memory in place, and GetParam reads it back
        /// after the call returns.
        /// </summary>
        [DllImport("albalib.dll")]
        private static extern int AlbaLib_GetParam(IntPtr hLib, uint type, [In, Out] IntPtr param);
        /// <summary>
        /// SetParam passes a buffer already filled by StructureToPtr. The type code tells the
        /// native side how to read that buffer.
        /// </summary>
        [DllImport("albalib.dll")]
        private static extern int AlbaLib_SetParam(IntPtr hLib, uint type, [In] IntPtr param);
        /// <summary>
        /// Returns the device's last response value. CheckRet requires this to equal 0x20 after any
        /// zero return code.
        /// </summary>
        [DllImport("albalib.dll")]
        private static extern int AlbaLib_GetLastResponse(IntPtr hLib);
        /// <summary>
        /// Static call with no instance handle, so it does not depend on Connect or on this
        /// object's state.
        /// </summary>
        [DllImport("albalib.dll")]
        private static extern int AlbaLib_GetRemoteFile(string pszIpAddress, string pszSavePath);

        #endregion

        /// <summary>
        /// Creates the native instance. If creation yields IntPtr.Zero, every public method except
        /// GetRemoteFile returns at once with false, null or -1.
        /// </summary>
        public AlbaLib()
        {
            _hLib = AlbaLib_CreateInstance();
        }

        /// <summary>
        /// Finalizer, and the only place the native instance is released. The handle therefore
        /// lives until the garbage collector finalizes this object, because no Dispose exists to
        /// release it earlier.
        /// </summary>
        ~AlbaLib()
        {
            if (_hLib != IntPtr.Zero)
            {
                AlbaLib_ReleaseInstance(_hLib);
                // Zeroing the handle keeps a second release from happening and makes any later
                // check see an empty handle.
                _hLib = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Declared after the constructor, but C# runs field initializers before the constructor
        /// body. The IntPtr.Zero here therefore never overwrites the handle assigned in the
        /// constructor.
        /// </summary>
        private IntPtr _hLib = IntPtr.Zero;
        /// <summary>
        /// Turns a native return code into pass or fail and reports failures to the user. A nonzero
        /// code is mapped to a message, tagged with the hex code and the parameter type, shown in a
        /// box, and gives false. A zero code is not enough on its own: the device's last response
        /// must also be 0x20, otherwise a NAK box appears and false is returned. Callers then test
        /// the raw code's bit 0x80, so a NAK after a zero code leads them to reconnect.
        /// </summary>
        private bool CheckRet(int retVal, TYPE_PARAM type, bool timeout = true)
        {
            if (retVal != 0)
            {
                string msg;
                // Codes 0x81 to 0x86 have bit 0x80 set, which the callers treat as no reconnect.
                // Codes 0x01 to 0x04 have that bit clear, so the callers drop the link and
                // reconnect.
                switch (retVal)
                {
                    case 0x82: msg = ERROR015; break;
                    case 0x83: msg = ERROR016; break;
                    case 0x86: msg = ERROR017; break;
                    case 0x81:
                    case 0x84:
                    case 0x85:
                        msg = ERROR001;
                        break;

                    // With timeout false, a timeout returns false before any message box, so a
                    // polling read can fail quietly. The caller still holds code 0x01, whose bit
                    // 0x80 is clear, so it still reconnects.
                    case 0x01:
                        msg = "Comunication Timeout Occured!!";
                        if (!timeout)
                            return false;
                        break;
                    case 0x02: msg = "BCC Error Occured!!"; break;
                    case 0x03: msg = "Disconnected!!"; break;
                    case 0x04: msg = "Comunication Error Occured!!"; break;
                    // Any other nonzero code lands here, a negative one for example. The X2 format
                    // prints a negative int as its full 32-bit hex, so -1 would show as
                    // 0xFFFFFFFF.
                    default: msg = "Unknown Error."; break;
                }
                // Replaces the four-character text backslash, r, backslash, n with a real line
                // break. The constants above already hold real line breaks, so only text that
                // carries the escape literally is changed.
                msg = msg.Replace(@"\r\n", "\r\n");
                // Example: retVal 0x83 appends " [ErrCode: 0x83]". X2 pads to at least two hex
                // digits, so code 2 shows as 0x02.
                msg += String.Format(" [ErrCode: 0x{0:X2}]", retVal);
                // Appends the enum name, for example " [Type: Camera ]". A type value with no enum
                // name prints as its number.
                msg += " [Type: "; msg += type.ToString(); msg += " ]";
                // MessageBox.Show blocks until the user closes it, so the GetParam or SetParam
                // call that got here does not return until then.
                MessageBox.Show(msg);
                return false;
            }
            // Reached only after a zero code. Both callers test the handle first, so
            // GetLastResponse cannot take its -1 branch here.
            int nAck = GetLastResponse();
            // Example: a response of 0x15 shows the box "NAK: 0x15" and returns false. The caller
            // then sees bit 0x80 clear in the zero code and reconnects.
            if (0x20 != nAck)
            {
                string nakMsg = String.Format("NAK: 0x{0:X2}", nAck);
                MessageBox.Show(nakMsg);
                return false;
            }
            return true;
        }// CheckRet

        /// <summary>
        /// Cached connection state. Connect sets it, Disconnect clears it, and the reconnect paths
        /// overwrite it. It is never re-read from the device.
        /// </summary>
        private bool _IsConnect;

        /// <summary>
        /// Returns only the cached flag, so a link that dropped without any failing call still
        /// reads as connected.
        /// </summary>
        public bool GetIsConnect() { return _IsConnect; }

        /// <summary>
        /// Opens the link on the native instance, passing strIp to the native pszPath parameter in
        /// both modes. In serial mode comPort is passed through; in LAN mode it is ignored and
        /// 0x8002 is used instead. The arguments are saved even when connecting fails, and the
        /// result becomes the cached connection flag.
        /// </summary>
        public bool Connect(bool fLAN, string strIp, int comPort)
        {
            if (_hLib == IntPtr.Zero)
                return false;
            // Example: Connect(true, ip, 5) connects on port 0x8002 (32770), while Connect(false,
            // path, 5) passes 5.
            if (!fLAN)
                _IsConnect = AlbaLib_Connect(_hLib, fLAN, strIp, comPort) == 0;
            else
                _IsConnect = AlbaLib_Connect(_hLib, fLAN, strIp, 0x8002) == 0;

            // GetParam and SetParam reuse these saved values to reconnect after a failed call.
            bLAN = fLAN;
            strIpAddress = strIp;
            nPort = comPort;

            return _IsConnect;
        }

        /// <summary>
        /// Clears the cached flag before the native call and ignores the native return value. It
        /// therefore reports true whenever a handle exists, even if the native disconnect failed.
        /// </summary>
        public bool Disconnect()
        {
            if (_hLib == IntPtr.Zero)
                return false;
            _IsConnect = false;
            AlbaLib_Disconnect(_hLib);
            return true;
        }

        /// <summary>
        /// Returns -1 when there is no native instance, and otherwise the raw response value from
        /// the native library.
        /// </summary>
        public int GetLastResponse()
        {
            if (_hLib == IntPtr.Zero)
                return -1;
            return AlbaLib_GetLastResponse(_hLib);
        }

        /// <summary>
        /// Convenience overload that passes timeout as true, so timeouts are reported with a
        /// message box.
        /// </summary>
        public object GetParam(TYPE_PARAM type, int mode = 0)
        {
            return GetParam(type, mode, true);
        }

        /// <summary>
        /// Reads one parameter group in five steps: pick an empty fixed-layout struct for type
        /// (mode seeds a few of them), marshal it to unmanaged memory, let the native call fill it,
        /// copy it back, then check the result and convert it into the managed parameter class.
        /// Returns null when there is no handle, when not connected, for an unlisted type, on an
        /// exception during marshalling or the call, on a failed check, and for types that are
        /// fetched but have no conversion case below.
        /// </summary>
        public object GetParam(TYPE_PARAM type, int mode, Boolean timeout)
        {
            if (_hLib == IntPtr.Zero)
                return null;
            if (!_IsConnect)
                return null;

            // By the time CheckRet runs, ret always holds the native result, because any exception
            // before or after the call leaves the method through the catch.
            int ret = -1;
            object obj = null;
            object param = null;

            // Chooses the native struct whose layout the native side expects for this type code.
            // Every struct starts with its fields at their default zero values.
            switch (type)
            {
                case TYPE_PARAM.Camera: param = new PARAM_CAMERA(); break;

                case TYPE_PARAM.Output: param = new PARAM_OUTPUT(); break;

                case TYPE_PARAM.Version: param = new PARAM_VERSION(); break;

                case TYPE_PARAM.Lens: param = new PARAM_LENS(); break;

                case TYPE_PARAM.Network: param = new PARAM_NETWORK(); break;
                case TYPE_PARAM.JPEG_Comp: param = new PARAM_JPEG_COMP(); break;

                case TYPE_PARAM.Freez: param = new PARAM_FREEZ(); break;
                case TYPE_PARAM.OnScreen: param = new PARAM_ONSCREEN(); break;

                // All these lens-related reads use the same PARAM_Lens_CTRL struct. The conversion
                // switch below then copies only the fields that belong to each type.
                case TYPE_PARAM.LensCtrl:
                case TYPE_PARAM.Zoom_Trigger:
                case TYPE_PARAM.Zoom_Position:
                case TYPE_PARAM.Focus_Trigger:
                case TYPE_PARAM.Focus_Position:
                case TYPE_PARAM.Focus_Auto:
                case TYPE_PARAM.Iris_Trigger:
                case TYPE_PARAM.Iris_Position:
                case TYPE_PARAM.Iris_Auto:
                case TYPE_PARAM.AiMode:
                    param = new PARAM_Lens_CTRL(); break;

                case TYPE_PARAM.OsdMode: param = new PARAM_OSDMODE(); break;
                case TYPE_PARAM.ImgAdj: param = new PARAM_IMGADJ(); break;
                // Here mode is a request input: it is copied into nFNum before the call so the
                // native side receives it.
                case TYPE_PARAM.JpegFlist: param = new PARAM_JPEG_FLIST() { nFNum = mode }; break;

                case TYPE_PARAM.Scene: param = new PARAM_SCENE(); break;
                case TYPE_PARAM.RTC: param = new PARAM_RTC(); break;
                case TYPE_PARAM.IR_CUT_FILTER: param = new PARAM_IR_CUT_FILTER(); break;

                case TYPE_PARAM.ALC_Mode: param = new PARAM_ALC_MODE(); break;

                case TYPE_PARAM.Leica_Version: param = new PARAM_LEICA_VERSION(); break;
                case TYPE_PARAM.Out_Pattern: param = new PARAM_VIDEO_PATTERN(); break;

                case TYPE_PARAM.EDID_Mode: param = new PARAM_EDID_MODE(); break;
                case TYPE_PARAM.WB_Time: param = new PARAM_WB_TIME(); break;
                case TYPE_PARAM.ALC_Level: param = new PARAM_ALC_LEVEL(); break;

                case TYPE_PARAM.Genlock_Hpos: param = new PARAM_GENLOCK_HPOS(); break;

                case TYPE_PARAM.AI_Level: param = new PARAM_AI_LEVEL(); break;
                case TYPE_PARAM.E_Zoom: param = new PARAM_E_ZOOM(); break;
                case TYPE_PARAM.AE_Data: param = new PARAM_AE_DATA(); break;
                case TYPE_PARAM.EPTZ2: param = new PARAM_EPTZ2(); break;

                case TYPE_PARAM.ModelName: param = new PARAM_MODEL_NAME(); break;
                case TYPE_PARAM.SpotMode: param = new PARAM_SPOT_MODE(); break;
                case TYPE_PARAM.Photometory: param = new PARAM_PHOTOMETORY(); break;
                // mode packs the EEPROM request. The low 16 bits give the address, bits 16 to 23
                // give the size, and anything higher is dropped by the byte cast. Example: mode
                // 0x00100200 gives nAddress 0x0200 and nSize 0x10.
                case TYPE_PARAM.EEPROM_Data: param = new PARAM_EEPROM() { nAddress = (UInt16)(mode & 0xFFFF), nSize = (byte)(mode >> 16) }; break;
                case TYPE_PARAM.Mac_Unique: param = new PARAM_MAC_UNIQUE(); break;

                case TYPE_PARAM.Puma: param = new PARAM_PUMA(); break;
                case TYPE_PARAM.PumaMnt: param = new PARAM_PUMA_MNT(); break;

                case TYPE_PARAM.CH_Info: param = new PARAM_CH_INFO(); break;
                case TYPE_PARAM.Sys_Info: param = new PARAM_SYS_INFO(); break;
                case TYPE_PARAM.CCU_Info: param = new PARAM_CCU_INFO(); break;
                case TYPE_PARAM.ColAdjust: param = new PARAM_COL_ADJUST(); break;

                case TYPE_PARAM.Leds: param = new PARAM_LED(); break;
                case TYPE_PARAM.PumaCurrent: param = new PARAM_PUMA_CURRENT(); break;
                // Only the low 8 bits of mode survive the byte cast, so mode 0x105 selects area
                // 0x05.
                case TYPE_PARAM.PumaPreset: param = new PARAM_PUMA_PRESET() { nArea = (byte)mode }; break;
                case TYPE_PARAM.PumaMotor: param = new PARAM_PUMA_MOTOR(); break;
                case TYPE_PARAM.PumaSpeed: param = new PARAM_PUMA_SPEED(); break;
                case TYPE_PARAM.PumaCtrlMode: param = new PARAM_PUMA_CTRLMODE(); break;
                // Any type not listed, including write-only codes such as Reboot or Factory,
                // returns null before any memory is allocated or the device is contacted.
                default:
                    return null;
            }

            // Marshal.SizeOf measures the unmanaged layout of the boxed struct, which is the size
            // of the buffer the native side writes into.
            int len = Marshal.SizeOf(param);
            IntPtr ptr = Marshal.AllocHGlobal(len);
            try
            {
                // Copying the struct in first hands the native side the seeded inputs (nFNum,
                // nAddress, nSize, nArea) along with the zeroed fields.
                Marshal.StructureToPtr(param, ptr, true);
                // type is passed as its numeric value, so the TYPE_PARAM numbers must match what
                // the native library expects.
                ret = AlbaLib_GetParam(_hLib, (uint)type, ptr);
                // The buffer is read back even when ret is nonzero. The resulting object is used
                // only if CheckRet passes.
                obj = Marshal.PtrToStructure(ptr, param.GetType());
            }
            catch (Exception ex)
            {
                // An exception from marshalling or the native call is shown to the user and yields
                // null. No CheckRet and no reconnect happen on this path.
                MessageBox.Show("Exception: " + ex.Message);
                return null;
            }
            finally
            {
                // The buffer is freed on every path, including the early return from the catch.
                Marshal.FreeHGlobal(ptr);
            }

            // The timeout argument only silences the timeout message. The reconnect decision below
            // still runs.
            if (!CheckRet(ret, type, timeout))
            {
                // Bit 0x80 clear covers codes 0x01 to 0x04 and a NAK after a zero code. In those
                // cases the link is dropped and reopened with the details saved by the last
                // Connect. Codes 0x81 to 0x86 keep the current connection.
                if ((ret & 0x80) != 0x80)
                {
                    Disconnect();
                    // The reconnect result replaces the cached flag. If it fails, later GetParam
                    // and SetParam calls return at once until Connect succeeds again.
                    _IsConnect = Connect(bLAN, strIpAddress, nPort);
                    if (!_IsConnect)
                    {
                        MessageBox.Show("Can not reconnect to target!!");
                    }
                }
                // null is returned even when the reconnect succeeds, so the caller has to repeat
                // the request.
                return null;
            }

            // Converts the filled native struct into the managed class for the same type. Each
            // case casts obj to the struct chosen in the first switch, so the two switches must
            // stay in step.
            switch (type)
            {
                case TYPE_PARAM.Camera:
                    {
                        PARAM_CAMERA data = (PARAM_CAMERA)obj;
                        CameraParam ps = new CameraParam();
                        ps.Shutter = data.nShutter;
                        ps.AnalogGain = data.nAnalogGain;
                        ps.DigitalGain = data.nDigitalGain;
                        // AGC is not taken from the device: the returned object always has AGC 0,
                        // while SetParam sends cp.AGC as fAGC.
                        ps.AGC = 0;
                        ps.ABL = data.nABL;
                        ps.Enhancer_HD = data.nEnhancer_HD;
                        ps.Enhancer_SD1 = data.nEnhancer_SD1;
                        ps.Enhancer_SD2 = data.nEnhancer_SD2;
                        ps.Enhancer_JPEG = data.nEnhancer_JPEG;
                        ps.Enhancer_Core = data.nEnhancer_Core;
                        ps.Enhancer_Level = data.nEnhancer_Level;
                        ps.PaintLevelBlue = data.nPaintLevelBlue;
                        ps.PaintLevelRed = data.nPaintLevelRed;
                        ps.R_GainLevel = data.nR_GainLevel;
                        ps.B_GainLevel = data.nB_GainLevel;

                        return ps;
                    }

                // LensCtrl copies every zoom, focus and iris field except IrisMode, which only the
                // Iris and AiMode cases copy.
                case TYPE_PARAM.LensCtrl:
                    {
                        PARAM_Lens_CTRL data = (PARAM_Lens_CTRL)obj;
                        LensCtrlParam ps = new LensCtrlParam();
                        ps.FocusAuto = data.nFocusAuto;
                        // The cast does not check the value, so an undefined direction code
                        // from the device is kept as a numeric enum value and does not throw.
                        ps.FocusDir = (FocusDir)data.nFocusDir;
                        ps.FocusPos = data.nFocusPos;
                        ps.FocusSpeed = data.nFocusSpeed;
                        ps.IrisAuto = data.nIrisAuto;
                        ps.IrisDir = (IrisDir)data.nIrisDir;
                        ps.IrisPos = data.nIrisPos;
                        ps.IrisSpeed = data.nIrisSpeed;
                        ps.ZoomDir = (ZoomDir)data.nZoomDir;
                        ps.ZoomPos = data.nZoomPos;
                        ps.ZoomSpeed = data.nZoomSpeed;

                        return ps;
                    }

                case TYPE_PARAM.Output:
                    {
                        PARAM_OUTPUT data = (PARAM_OUTPUT)obj;
                        OutputParam ps = new OutputParam();
                        ps.Flip = (OutputFlip)data.nFlip;
                        ps.WhiteBalance = (OutputWB)data.fWhiteBalanceAuto;
                        ps.HDSDIMode = data.nHDSDIMode;
                        ps.MultiWindow = data.nMultiWindow;
                        ps.AIMode = data.nAIMode;
                        ps.IRCut = data.nIRCut;
                        ps.GenLock = data.nGenLock;

                        return ps;
                    }

                // The zoom reads copy only speed, direction and position. The focus and iris
                // properties keep the defaults of a new LensCtrlParam.
                case TYPE_PARAM.Zoom_Trigger:
                    {
                        PARAM_Lens_CTRL data = (PARAM_Lens_CTRL)obj;
                        LensCtrlParam ps = new LensCtrlParam();
                        ps.ZoomSpeed = data.nZoomSpeed;
                        ps.ZoomDir = (ZoomDir)data.nZoomDir;
                        ps.ZoomPos = data.nZoomPos;

                        return ps;
                    }

                case TYPE_PARAM.Zoom_Position:
                    {
                        PARAM_Lens_CTRL data = (PARAM_Lens_CTRL)obj;
                        LensCtrlParam ps = new LensCtrlParam();
                        ps.ZoomSpeed = data.nZoomSpeed;
                        ps.ZoomDir = (ZoomDir)data.nZoomDir;
                        ps.ZoomPos = data.nZoomPos;
                        
                        return ps;
                    }

                // The focus reads copy the four focus fields, including the auto flag, and leave
                // zoom and iris at their defaults.
                case TYPE_PARAM.Focus_Trigger:
                    {
                        PARAM_Lens_CTRL data = (PARAM_Lens_CTRL)obj;
                        LensCtrlParam ps = new LensCtrlParam();
                        ps.FocusSpeed = data.nFocusSpeed;
                        ps.FocusDir = (FocusDir)data.nFocusDir;
                        ps.FocusPos = data.nFocusPos;
                        ps.FocusAuto = data.nFocusAuto;
                        
                        return ps;
                    }

                case TYPE_PARAM.Focus_Position:
                    {
                        PARAM_Lens_CTRL data = (PARAM_Lens_CTRL)obj;
                        LensCtrlParam ps = new LensCtrlParam();
                        ps.FocusSpeed = data.nFocusSpeed;
                        ps.FocusDir = (FocusDir)data.nFocusDir;
                        ps.FocusPos = data.nFocusPos;
                        ps.FocusAuto = data.nFocusAuto;
                        
                        return ps;
                    }

                case TYPE_PARAM.Focus_Auto:
                    {
                        PARAM_Lens_CTRL data = (PARAM_Lens_CTRL)obj;
                        LensCtrlParam ps = new LensCtrlParam();
                        ps.FocusSpeed = data.nFocusSpeed;
                        ps.FocusDir = (FocusDir)data.nFocusDir;
                        ps.FocusPos = data.nFocusPos;
                        ps.FocusAuto = data.nFocusAuto;
                        
                        return ps;
                    }

                // The iris reads copy the four iris fields plus IrisMode.
                case TYPE_PARAM.Iris_Trigger:
                    {
                        PARAM_Lens_CTRL data = (PARAM_Lens_CTRL)obj;
                        LensCtrlParam ps = new LensCtrlParam();
                        ps.IrisSpeed = data.nIrisSpeed;
                        ps.IrisDir = (IrisDir)data.nIrisDir;
                        ps.IrisPos = data.nIrisPos;
                        ps.IrisAuto = data.nIrisAuto;
                        ps.IrisMode = data.nIrisMode;

                        return ps;
                    }

                case TYPE_PARAM.Iris_Position:
                    {
                        PARAM_Lens_CTRL data = (PARAM_Lens_CTRL)obj;
                        LensCtrlParam ps = new LensCtrlParam();
                        ps.IrisSpeed = data.nIrisSpeed;
                        ps.IrisDir = (IrisDir)data.nIrisDir;
                        ps.IrisPos = data.nIrisPos;
                        ps.IrisAuto = data.nIrisAuto;
                        ps.IrisMode = data.nIrisMode;
                        
                        return ps;
                    }

                case TYPE_PARAM.Iris_Auto:
                    {
                        PARAM_Lens_CTRL data = (PARAM_Lens_CTRL)obj;
                        LensCtrlParam ps = new LensCtrlParam();
                        ps.IrisSpeed = data.nIrisSpeed;
                        ps.IrisDir = (IrisDir)data.nIrisDir;
                        ps.IrisPos = data.nIrisPos;
                        ps.IrisAuto = data.nIrisAuto;
                        ps.IrisMode = data.nIrisMode;
                        
                        return ps;
                    }

                // AiMode copies only IrisMode out of the shared lens struct.
                case TYPE_PARAM.AiMode:
                    {
                        PARAM_Lens_CTRL data = (PARAM_Lens_CTRL)obj;
                        LensCtrlParam ps = new LensCtrlParam();
                        ps.IrisMode = data.nIrisMode;
                        return ps;
                    }

                case TYPE_PARAM.Version:
                    {
                        PARAM_VERSION data = (PARAM_VERSION)obj;
                        VersionParam ps = new VersionParam();
                        ps.Main1 = data.nMain1;
                        ps.Main2 = data.nMain2;
                        ps.Main3 = data.nMain3;
                        ps.Main4 = data.nMain4;

                        ps.Pan1 = data.nPan1;
                        ps.Pan2 = data.nPan2;
                        ps.Pan3 = data.nPan3;
                        ps.Pan4 = data.nPan4;

                        ps.Tile1 = data.nTile1;
                        ps.Tile2 = data.nTile2;
                        ps.Tile3 = data.nTile3;
                        ps.Tile4 = data.nTile4;

                        ps.Fpga1 = data.nFpga1;
                        ps.Fpga2 = data.nFpga2;
                        ps.Fpga3 = data.nFpga3;
                        ps.Fpga4 = data.nFpga4;

                        return ps;
                    }

                case TYPE_PARAM.Lens:
                    {
                        PARAM_LENS data = (PARAM_LENS)obj;
                        LensParam ps = new LensParam();
                        ps.nLensType = data.nLensType;

                        return ps;
                    }

                case TYPE_PARAM.Network:
                    {
                        PARAM_NETWORK data = (PARAM_NETWORK)obj;
                        NetWorkParam ps = new NetWorkParam();
                        ps.nIP1 = data.nIP1;
                        ps.nIP2 = data.nIP2;
                        ps.nIP3 = data.nIP3;
                        ps.nIP4 = data.nIP4;

                        ps.nSubnet1 = data.nSubnet1;
                        ps.nSubnet2 = data.nSubnet2;
                        ps.nSubnet3 = data.nSubnet3;
                        ps.nSubnet4 = data.nSubnet4;

                        ps.nGateway1 = data.nGateway1;
                        ps.nGateway2 = data.nGateway2;
                        ps.nGateway3 = data.nGateway3;
                        ps.nGateway4 = data.nGateway4;

                        ps.nMac1 = data.nMac1;
                        ps.nMac2 = data.nMac2;
                        ps.nMac3 = data.nMac3;
                        ps.nMac4 = data.nMac4;
                        ps.nMac5 = data.nMac5;
                        ps.nMac6 = data.nMac6;

                        ps.nPort = data.nPort;

                        return ps;
                    }

                case TYPE_PARAM.IR_CUT_FILTER:
                    {
                        PARAM_IR_CUT_FILTER data = (PARAM_IR_CUT_FILTER)obj;
                        IR_CUT_FILTER_Param ps = new IR_CUT_FILTER_Param();
                        ps.nFilter = data.nFilter;

                        return ps;
                    }

                case TYPE_PARAM.Freez:
                    {
                        PARAM_FREEZ data = (PARAM_FREEZ)obj;
                        Freez_Param ps = new Freez_Param();
                        ps.nFreez = data.nFreez;

                        return ps;
                    }

                case TYPE_PARAM.OnScreen:
                    {
                        PARAM_ONSCREEN data = (PARAM_ONSCREEN)obj;
                        OnScreen_Param ps = new OnScreen_Param();
                        ps.nMode = data.nMode;

                        return ps;
                    }

                case TYPE_PARAM.OsdMode:
                    {
                        PARAM_OSDMODE data = (PARAM_OSDMODE)obj;
                        OsdMode_Param ps = new OsdMode_Param();
                        ps.nDMY_MDY = data.nDMY_MDY;
                        ps.nDispDate = data.nDispDate;
                        ps.nDispLogo = data.nDispLogo;
                        ps.nMenuLang = data.nMenuLang;
                        ps.nDispInfo = data.nDispInfo;

                        return ps;
                    }

                case TYPE_PARAM.ImgAdj:
                    {
                        PARAM_IMGADJ data = (PARAM_IMGADJ)obj;
                        ImgAdj_Param ps = new ImgAdj_Param();
                        ps.nFlag1 = data.nFlag1;
                        ps.nFlag2 = data.nFlag2;
                        ps.nBlkStrech = data.nBlkStrech;
                        ps.nGamma = data.nGamma;
                        ps.nBrightness = data.nBrightness;
                        ps.nKnee = data.nKnee;
                        ps.nWhiteClip = data.nWhiteClip;
                        ps.nWDR = data.nWDR;
                        ps.nDNR = data.nDNR;
                        ps.nChromaGain = data.nChromaGain;
                        ps.nHighSens = data.nHighSens;
                        ps.nFog = data.nFog;
                        ps.nAutoKnee = data.nAutoKnee;
                        ps.nSuppress = data.nSuppress;
                        ps.nChroma_RY = data.nChroma_RY;
                        ps.nChroma_BY = data.nChroma_BY;
                        ps.nBacklight = data.nBacklight;

                        return ps;
                    }

                case TYPE_PARAM.Scene:
                    {
                        PARAM_SCENE data = (PARAM_SCENE)obj;
                        Scene_Param ps = new Scene_Param();
                        ps.nSceneMode = data.nSceneMode;
                        ps.nSceneNum = data.nSceneNum;

                        return ps;
                    }

                case TYPE_PARAM.ALC_Mode:
                    {
                        PARAM_ALC_MODE data = (PARAM_ALC_MODE)obj;
                        ALC_Mode_Param ps = new ALC_Mode_Param();
                        ps.nMode = data.nMode;
                        ps.nSLimitH = data.nSLimitH;
                        ps.nSLimitL = data.nSLimitL;
                        ps.nGLimitH = data.nGLimitH;
                        ps.nGLimitL = data.nGLimitL;
                        ps.nILimitH = data.nILimitH;
                        ps.nILimitL = data.nILimitL;

                        return ps;
                    }

                case TYPE_PARAM.Out_Pattern:
                    {
                        PARAM_VIDEO_PATTERN data = (PARAM_VIDEO_PATTERN)obj;
                        Out_Pattern_Param ps = new Out_Pattern_Param();
                        ps.nMode = data.nMode;

                        return ps;
                    }

                case TYPE_PARAM.WB_Time:
                    {
                        PARAM_WB_TIME data = (PARAM_WB_TIME)obj;
                        WB_Time_Param ps = new WB_Time_Param();
                        ps.nMode = data.nMode;

                        return ps;
                    }

                case TYPE_PARAM.ALC_Level:
                    {
                        PARAM_ALC_LEVEL data = (PARAM_ALC_LEVEL)obj;
                        ALC_Level_Param ps = new ALC_Level_Param();
                        ps.nMode = data.nMode;

                        return ps;
                    }

                case TYPE_PARAM.Genlock_Hpos:
                    {
                        PARAM_GENLOCK_HPOS data = (PARAM_GENLOCK_HPOS)obj;
                        Genlock_Hpos_Param ps = new Genlock_Hpos_Param();
                        ps.nMode = data.nMode;

                        return ps;
                    }

                case TYPE_PARAM.AI_Level:
                    {
                        PARAM_AI_LEVEL data = (PARAM_AI_LEVEL)obj;
                        AI_Level_Param ps = new AI_Level_Param();
                        ps.nAI_Std_Lev = data.nAI_Std_Lev;
                        ps.nAI_Pos_Lev = data.nAI_Pos_Lev;
                        ps.nAI_Neg_Lev = data.nAI_Neg_Lev;

                        return ps;
                    }

                case TYPE_PARAM.E_Zoom:
                    {
                        PARAM_E_ZOOM data = (PARAM_E_ZOOM)obj;
                        E_Zoom_Param ps = new E_Zoom_Param();
                        ps.nMode = data.nMode;
                        ps.nSpeed = data.nSpeed;
                        ps.nDir = data.nDir;
                        ps.nPos = data.nPos;

                        return ps;
                    }

                case TYPE_PARAM.AE_Data:
                    {
                        PARAM_AE_DATA data = (PARAM_AE_DATA)obj;
                        AE_Data_Param ps = new AE_Data_Param();
                        ps.nData = data.nData;

                        return ps;
                    }

                case TYPE_PARAM.EPTZ2:
                    {
                        PARAM_EPTZ2 data = (PARAM_EPTZ2)obj;
                        EPTZ2_Param ps = new EPTZ2_Param();
                        ps.nWinMode = data.nWinMode;
                        ps.nZoom = data.nZoom;
                        ps.nMove = data.nMove;

                        return ps;
                    }

                case TYPE_PARAM.ModelName:
                    {
                        PARAM_MODEL_NAME data = (PARAM_MODEL_NAME)obj;
                        ModelName_Param ps = new ModelName_Param();
                        // Each of the three name fields goes through Convert.ToString, so the
                        // resulting text depends on how that field is declared in
                        // PARAM_MODEL_NAME.
                        ps.nName0 = System.Convert.ToString(data.nName0);
                        ps.nName1 = System.Convert.ToString(data.nName1);
                        ps.nName2 = System.Convert.ToString(data.nName2);

                        return ps;
                    }

                case TYPE_PARAM.SpotMode:
                    {
                        PARAM_SPOT_MODE data = (PARAM_SPOT_MODE)obj;
                        SpotMode_Param ps = new SpotMode_Param();
                        ps.nFlag = data.nFlag;
                        ps.nWaku = data.nWaku;
                        ps.nSpot = data.nSpot;

                        return ps;
                    }

                case TYPE_PARAM.Photometory:
                    {
                        PARAM_PHOTOMETORY data = (PARAM_PHOTOMETORY)obj;
                        Photometory_Param ps = new Photometory_Param();
                        ps.nMode = data.nMode;
                        ps.nPosH = data.nPosH;
                        ps.nPosV = data.nPosV;

                        return ps;
                    }

                case TYPE_PARAM.EEPROM_Data:
                    {
                        PARAM_EEPROM data = (PARAM_EEPROM)obj;
                        EEPROM_Param ps = new EEPROM_Param();
                        // Only the data comes back. The address and size that were sent are not
                        // copied into the result.
                        ps.nData = data.nData;

                        return ps;
                    }

                case TYPE_PARAM.Mac_Unique:
                    {
                        PARAM_MAC_UNIQUE data = (PARAM_MAC_UNIQUE)obj;
                        Mac_Unique_Param ps = new Mac_Unique_Param();
                        ps.nFlag = data.nFlag;
                        ps.nPassCode = data.nPassCode;
                        ps.nSerialNum = data.nSerialNum;
                        ps.nMacAddress = data.nMacAddress;

                        return ps;
                    }

                case TYPE_PARAM.CH_Info:
                    {
                        PARAM_CH_INFO data = (PARAM_CH_INFO)obj;
                        CH_Info_Param ps = new CH_Info_Param();
                        ps.nLens_Code = data.nLens_Code;
                        ps.nSensor_Code = data.nSensor_Code;
                        ps.nProduct_Code = data.nProduct_Code;
                        ps.nVersion = data.nVersion;
                        ps.nName = data.nName;
                        ps.nSerial = data.nSerial;

                        return ps;
                    }

                case TYPE_PARAM.Sys_Info:
                    {
                        PARAM_SYS_INFO data = (PARAM_SYS_INFO)obj;
                        Sys_Info_Param ps = new Sys_Info_Param();
                        ps.nSys_Stat = data.nSys_Stat;
                        ps.nHDMI_Stat = data.nHDMI_Stat;
                        ps.nHDMI_Info = data.nHDMI_Info;

                        return ps;
                    }

                case TYPE_PARAM.CCU_Info:
                    {
                        PARAM_CCU_INFO data = (PARAM_CCU_INFO)obj;
                        CCU_Info_Param ps = new CCU_Info_Param();
                        ps.nRevision = data.nRevision;
                        ps.nSerial_No = data.nSerial_No;
                        ps.nBuild_Date = data.nBuild_Date;
                        ps.nBuild_Time = data.nBuild_Time;

                        return ps;
                    }

                case TYPE_PARAM.ColAdjust:
                    {
                        PARAM_COL_ADJUST data = (PARAM_COL_ADJUST)obj;
                        ColAdjust_Param ps = new ColAdjust_Param();
                        ps.nR_Gain = data.nR_Gain;
                        ps.nR_Phase = data.nR_Phase;
                        ps.nG_Gain = data.nG_Gain;
                        ps.nG_Phase = data.nG_Phase;
                        ps.nB_Gain = data.nB_Gain;
                        ps.nB_Phase = data.nB_Phase;
                        ps.nY_Gain = data.nY_Gain;
                        ps.nY_Phase = data.nY_Phase;
                        ps.nC_Gain = data.nC_Gain;
                        ps.nC_Phase = data.nC_Phase;
                        ps.nM_Gain = data.nM_Gain;
                        ps.nM_Phase = data.nM_Phase;

                        return ps;
                    }

                case TYPE_PARAM.Leds:
                    {
                        PARAM_LED data = (PARAM_LED)obj;
                        Led_Param ps = new Led_Param();
                        ps.nLED = data.nLED;

                        return ps;
                    }

                case TYPE_PARAM.Puma:
                    {
                        PARAM_PUMA data = (PARAM_PUMA)obj;
                        Puma_Param ps = new Puma_Param();
                        ps.nPan = data.nPan;
                        ps.nTilt = data.nTilt;
                        ps.nRoll = data.nRoll;
                        ps.nIO = data.nIO;

                        return ps;
                    }

                case TYPE_PARAM.PumaMnt:
                    {
                        PARAM_PUMA_MNT data = (PARAM_PUMA_MNT)obj;
                        PumaMnt_Param ps = new PumaMnt_Param();
                        ps.nMode = data.nMode;

                        return ps;
                    }

                case TYPE_PARAM.PumaCurrent:
                    {
                        PARAM_PUMA_CURRENT data = (PARAM_PUMA_CURRENT)obj;
                        PumaCurrent_Param ps = new PumaCurrent_Param();
                        ps.nStatus = data.nStatus;
                        ps.nError = data.nError;
                        ps.nPanPos = data.nPanPos;
                        ps.nTiltPos = data.nTiltPos;
                        ps.nRollPos = data.nRollPos;

                        return ps;
                    }

                case TYPE_PARAM.PumaPreset:
                    {
                        PARAM_PUMA_PRESET data = (PARAM_PUMA_PRESET)obj;
                        PumaPreset_Param ps = new PumaPreset_Param();
                        ps.nArea = data.nArea;
                        ps.nPanPos = data.nPanPos;
                        ps.nTiltPos = data.nTiltPos;
                        ps.nRollPos = data.nRollPos;
                        ps.nZoomPos = data.nZoomPos;
                        ps.nFocusPos = data.nFocusPos;

                        return ps;
                    }

                case TYPE_PARAM.PumaMotor:
                    {
                        PARAM_PUMA_MOTOR data = (PARAM_PUMA_MOTOR)obj;
                        PumaMotor_Param ps = new PumaMotor_Param();
                        ps.nPanStepAngle = data.nPanStepAngle;
                        ps.nPanGearRatio = data.nPanGearRatio;
                        ps.nPanLeftLimit = data.nPanLeftLimit;
                        ps.nPanRightLimit = data.nPanRightLimit;

                        ps.nTiltStepAngle = data.nTiltStepAngle;
                        ps.nTiltGearRatio = data.nTiltGearRatio;
                        ps.nTiltUpLimit = data.nTiltUpLimit;
                        ps.nTiltDownLimit = data.nTiltDownLimit;

                        ps.nRollStepAngle = data.nRollStepAngle;
                        ps.nRollGearRatio = data.nRollGearRatio;
                        ps.nRollCwLimit = data.nRollCwLimit;
                        ps.nRollCcwLimit = data.nRollCcwLimit;

                        return ps;
                    }

                case TYPE_PARAM.PumaSpeed:
                    {
                        PARAM_PUMA_SPEED data = (PARAM_PUMA_SPEED)obj;
                        PumaSpeed_Param ps = new PumaSpeed_Param();
                        ps.nPanSpeed = data.nPanSpeed;
                        ps.nTiltSpeed = data.nTiltSpeed;
                        ps.nRollSpeed = data.nRollSpeed;

                        return ps;
                    }

                case TYPE_PARAM.PumaCtrlMode:
                    {
                        PARAM_PUMA_CTRLMODE data = (PARAM_PUMA_CTRLMODE)obj;
                        PumaCtrlMode_Param ps = new PumaCtrlMode_Param();
                        ps.nCtrlMode = data.nCtrlMode;

                        return ps;
                    }

                // Reached for types that were read above but have no case here, such as JpegFlist,
                // RTC or EDID_Mode. The device call has already been made and checked, but null is
                // returned.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Writes one parameter group. obj must be the managed class that matches type; Factory
        /// takes an int instead, and Reboot ignores obj. flag fills nFlag for some types. The built
        /// struct is marshalled to unmanaged memory, passed to the native set call and freed, and
        /// the result goes through CheckRet with timeouts reported. Returns false when there is no
        /// handle, when not connected, for an unlisted type, or when the check fails.
        /// </summary>
        public bool SetParam(TYPE_PARAM type, int flag, object obj)
        {
            if (_hLib == IntPtr.Zero)
                return false;
            if (!_IsConnect)
                return false;

            object param = null;

            switch (type)
            {
                case TYPE_PARAM.Camera:
                    {
                        // If obj is null or of another class, obj as yields null and reading
                        // cp.Shutter throws NullReferenceException before any unmanaged memory is
                        // allocated. Every case below uses the same pattern.
                        CameraParam cp = obj as CameraParam;
                        param = new PARAM_CAMERA()
                        {
                            nShutter = cp.Shutter,
                            nAnalogGain = cp.AnalogGain,
                            nDigitalGain = cp.DigitalGain,
                            fAGC = cp.AGC,
                            nABL = cp.ABL,
                            nEnhancer_HD = cp.Enhancer_HD,
                            nEnhancer_SD1 = cp.Enhancer_SD1,
                            nEnhancer_SD2 = cp.Enhancer_SD2,
                            nEnhancer_JPEG = cp.Enhancer_JPEG,
                            nEnhancer_Core = cp.Enhancer_Core,
                            nEnhancer_Level = cp.Enhancer_Level,
                            nPaintLevelBlue = cp.PaintLevelBlue,
                            nPaintLevelRed = cp.PaintLevelRed,
                            nR_GainLevel = cp.R_GainLevel,
                            nB_GainLevel = cp.B_GainLevel,
                            nFlag = flag
                        };
                    }
                    break;

                case TYPE_PARAM.Output:
                    {
                        // The enum properties Flip and WhiteBalance are sent as their int values,
                        // the reverse of the casts in GetParam.
                        OutputParam cp = obj as OutputParam;
                        param = new PARAM_OUTPUT()
                        {
                            nHDSDIMode = cp.HDSDIMode,
                            nFlip = (int)cp.Flip,
                            fWhiteBalanceAuto = (int)cp.WhiteBalance,
                            nMultiWindow = cp.MultiWindow,
                            nAIMode = cp.AIMode,
                            nIRCut = cp.IRCut,
                            nGenLock = cp.GenLock,
                            nFlag = flag
                        };
                    }
                    break;

                case TYPE_PARAM.Lens:
                    {
                        LensParam cp = obj as LensParam;
                        // Only the lens type is sent.
                        param = new PARAM_LENS()
                        {
                            nLensType = cp.nLensType
                        };
                    }
                    break;

                case TYPE_PARAM.Network:
                    {
                        NetWorkParam cp = obj as NetWorkParam;
                        param = new PARAM_NETWORK()
                        {
                            nIP1 = cp.nIP1,
                            nIP2 = cp.nIP2,
                            nIP3 = cp.nIP3,
                            nIP4 = cp.nIP4,
                            nSubnet1 = cp.nSubnet1,
                            nSubnet2 = cp.nSubnet2,
                            nSubnet3 = cp.nSubnet3,
                            nSubnet4 = cp.nSubnet4,
                            nGateway1 = cp.nGateway1,
                            nGateway2 = cp.nGateway2,
                            nGateway3 = cp.nGateway3,
                            nGateway4 = cp.nGateway4,
                            nMac1 = cp.nMac1,
                            nMac2 = cp.nMac2,
                            nMac3 = cp.nMac3,
                            nMac4 = cp.nMac4,
                            nMac5 = cp.nMac5,
                            nMac6 = cp.nMac6,
                            nPort = cp.nPort
                        };
                    }
                    break;

                case TYPE_PARAM.Freez:
                    {
                        Freez_Param cp = obj as Freez_Param;
                        param = new PARAM_FREEZ()
                        {
                            nFreez = cp.nFreez
                        };
                    }
                    break;

                case TYPE_PARAM.OnScreen:
                    {
                        OnScreen_Param cp = obj as OnScreen_Param;
                        param = new PARAM_ONSCREEN()
                        {
                            nMode = cp.nMode
                        };
                    }
                    break;

                // Write-only lens commands (the Stop codes, ZF_Position and Iris_Step) share
                // PARAM_Lens_CTRL with the readable lens types. The whole struct, with every zoom,
                // focus and iris value from cp, is sent each time, and flag goes into nFlag.
                case TYPE_PARAM.Zoom_Stop:
                case TYPE_PARAM.Zoom_Trigger:
                case TYPE_PARAM.Zoom_Position:
                case TYPE_PARAM.Focus_Stop:
                case TYPE_PARAM.Focus_Trigger:
                case TYPE_PARAM.Focus_Position:
                case TYPE_PARAM.Focus_Auto:
                case TYPE_PARAM.ZF_Stop:
                case TYPE_PARAM.ZF_Position:
                case TYPE_PARAM.Iris_Trigger:
                case TYPE_PARAM.Iris_Position:
                case TYPE_PARAM.Iris_Step:
                case TYPE_PARAM.Iris_Auto:
                case TYPE_PARAM.AiMode:
                    {
                        LensCtrlParam cp = obj as LensCtrlParam;
                        param = new PARAM_Lens_CTRL()
                        {
                            nFlag = flag,

                            nZoomSpeed = cp.ZoomSpeed,
                            nZoomDir = (int)cp.ZoomDir,
                            nZoomPos = cp.ZoomPos,

                            nFocusSpeed = cp.FocusSpeed,
                            nFocusDir = (int)cp.FocusDir,
                            nFocusPos = cp.FocusPos,
                            nFocusAuto = cp.FocusAuto,

                            nIrisSpeed = cp.IrisSpeed,
                            nIrisDir = (int)cp.IrisDir,
                            nIrisPos = cp.IrisPos,
                            nIrisAuto = cp.IrisAuto,

                            nIrisMode = cp.IrisMode
                        };
                    }
                    break;

                case TYPE_PARAM.OsdMode:
                    {
                        OsdMode_Param cp = obj as OsdMode_Param;
                        param = new PARAM_OSDMODE()
                        {
                            nDMY_MDY = cp.nDMY_MDY,
                            nDispDate = cp.nDispDate,
                            nDispLogo = cp.nDispLogo,
                            nMenuLang = cp.nMenuLang,
                            nDispInfo = cp.nDispInfo
                        };
                    }
                    break;

                case TYPE_PARAM.ImgAdj:
                    {
                        ImgAdj_Param cp = obj as ImgAdj_Param;
                        // flag carries two bytes here: bits 0 to 7 become nFlag1 and bits 8 to 15
                        // become nFlag2, and higher bits are dropped. Example: flag 0x0302 gives
                        // nFlag1 0x02 and nFlag2 0x03.
                        param = new PARAM_IMGADJ()
                        {
                            nFlag1 = (flag & 0xFF),
                            nFlag2 = ((flag >> 8) & 0xFF),
                            nBlkStrech = cp.nBlkStrech,
                            nGamma = cp.nGamma,
                            nBrightness = cp.nBrightness,
                            nKnee = cp.nKnee,
                            nChromaGain = cp.nChromaGain,
                            nWhiteClip = cp.nWhiteClip,
                            nWDR = cp.nWDR,
                            nDNR = cp.nDNR,
                            nHighSens = cp.nHighSens,
                            nFog = cp.nFog,
                            nAutoKnee = cp.nAutoKnee,
                            nSuppress = cp.nSuppress,
                            nChroma_RY = cp.nChroma_RY,
                            nChroma_BY = cp.nChroma_BY,
                            nBacklight = cp.nBacklight
                        };
                    }
                    break;

                case TYPE_PARAM.Scene:
                    {
                        Scene_Param cp = obj as Scene_Param;
                        param = new PARAM_SCENE()
                        {
                            nSceneMode = cp.nSceneMode,
                            nSceneNum = cp.nSceneNum
                        };
                    }
                    break;

                case TYPE_PARAM.IR_CUT_FILTER:
                    {
                        IR_CUT_FILTER_Param cp = obj as IR_CUT_FILTER_Param;
                        param = new PARAM_IR_CUT_FILTER()
                        {
                            nFilter = cp.nFilter
                        };
                    }
                    break;

                case TYPE_PARAM.Factory:
                    {
                        // Factory expects a boxed int rather than a parameter class. Unboxing
                        // anything else, or null, throws.
                        int nMode = (int)obj;
                        param = new PARAM_FACTORY()
                        {
                            nMode = nMode
                        };
                    }
                    break;

                case TYPE_PARAM.Reboot:
                    {
                        // Reboot sends a default PARAM_REBOOT, and obj and flag are ignored.
                        param = new PARAM_REBOOT();
                    }
                    break;

                case TYPE_PARAM.ALC_Mode:
                    {
                        ALC_Mode_Param cp = obj as ALC_Mode_Param;
                        param = new PARAM_ALC_MODE()
                        {
                            nMode = cp.nMode,

                            nSLimitH = cp.nSLimitH,
                            nSLimitL = cp.nSLimitL,
                            nGLimitH = cp.nGLimitH,
                            nGLimitL = cp.nGLimitL,
                            nILimitH = cp.nILimitH,
                            nILimitL = cp.nILimitL
                        };
                    }
                    break;

                case TYPE_PARAM.Out_Pattern:
                    {
                        Out_Pattern_Param cp = obj as Out_Pattern_Param;
                        param = new PARAM_VIDEO_PATTERN()
                        {
                            nMode = cp.nMode
                        };
                    }
                    break;

                case TYPE_PARAM.WB_Time:
                    {
                        WB_Time_Param cp = obj as WB_Time_Param;
                        param = new PARAM_WB_TIME()
                        {
                            nMode = cp.nMode
                        };
                    }
                    break;

                case TYPE_PARAM.ALC_Level:
                // ALC_Level and ALC_Step send the same struct, with both mode and step. Only the
                // type code passed to the native call differs.
                case TYPE_PARAM.ALC_Step:
                    {
                        ALC_Level_Param cp = obj as ALC_Level_Param;
                        param = new PARAM_ALC_LEVEL()
                        {
                            nMode = cp.nMode,
                            nStep = cp.nStep
                        };
                    }
                    break;

                case TYPE_PARAM.Genlock_Hpos:
                    {
                        Genlock_Hpos_Param cp = obj as Genlock_Hpos_Param;
                        param = new PARAM_GENLOCK_HPOS()
                        {
                            nMode = cp.nMode
                        };
                    }
                    break;

                case TYPE_PARAM.AI_Level:
                    {
                        AI_Level_Param cp = obj as AI_Level_Param;
                        param = new PARAM_AI_LEVEL()
                        {
                            nAI_Std_Lev = cp.nAI_Std_Lev,
                            nAI_Pos_Lev = cp.nAI_Pos_Lev,
                            nAI_Neg_Lev = cp.nAI_Neg_Lev
                        };
                    }
                    break;

                case TYPE_PARAM.E_Zoom:
                    {
                        E_Zoom_Param cp = obj as E_Zoom_Param;
                        param = new PARAM_E_ZOOM()
                        {
                            nMode = cp.nMode,
                            nSpeed = cp.nSpeed,
                            nDir = cp.nDir,
                            nPos = cp.nPos
                        };
                    }
                    break;

                case TYPE_PARAM.AE_Data:
                    {
                        AE_Data_Param cp = obj as AE_Data_Param;
                        param = new PARAM_AE_DATA()
                        {
                            nData = cp.nData
                        };
                    }
                    break;

                case TYPE_PARAM.EPTZ2:
                    {
                        EPTZ2_Param cp = obj as EPTZ2_Param;
                        param = new PARAM_EPTZ2()
                        {
                            nWinMode = cp.nWinMode,
                            nZoom = cp.nZoom,
                            nMove = cp.nMove
                        };
                    }
                    break;

                case TYPE_PARAM.SpotMode:
                    {
                        SpotMode_Param cp = obj as SpotMode_Param;
                        // nFlag comes from the flag argument, and cp.nFlag is not used.
                        param = new PARAM_SPOT_MODE()
                        {
                            nFlag = flag,
                            nWaku = cp.nWaku,
                            nSpot = cp.nSpot
                        };
                    }
                    break;

                case TYPE_PARAM.Photometory:
                    {
                        Photometory_Param cp = obj as Photometory_Param;
                        param = new PARAM_PHOTOMETORY()
                        {
                            nMode = cp.nMode,
                            nPosH = cp.nPosH,
                            nPosV = cp.nPosV
                        };
                    }
                    break;

                case TYPE_PARAM.EEPROM_Data:
                // EEPROM_Reset shares the EEPROM_Data struct, so it also needs an EEPROM_Param
                // object with address, size and data.
                case TYPE_PARAM.EEPROM_Reset:
                    {
                        EEPROM_Param cp = obj as EEPROM_Param;
                        param = new PARAM_EEPROM()
                        {
                            nAddress = cp.nAddress,
                            nSize = cp.nSize,
                            nData = cp.nData
                        };
                    }
                    break;

                case TYPE_PARAM.Mac_Unique:
                    {
                        Mac_Unique_Param cp = obj as Mac_Unique_Param;
                        // Here nFlag comes from cp.nFlag, and the flag argument is ignored.
                        param = new PARAM_MAC_UNIQUE()
                        {
                            nFlag = cp.nFlag,
                            nPassCode = cp.nPassCode,
                            nSerialNum = cp.nSerialNum,
                            nMacAddress = cp.nMacAddress
                        };
                    }
                    break;

                case TYPE_PARAM.ColAdjust:
                    {
                        ColAdjust_Param cp = obj as ColAdjust_Param;
                        param = new PARAM_COL_ADJUST()
                        {
                            nR_Gain = cp.nR_Gain,
                            nR_Phase = cp.nR_Phase,
                            nG_Gain = cp.nG_Gain,
                            nG_Phase = cp.nG_Phase,
                            nB_Gain = cp.nB_Gain,
                            nB_Phase = cp.nB_Phase,
                            nY_Gain = cp.nY_Gain,
                            nY_Phase = cp.nY_Phase,
                            nC_Gain = cp.nC_Gain,
                            nC_Phase = cp.nC_Phase,
                            nM_Gain = cp.nM_Gain,
                            nM_Phase = cp.nM_Phase
                        };
                    }
                    break;

                case TYPE_PARAM.Leds:
                    {
                        Led_Param cp = obj as Led_Param;
                        param = new PARAM_LED()
                        {
                            nLED = cp.nLED
                        };
                    }
                    break;

                case TYPE_PARAM.Puma:
                case TYPE_PARAM.PumaTally:
                // Three Puma codes share PARAM_PUMA and send all four values. Only the type code
                // tells them apart.
                case TYPE_PARAM.PumaNew:
                    {
                        Puma_Param cp = obj as Puma_Param;
                        param = new PARAM_PUMA()
                        {
                            nPan = cp.nPan,
                            nTilt = cp.nTilt,
                            nRoll = cp.nRoll,
                            nIO = cp.nIO
                        };
                    }
                    break;

                case TYPE_PARAM.PumaMnt:
                    {
                        PumaMnt_Param cp = obj as PumaMnt_Param;
                        param = new PARAM_PUMA_MNT()
                        {
                            nMode = cp.nMode
                        };
                    }
                    break;

                case TYPE_PARAM.PumaPreset:
                // Only nArea is sent for a preset store or recall. The position fields of
                // PumaPreset_Param are not used.
                case TYPE_PARAM.PumaRecall:
                    {
                        PumaPreset_Param cp = obj as PumaPreset_Param;
                        param = new PARAM_PUMA_PRESET()
                        {
                            nArea = cp.nArea
                        };
                    }
                    break;

                // PumaPosMove appears only here, so GetParam returns null for it.
                case TYPE_PARAM.PumaPosMove:
                    {
                        PumaPosMove_Param cp = obj as PumaPosMove_Param;
                        param = new PARAM_PUMA_POSMOVE()
                        {
                            nMode = cp.nMode,

                            nPanPos = cp.nPanPos,
                            nTiltPos = cp.nTiltPos,
                            nRollPos = cp.nRollPos
                        };
                    }
                    break;

                case TYPE_PARAM.PumaSpeed:
                    {
                        PumaSpeed_Param cp = obj as PumaSpeed_Param;
                        param = new PARAM_PUMA_SPEED()
                        {
                            nPanSpeed = cp.nPanSpeed,
                            nTiltSpeed = cp.nTiltSpeed,
                            nRollSpeed = cp.nRollSpeed
                        };
                    }
                    break;

                case TYPE_PARAM.PumaCtrlMode:
                    {
                        PumaCtrlMode_Param cp = obj as PumaCtrlMode_Param;
                        param = new PARAM_PUMA_CTRLMODE()
                        {
                            nCtrlMode = cp.nCtrlMode
                        };
                    }
                    break;

                default:
                    // Types with no case here, such as Version, ModelName or PumaMotor, return
                    // false without contacting the device.
                    return false;
            }

            // Uses the same marshalling as GetParam but in one direction only: nothing is read
            // back from the buffer after the call.
            int len = Marshal.SizeOf(param);
            IntPtr ptr = Marshal.AllocHGlobal(len);
            int ret = -1;
            // There is no catch here, so an exception from marshalling or the native call frees
            // the buffer and then propagates to the caller.
            try
            {
                Marshal.StructureToPtr(param, ptr, true);
                ret = AlbaLib_SetParam(_hLib, (uint)type, ptr);
            }
            finally
            {
                Marshal.FreeHGlobal(ptr);
            }

            // timeout takes its default of true, so a timeout on a write always shows its message
            // box.
            bool bRet = CheckRet(ret, type);
            if (!bRet)
            {
                // Same reconnect rule as in GetParam. The write is not retried, and false is still
                // returned even if the reconnect succeeds.
                if ((ret & 0x80) != 0x80)
                {
                    Disconnect();
                    _IsConnect = Connect(bLAN, strIpAddress, nPort);
                    if (!_IsConnect)
                    {
                        MessageBox.Show("Can not reconnect to target!!");
                    }
                }
            }

            return bRet;
        }

        /// <summary>
        /// Passes straight through to the static native call, with no handle check, no connection
        /// check and no CheckRet. The native int result, including any error code, is returned
        /// unchanged.
        /// </summary>
        public int GetRemoteFile(string pszIpAddress, string pszSavePath)
        {
            return AlbaLib_GetRemoteFile(pszIpAddress, pszSavePath);
        }
    }
}
