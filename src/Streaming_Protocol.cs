/*
 * Declares the parameter kinds of a camera control protocol and a fixed binary record for each
 * kind's payload. TYPE_PARAM names the kinds, and the small direction and mode enums give the
 * numbers that record fields carry. Every PARAM_ struct but PARAM_EPTZ2 uses sequential layout
 * with Pack = 1, so fields sit back to back with no padding. Field order is therefore offset
 * order, and a record's byte size is just the sum of its field sizes. Text and byte arrays are
 * declared with MarshalAs and a fixed SizeConst, so their marshalled length never depends on the
 * managed value.
 */
using System;
using System.Runtime.InteropServices;

namespace SyvoTor
{
    /// <summary>
    /// Members carry no explicit values, so each is numbered by its position, from None = 0 up to
    /// Max = 67. Inserting or reordering a member renumbers every member after it; for example,
    /// ColAdjust is 56 only because 56 members come before it.
    /// </summary>
    public enum TYPE_PARAM
    {
        None,
        Camera,
        Output,
        LensCtrl,
        Zoom_Stop,
        Zoom_Trigger,
        Zoom_Position,
        Focus_Stop,
        Focus_Trigger,
        Focus_Position,
        Focus_Auto,
        ZF_Stop,
        ZF_Position,
        Iris_Trigger,
        Iris_Position,
        Iris_Step,
        Iris_Auto,
        AiMode,
        Version,
        Lens,
        Network,
        IR_CUT_FILTER,
        JPEG_Comp,
        Freez,
        OsdMode,
        ImgAdj,
        JpegPlay,
        JpegFlist,
        Scene,
        Factory,
        RTC,
        Reboot,
        ALC_Mode,
        Leica_Version,
        Out_Pattern,
        EDID_Mode,
        WB_Time,
        ALC_Level,
        ALC_Step,
        Genlock_Hpos,
        AI_Level,
        E_Zoom,
        AE_Data,
        OnScreen,
        EPTZ2,
        ModelName,
        SpotMode,
        Photometory,
        EEPROM_Data,
        EEPROM_Reset,
        Mac_Unique,
        Puma,
        CH_Info,
        Sys_Info,
        CCU_Info,
        PumaMnt,
        ColAdjust,                  // 色空間調整
        Leds,
        PumaCurrent,
        PumaTally,
        PumaNew,
        PumaPreset,
        PumaRecall,
        PumaPosMove,
        PumaMotor,
        PumaSpeed,
        PumaCtrlMode,
        Max
    } // TYPE_PARAM;

    /// <summary>
    /// Numbered by position as None = 0, Wide = 1, Tele = 2, with zero for none as in FocusDir and
    /// IrisDir.
    /// </summary>
    public enum ZoomDir
    {
        None,
        Wide,
        Tele
    } // ZoomDir;

    /// <summary>
    /// None = 0, Near = 1, Far = 2.
    /// </summary>
    public enum FocusDir
    {
        None,
        Near,
        Far
    } // FocusDir;

    /// <summary>
    /// None = 0, Open = 1, Close = 2.
    /// </summary>
    public enum IrisDir
    {
        None,
        Open,
        Close
    } // IrisDir;

    /// <summary>
    /// Normal = 0, Mirror = 1, UpsideDown = 2, MirrorAndUpsideDown = 3; carried in nFlip.
    /// </summary>
    public enum OutputFlip
    {
        Normal,
        Mirror,
        UpsideDown,
        MirrorAndUpsideDown
    } // OutputFlip;

    /// <summary>
    /// Auto = 0, Manual = 1, OnePush = 2, K3200 = 3, K5600 = 4; carried in fWhiteBalanceAuto.
    /// </summary>
    public enum OutputWB
    {
        Auto,
        Manual,
        OnePush,
        K3200,
        K5600
    } // OutputWB;

    /// <summary>
    /// nFlag comes first, as in PARAM_OUTPUT, then fifteen values: sixteen Int32 values, 64 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct PARAM_CAMERA
    {
        /// <summary>
        /// With Pack = 1, nFlag sits at offset 0 and each following field at the next multiple of
        /// 4, ending with nB_GainLevel at offset 60.
        /// </summary>
        public Int32 nFlag;

        public Int32 nShutter;

        public Int32 nAnalogGain;

        public Int32 nDigitalGain;

        public Int32 fAGC;

        public Int32 nABL;

        public Int32 nEnhancer_HD;

        public Int32 nEnhancer_SD1;

        public Int32 nEnhancer_SD2;

        public Int32 nEnhancer_JPEG;

        public Int32 nEnhancer_Core;

        public Int32 nEnhancer_Level;

        public Int32 nPaintLevelBlue;

        public Int32 nPaintLevelRed;

        public Int32 nR_GainLevel;

        public Int32 nB_GainLevel;
    } // PARAM_CAMERA

    /// <summary>
    /// The mode and the shutter, gain and iris limits: seven Int32 values, 28 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct PARAM_ALC_MODE
    {
        public Int32 nMode;

        public Int32 nSLimitH;

        public Int32 nSLimitL;

        public Int32 nGLimitH;

        public Int32 nGLimitL;

        public Int32 nILimitH;

        public Int32 nILimitL;
    } // PARAM_ALC_MODE

    /// <summary>
    /// The level and the step command share this record: two Int32 values, 8 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct PARAM_ALC_LEVEL
    {
        public Int32 nMode;

        public Int32 nStep;
    } // PARAM_ALC_LEVEL

    /// <summary>
    /// Three Int32 values, 12 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct PARAM_AI_LEVEL
    {
        public Int32 nAI_Std_Lev;

        public Int32 nAI_Pos_Lev;

        public Int32 nAI_Neg_Lev;
    } // PARAM_AI_LEVEL

    /// <summary>
    /// A single Int32, so the record is 4 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct PARAM_AE_DATA
    {
        public Int32 nData;
    } // PARAM_AE_DATA

    /// <summary>
    /// The record is 4 × 4 + 16 + 16 = 48 bytes. The name and serial are ASCII bytes, which
    /// Window1 decodes as text.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct PARAM_CH_INFO
    {
        public UInt32 nLens_Code;

        public UInt32 nSensor_Code;

        public UInt32 nProduct_Code;

        public UInt32 nVersion;

        /// <summary>
        /// Under ByValArray the managed array must hold exactly 16 elements when the struct is
        /// marshalled to unmanaged memory. nName starts at offset 16 and nSerial at 32.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst=16, ArraySubType=UnmanagedType.U1)]
        public byte[] nName;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst=16, ArraySubType=UnmanagedType.U1)]
        public byte[] nSerial;
    } // PARAM_CH_INFO

    /// <summary>
    /// The record is 4 + 16 + 11 + 8 = 39 bytes. The serial, the build date ("Mmm dd yyyy") and
    /// the build time ("hh:mm:ss") are ASCII bytes with no terminating null.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct PARAM_CCU_INFO
    {
        public Int32 nRevision;

        /// <summary>
        /// Offsets under Pack = 1 are nSerial_No at 4, nBuild_Date at 20 and nBuild_Time at 31, and
        /// the odd 39-byte total gets no trailing padding.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst=16, ArraySubType=UnmanagedType.U1)]
        public byte[] nSerial_No;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst=11, ArraySubType=UnmanagedType.U1)]
        public byte[] nBuild_Date;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst=8, ArraySubType=UnmanagedType.U1)]
        public byte[] nBuild_Time;
    } // PARAM_CCU_INFO

    /// <summary>
    /// Twelve signed bytes make 12 bytes in all, each ranging from -128 to 127, laid out as gain
    /// and phase pairs in the order R, G, B, Y, C, M.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct PARAM_COL_ADJUST
    {
        public sbyte nR_Gain;
        public sbyte nR_Phase;
        public sbyte nG_Gain;
        public sbyte nG_Phase;
        public sbyte nB_Gain;
        public sbyte nB_Phase;
        public sbyte nY_Gain;
        public sbyte nY_Phase;
        public sbyte nC_Gain;
        public sbyte nC_Phase;
        public sbyte nM_Gain;
        public sbyte nM_Phase;
    } // PARAM_COL_ADJUST

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct PARAM_EDID_MODE
    {
        public Int32 nMode;
    } // PARAM_EDID_MODE

    /// <summary>
    /// The record is 2 + 1 + 256 = 259 bytes. Pack = 1 keeps nSize at offset 2 and nData at offset
    /// 3, with no padding before the array.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct PARAM_EEPROM
    {
        /// <summary>
        /// A UInt16 address spans 0 to 65535, while nSize, a byte, spans 0 to 255.
        /// </summary>
        public UInt16 nAddress;

        public byte nSize;

        /// <summary>
        /// nData must hold exactly 256 elements when marshalled to unmanaged memory.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst=256, ArraySubType=UnmanagedType.U1)]
        public byte[] nData;
    } // PARAM_EEPROM

    /// <summary>
    /// This struct has no StructLayout attribute, but C# structs default to sequential layout and
    /// three Int32 fields need no padding. It is still 12 bytes, with nWinMode, nZoom and nMove at
    /// offsets 0, 4 and 8.
    /// </summary>
    internal struct PARAM_EPTZ2
    {
        public Int32 nWinMode;

        public Int32 nZoom;

        public Int32 nMove;
    } // PARAM_EPTZ2

    /// <summary>
    /// Four Int32 values make a 16-byte record, nMode through nPos at offsets 0 to 12.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct PARAM_E_ZOOM
    {
        public Int32 nMode;

        public Int32 nSpeed;

        public Int32 nDir;

        public Int32 nPos;
    } // PARAM_E_ZOOM

    /// <summary>
    /// One Int32, 4 bytes, the same shape as PARAM_FREEZ, PARAM_GENLOCK_HPOS, PARAM_IR_CUT_FILTER
    /// and PARAM_JPEG_COMP below.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct PARAM_FACTORY
    {
        public Int32 nMode;
    } // PARAM_FACTORY

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct PARAM_FREEZ
    {
        public Int32 nFreez;
    } // PARAM_FREEZ

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct PARAM_GENLOCK_HPOS
    {
        public Int32 nMode;
    } // PARAM_GENLOCK_HPOS

    /// <summary>
    /// Seventeen Int32 values make 68 bytes. The two flag words come first at offsets 0 and 4, and
    /// nBacklight ends the record at offset 64.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct PARAM_IMGADJ
    {
        public Int32 nFlag1;

        public Int32 nFlag2;

        public Int32 nBlkStrech;

        public Int32 nGamma;

        public Int32 nBrightness;

        public Int32 nKnee;

        public Int32 nWhiteClip;

        public Int32 nWDR;

        public Int32 nDNR;

        public Int32 nChromaGain;

        public Int32 nHighSens;

        public Int32 nFog;

        public Int32 nAutoKnee;

        public Int32 nSuppress;

        public Int32 nChroma_RY;

        public Int32 nChroma_BY;

        public Int32 nBacklight;
    } // PARAM_IMGADJ

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct PARAM_IR_CUT_FILTER
    {
        /// <summary>
        /// C# int is Int32, so this is the same 4-byte shape as its neighbours.
        /// </summary>
        public int nFilter;
    } // PARAM_IR_CUT_FILTER

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct PARAM_JPEG_COMP
    {
        public Int32 nComp;
    } // PARAM_JPEG_COMP

    /// <summary>
    /// The record is 4 + 10 × 15 = 154 bytes. The ten names are separate fields rather than an
    /// array, so name k starts at offset 4 + 15 × k.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct PARAM_JPEG_FLIST
    {
        public Int32 nFNum;

        /// <summary>
        /// ByValTStr under the default ANSI character set reserves 15 bytes including the
        /// terminating null. At most 14 characters survive marshalling, and longer names are cut.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst=15)]
        public string nFName0;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst=15)]
        public string nFName1;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst=15)]
        public string nFName2;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst=15)]
        public string nFName3;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst=15)]
        public string nFName4;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst=15)]
        public string nFName5;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst=15)]
        public string nFName6;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst=15)]
        public string nFName7;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst=15)]
        public string nFName8;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst=15)]
        public string nFName9;
    } // PARAM_JPEG_FLIST

    /// <summary>
    /// The record is 4 + 16 = 20 bytes, and nFName keeps at most 15 characters because the last of
    /// its 16 bytes holds the null.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct PARAM_JPEG_PLAY
    {
        public Int32 nMode;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string nFName;
    } // PARAM_JPEG_PLAY

    /// <summary>
    /// A single byte, so the record is 1 byte long.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct PARAM_LED
    {
        public byte nLED;
    } // PARAM_LED

    /// <summary>
    /// Four Int32 values make 16 bytes: two firmware words, then two FPGA words.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct PARAM_LEICA_VERSION
    {
        public Int32 nFirm1;

        public Int32 nFirm2;

        public Int32 nFpga1;

        public Int32 nFpga2;
    } // PARAM_LEICA_VERSION

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct PARAM_LENS
    {
        public Int32 nLensType;
    } // PARAM_LENS

    /// <summary>
    /// Thirteen Int32 values make 52 bytes. nFlag leads as in PARAM_CAMERA and PARAM_OUTPUT,
    /// followed by the zoom group (three words), the focus group (four) and the iris group (five).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct PARAM_Lens_CTRL
    {
        public Int32 nFlag;

        public Int32 nZoomSpeed;

        public Int32 nZoomDir;

        public Int32 nZoomPos;

        public Int32 nFocusSpeed;

        public Int32 nFocusDir;

        public Int32 nFocusPos;

        public Int32 nFocusAuto;

        public Int32 nIrisSpeed;

        public Int32 nIrisDir;

        public Int32 nIrisPos;

        public Int32 nIrisAuto;

        public Int32 nIrisMode;
    } // PARAM_Lens_CTRL

    /// <summary>
    /// The record is 1 + 4 + 6 + 9 = 20 bytes, with nPassCode at offset 1, nSerialNum at 5 and
    /// nMacAddress at 11. Each array must have exactly its SizeConst elements when marshalled to
    /// unmanaged memory.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct PARAM_MAC_UNIQUE
    {
        public byte nFlag;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst=4, ArraySubType=UnmanagedType.U1)]
        public byte[] nPassCode;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst=6, ArraySubType=UnmanagedType.U1)]
        public byte[] nSerialNum;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst=9, ArraySubType=UnmanagedType.U1)]
        public byte[] nMacAddress;
    } // PARAM_MAC_UNIQUE

    /// <summary>
    /// Three 9-byte ANSI text fields make 27 bytes. Each keeps at most 8 characters, because its
    /// ninth byte holds the null.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct PARAM_MODEL_NAME
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst=9)]
        public string nName0;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst=9)]
        public string nName1;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst=9)]
        public string nName2;
    } // PARAM_MODEL_NAME

    /// <summary>
    /// Nineteen Int32 values make 76 bytes, and each part of an address takes a whole Int32. The
    /// four IP parts sit at offsets 0 to 12, the subnet at 16 to 28, the gateway at 32 to 44, the
    /// six MAC parts at 48 to 68, and nPort at 72.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct PARAM_NETWORK
    {
        public Int32 nIP1;

        public Int32 nIP2;

        public Int32 nIP3;

        public Int32 nIP4;

        public Int32 nSubnet1;

        public Int32 nSubnet2;

        public Int32 nSubnet3;

        public Int32 nSubnet4;

        public Int32 nGateway1;

        public Int32 nGateway2;

        public Int32 nGateway3;

        public Int32 nGateway4;

        public Int32 nMac1;

        public Int32 nMac2;

        public Int32 nMac3;

        public Int32 nMac4;

        public Int32 nMac5;

        public Int32 nMac6;

        public Int32 nPort;
    } // PARAM_NETWORK

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct PARAM_ONSCREEN
    {
        public Int32 nMode;
    } // PARAM_ONSCREEN

    /// <summary>
    /// Five Int32 values, 20 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct PARAM_OSDMODE
    {
        public Int32 nDMY_MDY;

        public Int32 nDispDate;

        public Int32 nDispLogo;

        public Int32 nMenuLang;

        public Int32 nDispInfo;
    } // PARAM_OSDMODE

    /// <summary>
    /// Eight Int32 values make 32 bytes, with nFlag at offset 0 as in PARAM_CAMERA.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct PARAM_OUTPUT
    {
        public Int32 nFlag;

		public Int32 fWhiteBalanceAuto;

		public Int32 nFlip;

        public Int32 nHDSDIMode;

        public Int32 nMultiWindow;

        public Int32 nAIMode;

        public Int32 nIRCut;

        public Int32 nGenLock;
	} // PARAM_OUTPUT

    /// <summary>
    /// The record is 4 + 1 + 1 = 6 bytes. Because of Pack = 1, the two byte positions follow nMode
    /// directly at offsets 4 and 5, each ranging from 0 to 255.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct PARAM_PHOTOMETORY
    {
        public Int32 nMode;

        public byte nPosH;

        public byte nPosV;
    } // PARAM_PHOTOMETORY

    /// <summary>
    /// Four single bytes, 4 bytes in all.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct PARAM_PUMA
    {
        public byte nPan;

        public byte nTilt;

        public byte nRoll;

        public byte nIO;
    } // PARAM_PUMA

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct PARAM_PUMA_CTRLMODE
    {
        public byte nCtrlMode;
    } // PARAM_PUMA_CTRLMODE

    /// <summary>
    /// The record is 1 + 1 + 3 × 2 = 8 bytes. The two leading bytes place the signed Int16
    /// positions at offsets 2, 4 and 6, each ranging from -32768 to 32767.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct PARAM_PUMA_CURRENT
    {
        public byte nStatus;

        public byte nError;

        public Int16 nPanPos;

        public Int16 nTiltPos;

        public Int16 nRollPos;
    } // PARAM_PUMA_CURRENT

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct PARAM_PUMA_MNT
    {
        public byte nMode;
    } // PARAM_PUMA_MNT

    /// <summary>
    /// Twelve Int16 values make 24 bytes. Pan, tilt and roll each get a step angle, a gear ratio
    /// and two limits, so the tilt group starts at offset 8 and the roll group at 16.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct PARAM_PUMA_MOTOR
    {
        public Int16 nPanStepAngle;

        public Int16 nPanGearRatio;

        public Int16 nPanLeftLimit;

        public Int16 nPanRightLimit;

        public Int16 nTiltStepAngle;

        public Int16 nTiltGearRatio;

        public Int16 nTiltUpLimit;

        public Int16 nTiltDownLimit;

        public Int16 nRollStepAngle;

        public Int16 nRollGearRatio;

        public Int16 nRollCwLimit;

        public Int16 nRollCcwLimit;
    } // PARAM_PUMA_MOTOR

    /// <summary>
    /// The record is 8 bytes. nMode and nReserved fill offsets 0 and 1, which puts the three Int16
    /// positions at 2, 4 and 6, as in PARAM_PUMA_CURRENT.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct PARAM_PUMA_POSMOVE
    {
        public byte nMode;

        public byte nReserved;

        public Int16 nPanPos;

        public Int16 nTiltPos;

        public Int16 nRollPos;
    } // PARAM_PUMA_POSMOVE

    /// <summary>
    /// The record is 12 bytes. nArea and nReserved come first, then five Int16 positions at offsets
    /// 2 to 10, with zoom and focus following the three axes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct PARAM_PUMA_PRESET
    {
        public byte nArea;

        public byte nReserved;

        public Int16 nPanPos;

        public Int16 nTiltPos;

        public Int16 nRollPos;

        public Int16 nZoomPos;

        public Int16 nFocusPos;
    } // PARAM_PUMA_PRESET

    /// <summary>
    /// Three bytes, one speed per axis, with nothing after nRollSpeed.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct PARAM_PUMA_SPEED
    {
        public byte nPanSpeed;

        public byte nTiltSpeed;

        public byte nRollSpeed;
    } // PARAM_PUMA_SPEED

    /// <summary>
    /// One Int32, 4 bytes; nDummy is the record's only field.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct PARAM_REBOOT
    {
        public int nDummy;
    } // PARAM_REBOOT

    /// <summary>
    /// Five Int32 values make 20 bytes, running from year to minute, with no seconds field.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct PARAM_RTC
    {
        public Int32 nRTCYear;

        public Int32 nRTCMonth;

        public Int32 nRTCDay;

        public Int32 nRTCHour;

        public Int32 nRTCMinute;
    } // PARAM_RTC

    /// <summary>
    /// Two Int32 values make 8 bytes, nSceneMode then nSceneNum.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct PARAM_SCENE
    {
        public Int32 nSceneMode;

        public Int32 nSceneNum;
    } // PARAM_SCENE

    /// <summary>
    /// The record is 4 + 4 + 45 = 53 bytes. nSpot starts at offset 8 and must hold exactly 45
    /// elements when marshalled to unmanaged memory.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct PARAM_SPOT_MODE
    {
        public Int32 nFlag;

        public Int32 nWaku;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst=45, ArraySubType=UnmanagedType.U1)]
        public byte[] nSpot;
    } // PARAM_SPOT_MODE

    /// <summary>
    /// Three UInt32 values make 12 bytes, unsigned like the code fields of PARAM_CH_INFO.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct PARAM_SYS_INFO
    {
        public UInt32 nSys_Stat;

        public UInt32 nHDMI_Stat;

        public UInt32 nHDMI_Info;
    } // PARAM_SYS_INFO

    /// <summary>
    /// Sixteen Int32 values make 64 bytes in four groups of four: main, pan, tile and FPGA,
    /// starting at offsets 0, 16, 32 and 48.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct PARAM_VERSION
    {
        public Int32 nMain1;

        public Int32 nMain2;

        public Int32 nMain3;

        public Int32 nMain4;

        public Int32 nPan1;

        public Int32 nPan2;

        public Int32 nPan3;

        public Int32 nPan4;

        public Int32 nTile1;

        public Int32 nTile2;

        public Int32 nTile3;

        public Int32 nTile4;

        public Int32 nFpga1;

        public Int32 nFpga2;

        public Int32 nFpga3;

        public Int32 nFpga4;
    } // PARAM_VERSION

    /// <summary>
    /// One Int32, 4 bytes, the same shape as PARAM_WB_TIME below.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct PARAM_VIDEO_PATTERN
    {
        public Int32 nMode;
    } // PARAM_VIDEO_PATTERN

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct PARAM_WB_TIME
    {
        public Int32 nMode;
    } // PARAM_WB_TIME
}
