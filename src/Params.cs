/*
 * The managed parameter classes that AlbaLib fills from, and sends as, the PARAM_ records of
 * Streaming_Protocol.cs, one class a parameter group, and the flag and value enums that Window1
 * sends with them. The classes stay plain, public fields only, so that DeepClone
 * (DataContractSerializer) copies them; arrays are allocated at their record's length, because
 * AlbaLib marshals them as they are and Window1 reads them before any connect.
 */
using System;

namespace SyvoTor
{
    public class CameraParam
    {
        public int Shutter;
        public int AnalogGain;
        public int DigitalGain;
        public int AGC;
        public int ABL;
        public int Enhancer_HD;
        public int Enhancer_SD1;
        public int Enhancer_SD2;
        public int Enhancer_JPEG;
        public int Enhancer_Core;
        public int Enhancer_Level;
        public int PaintLevelBlue;
        public int PaintLevelRed;
        public int R_GainLevel;
        public int B_GainLevel;
    } // CameraParam

    public class LensCtrlParam
    {
        public int ZoomSpeed;
        public ZoomDir ZoomDir;
        public int ZoomPos;
        public int FocusSpeed;
        public FocusDir FocusDir;
        public int FocusPos;
        public int FocusAuto;
        public int IrisSpeed;
        public IrisDir IrisDir;
        public int IrisPos;
        public int IrisAuto;
        public int IrisMode;
    } // LensCtrlParam

    public class OutputParam
    {
        public OutputFlip Flip;
        public OutputWB WhiteBalance;
        public int HDSDIMode;
        public int MultiWindow;
        public int AIMode;
        public int IRCut;
        public int GenLock;
    } // OutputParam

    public class VersionParam
    {
        public int Main1, Main2, Main3, Main4;
        public int Pan1, Pan2, Pan3, Pan4;
        public int Tile1, Tile2, Tile3, Tile4;
        public int Fpga1, Fpga2, Fpga3, Fpga4;
    } // VersionParam

    public class LensParam
    {
        public int nLensType;
    } // LensParam

    public class NetWorkParam
    {
        public int nIP1, nIP2, nIP3, nIP4;
        public int nSubnet1, nSubnet2, nSubnet3, nSubnet4;
        public int nGateway1, nGateway2, nGateway3, nGateway4;
        public int nMac1, nMac2, nMac3, nMac4, nMac5, nMac6;
        public int nPort;
    } // NetWorkParam

    public class IR_CUT_FILTER_Param
    {
        public int nFilter;
    } // IR_CUT_FILTER_Param

    public class Freez_Param
    {
        public int nFreez;
    } // Freez_Param

    public class OnScreen_Param
    {
        public int nMode;
    } // OnScreen_Param

    public class OsdMode_Param
    {
        public int nDMY_MDY;
        public int nDispDate;
        public int nDispLogo;
        public int nMenuLang;
        public int nDispInfo;
    } // OsdMode_Param

    public class ImgAdj_Param
    {
        public int nFlag1;
        public int nFlag2;
        public int nBlkStrech;
        public int nGamma;
        public int nBrightness;
        public int nKnee;
        public int nWhiteClip;
        public int nWDR;
        public int nDNR;
        public int nChromaGain;
        public int nHighSens;
        public int nFog;
        public int nAutoKnee;
        public int nSuppress;
        public int nChroma_RY;
        public int nChroma_BY;
        public int nBacklight;
    } // ImgAdj_Param

    public class Scene_Param
    {
        public int nSceneMode;
        public int nSceneNum;
    } // Scene_Param

    public class ALC_Mode_Param
    {
        public int nMode;
        public int nSLimitH;
        public int nSLimitL;
        public int nGLimitH;
        public int nGLimitL;
        public int nILimitH;
        public int nILimitL;
    } // ALC_Mode_Param

    public class Out_Pattern_Param
    {
        public int nMode;
    } // Out_Pattern_Param

    public class WB_Time_Param
    {
        public int nMode;
    } // WB_Time_Param

    public class ALC_Level_Param
    {
        public int nMode;
        public int nStep;
    } // ALC_Level_Param

    public class Genlock_Hpos_Param
    {
        public int nMode;
    } // Genlock_Hpos_Param

    public class AI_Level_Param
    {
        public int nAI_Std_Lev;
        public int nAI_Pos_Lev;
        public int nAI_Neg_Lev;
    } // AI_Level_Param

    public class E_Zoom_Param
    {
        public int nMode;
        public int nSpeed;
        public int nDir;
        public int nPos;
    } // E_Zoom_Param

    public class AE_Data_Param
    {
        public int nData;
    } // AE_Data_Param

    public class EPTZ2_Param
    {
        public int nWinMode;
        public int nZoom;
        public int nMove;
    } // EPTZ2_Param

    /// <summary>
    /// The three parts of the model name; empty until a connect reads them.
    /// </summary>
    public class ModelName_Param
    {
        public string nName0 = "";
        public string nName1 = "";
        public string nName2 = "";
    } // ModelName_Param

    public class SpotMode_Param
    {
        public int nFlag;
        public int nWaku;
        public byte[] nSpot = new byte[45];
    } // SpotMode_Param

    public class Photometory_Param
    {
        public int nMode;
        public byte nPosH;
        public byte nPosV;
    } // Photometory_Param

    public class EEPROM_Param
    {
        public UInt16 nAddress;
        public byte nSize;
        public byte[] nData = new byte[256];
    } // EEPROM_Param

    public class Mac_Unique_Param
    {
        public byte nFlag;
        public byte[] nPassCode = new byte[4];
        public byte[] nSerialNum = new byte[6];
        public byte[] nMacAddress = new byte[9];
    } // Mac_Unique_Param

    public class CH_Info_Param
    {
        public uint nLens_Code;
        public uint nSensor_Code;
        public uint nProduct_Code;
        public uint nVersion;
        public byte[] nName = new byte[16];
        public byte[] nSerial = new byte[16];
    } // CH_Info_Param

    public class Sys_Info_Param
    {
        public uint nSys_Stat;
        public uint nHDMI_Stat;
        public uint nHDMI_Info;
    } // Sys_Info_Param

    public class CCU_Info_Param
    {
        public int nRevision;
        public byte[] nSerial_No = new byte[16];
        public byte[] nBuild_Date = new byte[11];
        public byte[] nBuild_Time = new byte[8];
    } // CCU_Info_Param

    public class ColAdjust_Param
    {
        public sbyte nR_Gain, nR_Phase;
        public sbyte nG_Gain, nG_Phase;
        public sbyte nB_Gain, nB_Phase;
        public sbyte nY_Gain, nY_Phase;
        public sbyte nC_Gain, nC_Phase;
        public sbyte nM_Gain, nM_Phase;
    } // ColAdjust_Param

    public class Led_Param
    {
        public byte nLED;
    } // Led_Param

    /// <summary>
    /// One byte an axis (FLAG_HEADER, FLAG_PANTILT_DIR and the speed) and the IO byte.
    /// </summary>
    public class Puma_Param
    {
        public byte nPan;
        public byte nTilt;
        public byte nRoll;
        public byte nIO;
    } // Puma_Param

    public class PumaMnt_Param
    {
        public byte nMode;
    } // PumaMnt_Param

    public class PumaCurrent_Param
    {
        public byte nStatus;
        public byte nError;
        public Int16 nPanPos;
        public Int16 nTiltPos;
        public Int16 nRollPos;
    } // PumaCurrent_Param

    public class PumaPreset_Param
    {
        public byte nArea;
        public Int16 nPanPos;
        public Int16 nTiltPos;
        public Int16 nRollPos;
        public Int16 nZoomPos;
        public Int16 nFocusPos;
    } // PumaPreset_Param

    public class PumaPosMove_Param
    {
        public byte nMode;
        public Int16 nPanPos;
        public Int16 nTiltPos;
        public Int16 nRollPos;
    } // PumaPosMove_Param

    public class PumaMotor_Param
    {
        public Int16 nPanStepAngle, nPanGearRatio, nPanLeftLimit, nPanRightLimit;
        public Int16 nTiltStepAngle, nTiltGearRatio, nTiltUpLimit, nTiltDownLimit;
        public Int16 nRollStepAngle, nRollGearRatio, nRollCwLimit, nRollCcwLimit;
    } // PumaMotor_Param

    public class PumaSpeed_Param
    {
        public byte nPanSpeed;
        public byte nTiltSpeed;
        public byte nRollSpeed;
    } // PumaSpeed_Param

    public class PumaCtrlMode_Param
    {
        public byte nCtrlMode;
    } // PumaCtrlMode_Param

    /// <summary>
    /// Camera write masks, the flag of a Camera SetParam; distinct bits beside 0x20, which the
    /// enhancer setters send.
    /// </summary>
    public enum TYPE_CAMERA
    {
        Shutter = 0x01,
        Gain = 0x02,
        WB_Gain = 0x04,
        WB_PaintLevel = 0x08
    } // TYPE_CAMERA

    /// <summary>
    /// Output write masks, in the order of PARAM_OUTPUT's fields.
    /// </summary>
    public enum TYPE_OUTPUT
    {
        WB = 0x01,
        Flip = 0x02,
        HSDIMode = 0x04,
        MultiWindow = 0x08
    } // TYPE_OUTPUT

    /// <summary>
    /// ImgAdj write masks (BlkStretch 0x01, Gamma 0x02, Brightness 0x04, ...); Window1 names Gamma.
    /// </summary>
    public enum TYPE_IMGADJ
    {
        Gamma = 0x02
    } // TYPE_IMGADJ

    /// <summary>
    /// Raw gamma values: 0 is off, and the curves run from GAMMA_0_45 to GAMMA_0_34 (raw 1 to 23,
    /// as the Gamma property reads them), CINEMA_2000DT above them. Gamma_On relies on this order.
    /// </summary>
    public enum eIMGADJ
    {
        GAMMA_OFF = 0,
        GAMMA_0_45 = 1,
        GAMMA_0_34 = 23,
        CINEMA_2000DT = 24
    } // eIMGADJ

    public enum TYPE_LENS
    {
        LensType = 0x01
    } // TYPE_LENS

    public enum LensTypeId
    {
        EF2x,
        EF1_4x_STM,
        CN7x17,
        HJ22,
        HJ15,
        HJ15_LIVE
    } // LensTypeId

    public enum TYPE_NW
    {
        IP1 = 0x01
    } // TYPE_NW

    public enum TYPE_FREEZ
    {
        Freez = 0x01
    } // TYPE_FREEZ

    public enum TYPE_PHOTOMETORY
    {
        Mode = 0x01
    } // TYPE_PHOTOMETORY

    /// <summary>
    /// Photometry modes: 0 the normal centre-weighted map, SPOT_SS the 16 by 16 spot grid.
    /// </summary>
    public enum PHOTO_MODE
    {
        SPOT_SS = 1
    } // PHOTO_MODE

    public enum FLAG_MAPTOMETORY
    {
        MAP_TYPE_NML_CENTERING = 0
    } // FLAG_MAPTOMETORY

    /// <summary>
    /// Head control mode bits: angle 0x01, zoom 0x02.
    /// </summary>
    public enum eCtrlMode
    {
        PumaCtrlAngle = 0x01,
        PumaCtrlZoom = 0x02
    } // eCtrlMode

    /// <summary>
    /// nSceneMode: read (load) a scene slot, or write (save) the current settings into it.
    /// </summary>
    public enum FLAG_SCENE
    {
        SCENE_RD = 0x01,
        SCENE_WR = 0x02
    } // FLAG_SCENE

    /// <summary>
    /// ALC modes: 0 Off, 3 Shutter, 12 Bright, 14 Iris, 15 Auto.
    /// </summary>
    public enum BLCALC_FLAG
    {
        ALC_OFF = 0,
        ALC_SHUTTER_ONLY = 3,
        ALC_IRIS_ONLY = 14,
        ALC_AUTO_ALL = 15
    } // BLCALC_FLAG

    public enum VIDEODNR
    {
        ITEM_VIDEODNR_OFF,
        ITEM_VIDEODNR_LEVEL1,
        ITEM_VIDEODNR_LEVEL2,
        ITEM_VIDEODNR_LEVEL3,
        ITEM_VIDEODNR_LEVEL4,
        ITEM_VIDEODNR_LEVEL5
    } // VIDEODNR

    /// <summary>
    /// The header bit that makes a head axis byte a command: 0x80 in the old format, 0x04 in the
    /// new (PumaValidFlagOld and PumaValidFlagNew in Window1.cs).
    /// </summary>
    public enum FLAG_HEADER
    {
        FlagPumaNewMove = 0x04,
        FlagPumaMove = 0x80
    } // FLAG_HEADER

    /// <summary>
    /// The direction bits under the header: left or up 0x01, right or down 0x02, and both
    /// (DIR_MASK) to send the axis back to its centre.
    /// </summary>
    public enum FLAG_PANTILT_DIR
    {
        DIR_LEFT = 0x01,
        DIR_UP = 0x01,
        DIR_RIGHT = 0x02,
        DIR_DOWN = 0x02,
        DIR_MASK = 0x03
    } // FLAG_PANTILT_DIR
}
