/*
 * Keeps a 16-by-16 grid of mask rectangles in step with a movable cursor, and maps UI-facing
 * values onto the raw fields of several parameter structs: OSD bit fields, image adjustments,
 * scene, test pattern, ALC mode and shutter/gain limits, ALC level and WB time. Most setters write
 * one struct field and then call ParamChanged with a parameter type, a mask and the whole struct;
 * many also raise PropertyChanged so bound controls refresh. The Update methods go the other way:
 * after a struct has been refilled, they set radio buttons, enable or disable group boxes, or
 * re-raise notifications. Order matters in a few places: Gamma_On must be set before Gamma, and
 * the shutter combo boxes must be filled by SetupShutterH/SetupShutterL before the
 * ShutLimitH/ShutLimitL indices mean anything. Two helpers at the end convert between ASCII hex
 * text and bytes.
 */
using System;
using System.Timers;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Controls;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Management;
using CustomControlLibrary;
using System.Threading;
using System.Windows.Threading;


namespace SyvoTor
{
    /// <summary>
    /// Window1.xaml の相互作用ロジック
    /// </summary>
    public partial class Window1 : Window, INotifyPropertyChanged
    {
        //signal mask
        //adaptive black level start
        public void UpdateManualMask()
        {
            // Every cell is first reset to WhiteSmoke, so cells highlighted by an earlier cursor
            // position are cleared before the new block is drawn.
            int i;
            for (i = 0; i < AlcManualMaskAreaNum; i++)
                AlcManualMaskArea[i] = Brushes.WhiteSmoke;

            // The highlight is drawn only while rb_MaskSS is checked; otherwise every cell stays
            // WhiteSmoke.
            if (rb_MaskSS.IsChecked == true)
            {
                // Vertically the block spans two rows either side of alcMaskPosV, clipped at the
                // grid edges, so it shrinks near a border: alcMaskPosV = 1 gives rows 0..3, and
                // alcMaskPosV = 15 on a 16-row grid gives rows 13..15.
                int rowStart = (alcMaskPosV - 2 < 0) ? 0 : alcMaskPosV - 2;
                int rowEnd = (alcMaskPosV + 2 >= AlcManualMaskAreaVNum) ? AlcManualMaskAreaVNum - 1 : alcMaskPosV + 2;
                // Horizontally it spans two columns either side of alcMaskPosH, clamped to 0..15.
                // For example, alcMaskPosH = 5 gives columns 3..7.
                int colStart = (alcMaskPosH - 2 < 0) ? 0 : alcMaskPosH - 2;
                int colEnd = (alcMaskPosH + 2 >= AlcManualMaskAreaHNum) ? AlcManualMaskAreaHNum - 1 : alcMaskPosH + 2;

                for (int row = rowStart; row <= rowEnd; row++)
                    for (int col = colStart; col <= colEnd; col++)
                    {
                        // Cells are stored row-major, so with 16 columns row 2, column 5 is index
                        // 2 * 16 + 5 = 37. This matches the order of the rectangle table below,
                        // where rectMask_RR_CC sits at RR * 16 + CC.
                        i = row * AlcManualMaskAreaHNum + col;
                        AlcManualMaskArea[i] = Brushes.LightCyan;
                    }
                // The cursor cell itself is painted last, so DeepSkyBlue overrides the LightCyan
                // it received inside the block.
                AlcManualMaskArea[alcMaskPosV * AlcManualMaskAreaHNum + alcMaskPosH] = Brushes.DeepSkyBlue;
            }

            //Update AlcManualMaskArea
            Rectangle[] alcManualMaskArea = new Rectangle[AlcManualMaskAreaNum];
            // The named XAML rectangles are gathered into an array in the same row-major order as
            // AlcManualMaskArea, so brush i always lands on the rectangle at row i / 16, column i
            // % 16.
            alcManualMaskArea[0] = rectMask_00_00;
            alcManualMaskArea[1] = rectMask_00_01;
            alcManualMaskArea[2] = rectMask_00_02;
            alcManualMaskArea[3] = rectMask_00_03;
            alcManualMaskArea[4] = rectMask_00_04;
            alcManualMaskArea[5] = rectMask_00_05;
            alcManualMaskArea[6] = rectMask_00_06;
            alcManualMaskArea[7] = rectMask_00_07;
            alcManualMaskArea[8] = rectMask_00_08;
            alcManualMaskArea[9] = rectMask_00_09;
            alcManualMaskArea[10] = rectMask_00_10;
            alcManualMaskArea[11] = rectMask_00_11;
            alcManualMaskArea[12] = rectMask_00_12;
            alcManualMaskArea[13] = rectMask_00_13;
            alcManualMaskArea[14] = rectMask_00_14;
            alcManualMaskArea[15] = rectMask_00_15;
            alcManualMaskArea[16] = rectMask_01_00;
            alcManualMaskArea[17] = rectMask_01_01;
            alcManualMaskArea[18] = rectMask_01_02;
            alcManualMaskArea[19] = rectMask_01_03;
            alcManualMaskArea[20] = rectMask_01_04;
            alcManualMaskArea[21] = rectMask_01_05;
            alcManualMaskArea[22] = rectMask_01_06;
            alcManualMaskArea[23] = rectMask_01_07;
            alcManualMaskArea[24] = rectMask_01_08;
            alcManualMaskArea[25] = rectMask_01_09;
            alcManualMaskArea[26] = rectMask_01_10;
            alcManualMaskArea[27] = rectMask_01_11;
            alcManualMaskArea[28] = rectMask_01_12;
            alcManualMaskArea[29] = rectMask_01_13;
            alcManualMaskArea[30] = rectMask_01_14;
            alcManualMaskArea[31] = rectMask_01_15;
            alcManualMaskArea[32] = rectMask_02_00;
            alcManualMaskArea[33] = rectMask_02_01;
            alcManualMaskArea[34] = rectMask_02_02;
            alcManualMaskArea[35] = rectMask_02_03;
            alcManualMaskArea[36] = rectMask_02_04;
            alcManualMaskArea[37] = rectMask_02_05;
            alcManualMaskArea[38] = rectMask_02_06;
            alcManualMaskArea[39] = rectMask_02_07;
            alcManualMaskArea[40] = rectMask_02_08;
            alcManualMaskArea[41] = rectMask_02_09;
            alcManualMaskArea[42] = rectMask_02_10;
            alcManualMaskArea[43] = rectMask_02_11;
            alcManualMaskArea[44] = rectMask_02_12;
            alcManualMaskArea[45] = rectMask_02_13;
            alcManualMaskArea[46] = rectMask_02_14;
            alcManualMaskArea[47] = rectMask_02_15;
            alcManualMaskArea[48] = rectMask_03_00;
            alcManualMaskArea[49] = rectMask_03_01;
            alcManualMaskArea[50] = rectMask_03_02;
            alcManualMaskArea[51] = rectMask_03_03;
            alcManualMaskArea[52] = rectMask_03_04;
            alcManualMaskArea[53] = rectMask_03_05;
            alcManualMaskArea[54] = rectMask_03_06;
            alcManualMaskArea[55] = rectMask_03_07;
            alcManualMaskArea[56] = rectMask_03_08;
            alcManualMaskArea[57] = rectMask_03_09;
            alcManualMaskArea[58] = rectMask_03_10;
            alcManualMaskArea[59] = rectMask_03_11;
            alcManualMaskArea[60] = rectMask_03_12;
            alcManualMaskArea[61] = rectMask_03_13;
            alcManualMaskArea[62] = rectMask_03_14;
            alcManualMaskArea[63] = rectMask_03_15;
            alcManualMaskArea[64] = rectMask_04_00;
            alcManualMaskArea[65] = rectMask_04_01;
            alcManualMaskArea[66] = rectMask_04_02;
            alcManualMaskArea[67] = rectMask_04_03;
            alcManualMaskArea[68] = rectMask_04_04;
            alcManualMaskArea[69] = rectMask_04_05;
            alcManualMaskArea[70] = rectMask_04_06;
            alcManualMaskArea[71] = rectMask_04_07;
            alcManualMaskArea[72] = rectMask_04_08;
            alcManualMaskArea[73] = rectMask_04_09;
            alcManualMaskArea[74] = rectMask_04_10;
            alcManualMaskArea[75] = rectMask_04_11;
            alcManualMaskArea[76] = rectMask_04_12;
            alcManualMaskArea[77] = rectMask_04_13;
            alcManualMaskArea[78] = rectMask_04_14;
            alcManualMaskArea[79] = rectMask_04_15;
            alcManualMaskArea[80] = rectMask_05_00;
            alcManualMaskArea[81] = rectMask_05_01;
            alcManualMaskArea[82] = rectMask_05_02;
            alcManualMaskArea[83] = rectMask_05_03;
            alcManualMaskArea[84] = rectMask_05_04;
            alcManualMaskArea[85] = rectMask_05_05;
            alcManualMaskArea[86] = rectMask_05_06;
            alcManualMaskArea[87] = rectMask_05_07;
            alcManualMaskArea[88] = rectMask_05_08;
            alcManualMaskArea[89] = rectMask_05_09;
            alcManualMaskArea[90] = rectMask_05_10;
            alcManualMaskArea[91] = rectMask_05_11;
            alcManualMaskArea[92] = rectMask_05_12;
            alcManualMaskArea[93] = rectMask_05_13;
            alcManualMaskArea[94] = rectMask_05_14;
            alcManualMaskArea[95] = rectMask_05_15;
            alcManualMaskArea[96] = rectMask_06_00;
            alcManualMaskArea[97] = rectMask_06_01;
            alcManualMaskArea[98] = rectMask_06_02;
            alcManualMaskArea[99] = rectMask_06_03;
            alcManualMaskArea[100] = rectMask_06_04;
            alcManualMaskArea[101] = rectMask_06_05;
            alcManualMaskArea[102] = rectMask_06_06;
            alcManualMaskArea[103] = rectMask_06_07;
            alcManualMaskArea[104] = rectMask_06_08;
            alcManualMaskArea[105] = rectMask_06_09;
            alcManualMaskArea[106] = rectMask_06_10;
            alcManualMaskArea[107] = rectMask_06_11;
            alcManualMaskArea[108] = rectMask_06_12;
            alcManualMaskArea[109] = rectMask_06_13;
            alcManualMaskArea[110] = rectMask_06_14;
            alcManualMaskArea[111] = rectMask_06_15;
            alcManualMaskArea[112] = rectMask_07_00;
            alcManualMaskArea[113] = rectMask_07_01;
            alcManualMaskArea[114] = rectMask_07_02;
            alcManualMaskArea[115] = rectMask_07_03;
            alcManualMaskArea[116] = rectMask_07_04;
            alcManualMaskArea[117] = rectMask_07_05;
            alcManualMaskArea[118] = rectMask_07_06;
            alcManualMaskArea[119] = rectMask_07_07;
            alcManualMaskArea[120] = rectMask_07_08;
            alcManualMaskArea[121] = rectMask_07_09;
            alcManualMaskArea[122] = rectMask_07_10;
            alcManualMaskArea[123] = rectMask_07_11;
            alcManualMaskArea[124] = rectMask_07_12;
            alcManualMaskArea[125] = rectMask_07_13;
            alcManualMaskArea[126] = rectMask_07_14;
            alcManualMaskArea[127] = rectMask_07_15;
            alcManualMaskArea[128] = rectMask_08_00;
            alcManualMaskArea[129] = rectMask_08_01;
            alcManualMaskArea[130] = rectMask_08_02;
            alcManualMaskArea[131] = rectMask_08_03;
            alcManualMaskArea[132] = rectMask_08_04;
            alcManualMaskArea[133] = rectMask_08_05;
            alcManualMaskArea[134] = rectMask_08_06;
            alcManualMaskArea[135] = rectMask_08_07;
            alcManualMaskArea[136] = rectMask_08_08;
            alcManualMaskArea[137] = rectMask_08_09;
            alcManualMaskArea[138] = rectMask_08_10;
            alcManualMaskArea[139] = rectMask_08_11;
            alcManualMaskArea[140] = rectMask_08_12;
            alcManualMaskArea[141] = rectMask_08_13;
            alcManualMaskArea[142] = rectMask_08_14;
            alcManualMaskArea[143] = rectMask_08_15;
            alcManualMaskArea[144] = rectMask_09_00;
            alcManualMaskArea[145] = rectMask_09_01;
            alcManualMaskArea[146] = rectMask_09_02;
            alcManualMaskArea[147] = rectMask_09_03;
            alcManualMaskArea[148] = rectMask_09_04;
            alcManualMaskArea[149] = rectMask_09_05;
            alcManualMaskArea[150] = rectMask_09_06;
            alcManualMaskArea[151] = rectMask_09_07;
            alcManualMaskArea[152] = rectMask_09_08;
            alcManualMaskArea[153] = rectMask_09_09;
            alcManualMaskArea[154] = rectMask_09_10;
            alcManualMaskArea[155] = rectMask_09_11;
            alcManualMaskArea[156] = rectMask_09_12;
            alcManualMaskArea[157] = rectMask_09_13;
            alcManualMaskArea[158] = rectMask_09_14;
            alcManualMaskArea[159] = rectMask_09_15;
            alcManualMaskArea[160] = rectMask_10_00;
            alcManualMaskArea[161] = rectMask_10_01;
            alcManualMaskArea[162] = rectMask_10_02;
            alcManualMaskArea[163] = rectMask_10_03;
            alcManualMaskArea[164] = rectMask_10_04;
            alcManualMaskArea[165] = rectMask_10_05;
            alcManualMaskArea[166] = rectMask_10_06;
            alcManualMaskArea[167] = rectMask_10_07;
            alcManualMaskArea[168] = rectMask_10_08;
            alcManualMaskArea[169] = rectMask_10_09;
            alcManualMaskArea[170] = rectMask_10_10;
            alcManualMaskArea[171] = rectMask_10_11;
            alcManualMaskArea[172] = rectMask_10_12;
            alcManualMaskArea[173] = rectMask_10_13;
            alcManualMaskArea[174] = rectMask_10_14;
            alcManualMaskArea[175] = rectMask_10_15;
            alcManualMaskArea[176] = rectMask_11_00;
            alcManualMaskArea[177] = rectMask_11_01;
            alcManualMaskArea[178] = rectMask_11_02;
            alcManualMaskArea[179] = rectMask_11_03;
            alcManualMaskArea[180] = rectMask_11_04;
            alcManualMaskArea[181] = rectMask_11_05;
            alcManualMaskArea[182] = rectMask_11_06;
            alcManualMaskArea[183] = rectMask_11_07;
            alcManualMaskArea[184] = rectMask_11_08;
            alcManualMaskArea[185] = rectMask_11_09;
            alcManualMaskArea[186] = rectMask_11_10;
            alcManualMaskArea[187] = rectMask_11_11;
            alcManualMaskArea[188] = rectMask_11_12;
            alcManualMaskArea[189] = rectMask_11_13;
            alcManualMaskArea[190] = rectMask_11_14;
            alcManualMaskArea[191] = rectMask_11_15;
            alcManualMaskArea[192] = rectMask_12_00;
            alcManualMaskArea[193] = rectMask_12_01;
            alcManualMaskArea[194] = rectMask_12_02;
            alcManualMaskArea[195] = rectMask_12_03;
            alcManualMaskArea[196] = rectMask_12_04;
            alcManualMaskArea[197] = rectMask_12_05;
            alcManualMaskArea[198] = rectMask_12_06;
            alcManualMaskArea[199] = rectMask_12_07;
            alcManualMaskArea[200] = rectMask_12_08;
            alcManualMaskArea[201] = rectMask_12_09;
            alcManualMaskArea[202] = rectMask_12_10;
            alcManualMaskArea[203] = rectMask_12_11;
            alcManualMaskArea[204] = rectMask_12_12;
            alcManualMaskArea[205] = rectMask_12_13;
            alcManualMaskArea[206] = rectMask_12_14;
            alcManualMaskArea[207] = rectMask_12_15;
            alcManualMaskArea[208] = rectMask_13_00;
            alcManualMaskArea[209] = rectMask_13_01;
            alcManualMaskArea[210] = rectMask_13_02;
            alcManualMaskArea[211] = rectMask_13_03;
            alcManualMaskArea[212] = rectMask_13_04;
            alcManualMaskArea[213] = rectMask_13_05;
            alcManualMaskArea[214] = rectMask_13_06;
            alcManualMaskArea[215] = rectMask_13_07;
            alcManualMaskArea[216] = rectMask_13_08;
            alcManualMaskArea[217] = rectMask_13_09;
            alcManualMaskArea[218] = rectMask_13_10;
            alcManualMaskArea[219] = rectMask_13_11;
            alcManualMaskArea[220] = rectMask_13_12;
            alcManualMaskArea[221] = rectMask_13_13;
            alcManualMaskArea[222] = rectMask_13_14;
            alcManualMaskArea[223] = rectMask_13_15;
            alcManualMaskArea[224] = rectMask_14_00;
            alcManualMaskArea[225] = rectMask_14_01;
            alcManualMaskArea[226] = rectMask_14_02;
            alcManualMaskArea[227] = rectMask_14_03;
            alcManualMaskArea[228] = rectMask_14_04;
            alcManualMaskArea[229] = rectMask_14_05;
            alcManualMaskArea[230] = rectMask_14_06;
            alcManualMaskArea[231] = rectMask_14_07;
            alcManualMaskArea[232] = rectMask_14_08;
            alcManualMaskArea[233] = rectMask_14_09;
            alcManualMaskArea[234] = rectMask_14_10;
            alcManualMaskArea[235] = rectMask_14_11;
            alcManualMaskArea[236] = rectMask_14_12;
            alcManualMaskArea[237] = rectMask_14_13;
            alcManualMaskArea[238] = rectMask_14_14;
            alcManualMaskArea[239] = rectMask_14_15;
            alcManualMaskArea[240] = rectMask_15_00;
            alcManualMaskArea[241] = rectMask_15_01;
            alcManualMaskArea[242] = rectMask_15_02;
            alcManualMaskArea[243] = rectMask_15_03;
            alcManualMaskArea[244] = rectMask_15_04;
            alcManualMaskArea[245] = rectMask_15_05;
            alcManualMaskArea[246] = rectMask_15_06;
            alcManualMaskArea[247] = rectMask_15_07;
            alcManualMaskArea[248] = rectMask_15_08;
            alcManualMaskArea[249] = rectMask_15_09;
            alcManualMaskArea[250] = rectMask_15_10;
            alcManualMaskArea[251] = rectMask_15_11;
            alcManualMaskArea[252] = rectMask_15_12;
            alcManualMaskArea[253] = rectMask_15_13;
            alcManualMaskArea[254] = rectMask_15_14;
            alcManualMaskArea[255] = rectMask_15_15;

            // Copies the computed brushes onto the rectangles. The array is indexed up to
            // AlcManualMaskAreaNum, so that count and the 256 assignments above must agree.
            for (i = 0; i < AlcManualMaskAreaNum; i++)
                alcManualMaskArea[i].Fill = AlcManualMaskArea[i];
        }
        //adaptive black level end

        public int DMY_MDY
        {
            get { return _OsdModeParam.nDMY_MDY; }
            set {
                _OsdModeParam.nDMY_MDY = value;
                // Each OSD setter hands the whole _OsdModeParam struct to ParamChanged with mask
                // 0x01, not just the field that changed. None of these setters raises
                // PropertyChanged.
                ParamChanged(TYPE_PARAM.OsdMode, 0x01, _OsdModeParam);
            }
        }
        public int DISPDATE
        {
            get { return _OsdModeParam.nDispDate; }
            set {
                _OsdModeParam.nDispDate = value;
                ParamChanged(TYPE_PARAM.OsdMode, 0x01, _OsdModeParam);
            }
        }
        public int DISPLOGO
        {
            // Bit 0 of nDispLogo is the logo on/off flag. Bits 3..5 hold LogoPos and bits 6..7
            // hold LogoTrans, so all three properties share one byte.
            get { return _OsdModeParam.nDispLogo & 0x01; }
            set {
                // Only a value of exactly 1 sets the bit, and any other value clears it. Masking
                // with 0xfe keeps bits 1..7, so 0x48 with value 1 becomes 0x49.
                _OsdModeParam.nDispLogo = (_OsdModeParam.nDispLogo & 0xfe) | ((value == 1) ? 0x01 : 0x00);
                ParamChanged(TYPE_PARAM.OsdMode, 0x01, _OsdModeParam);
            }
        }
        public int LogoPos
        {
            // Shifts bits 3..5 down. For example, nDispLogo 0x29 gives (0x29 >> 3) & 7 = 5.
            get { return (_OsdModeParam.nDispLogo >> 3) & 0x07; }
            set
            {
                // 0xC7 clears bits 3..5 and keeps the rest. The new value is cut to three bits
                // first, so 5 gives 0x28 and 9 wraps to 1.
                _OsdModeParam.nDispLogo = (_OsdModeParam.nDispLogo & 0xC7) | ((value & 0x7) << 3);
                ParamChanged(TYPE_PARAM.OsdMode, 0x01, _OsdModeParam);
            }
        }
        public int LogoTrans
        {
            // Takes the top two bits of the byte. For example, 0x80 gives 2.
            get { return (_OsdModeParam.nDispLogo >> 6) & 0x03; }
            set
            {
                // 0x3f keeps bits 0..5, and the value is cut to two bits, so 2 becomes 0x80 and 5
                // wraps to 1.
                _OsdModeParam.nDispLogo = (_OsdModeParam.nDispLogo & 0x3f) | ((value & 0x3) << 6);
                ParamChanged(TYPE_PARAM.OsdMode, 0x01, _OsdModeParam);
            }
        }
        public int MENULANG
        {
            get { return _OsdModeParam.nMenuLang; }
            set
            {
                _OsdModeParam.nMenuLang = value;
                ParamChanged(TYPE_PARAM.OsdMode, 0x01, _OsdModeParam);
            }
        }
        public int DISPINFO
        {
            get { return _OsdModeParam.nDispInfo; }
            set{
                _OsdModeParam.nDispInfo = value;
                ParamChanged(TYPE_PARAM.OsdMode, 0x01, _OsdModeParam);
            }
        }

        public bool BlkStretch
        {
            get
            {//nBlkStrech;nWDR;nDNR;nGamma;nBrightness;nWhiteClip;  
                // Any non-zero raw value counts as on, while the setter below only ever writes 0
                // or 1.
                if (_ImgAdjParam.nBlkStrech != 0) return true;
                else return false;
            }
            set
            {
                _ImgAdjParam.nBlkStrech = value ? 0x01 : 0x00;
                ParamChanged(TYPE_PARAM.ImgAdj, 0x01, _ImgAdjParam);
                // Unlike most setters here, this one pushes the new state straight to its radio
                // buttons instead of raising PropertyChanged.
                UpdateBlkStretch();
            }
        }
        public void UpdateBlkStretch()
        {
            // The two radio buttons are always set to opposite states from the same flag, so
            // exactly one of them ends up checked.
            rb_BlkStretchOn.IsChecked = BlkStretch;
            rb_BlkStretchOff.IsChecked = !BlkStretch;
        }
        public bool WDR
        {
            get
            {
                if (_ImgAdjParam.nWDR != 0) return true;
                else return false;
            }
            set
            {
                _ImgAdjParam.nWDR = value ? 0x01 : 0x00;
                // Each image-adjust setter sends the whole _ImgAdjParam with its own mask: 0x01
                // black stretch, 0x02 gamma, 0x04 brightness, 0x10 white clip, 0x40 WDR, 0x80 DNR,
                // 0x100 chroma gain.
                ParamChanged(TYPE_PARAM.ImgAdj, 0x40, _ImgAdjParam);
                OnPropertyChanged("WDR");
                
            }
        }
        public void UpdateWDR()
        {
            rb_WDROn.IsChecked = WDR;
            rb_WDROff.IsChecked = !WDR;
            // The gamma group box is disabled whenever nAutoKnee is non-zero. Nothing in this
            // method enables it again when nAutoKnee returns to 0.
            if (_ImgAdjParam.nAutoKnee != 0)
                gb_GammaBox.IsEnabled = false;
        }
        public int DNR
        {
            get { return _ImgAdjParam.nDNR; }
            set
            {
                _ImgAdjParam.nDNR = value;
                ParamChanged(TYPE_PARAM.ImgAdj, 0x80, _ImgAdjParam);
                OnPropertyChanged("DNR");
                
            }
        }
        public void UpdateDNR()
        {
            // Levels 1..5 each check their own radio button. Zero, negative values and anything
            // above 5 all fall through to the Off button.
            rb_DNR_1.IsChecked = (DNR == 1);
            rb_DNR_2.IsChecked = (DNR == 2);
            rb_DNR_3.IsChecked = (DNR == 3);
            rb_DNR_4.IsChecked = (DNR == 4);
            rb_DNR_5.IsChecked = (DNR == 5);
            rb_DNROff.IsChecked = ((DNR <= 0) || (DNR > 5));
        }

        public decimal Gamma
        {
            get
            {
                // Raw values 3..23 map linearly to 0.35..0.55 in steps of 0.01, so nGamma 13 gives
                // 0.45. Above 23 the result is held at 0.55, values 1 and 2 (and negatives) read
                // as 0.35, and 0 reads as 0, meaning off.
                if (_ImgAdjParam.nGamma >= 3)
                {
                    if (_ImgAdjParam.nGamma <= 23)
                        return (((decimal)(_ImgAdjParam.nGamma - 3) * 0.01m) + 0.35m);
                    else
                        return 0.55m;
                }
                else
                {
                    if (_ImgAdjParam.nGamma != 0)
                        return 0.35m;
                    else
                        return 0m;
                }
            }
            set
            {
                // Inverts the getter's linear range: 0.45 gives (int)45 - 35 + 3 = 13. The cast
                // truncates, so 0.457 also gives 13. When Gamma_On is false the stored value is 0
                // whatever was passed in, so Gamma_On has to be set before this property.
                if (Gamma_On == true)
                    _ImgAdjParam.nGamma = (int)(value * 100) - 35 + 3;//if有問題
                else
                    _ImgAdjParam.nGamma = 0;
                ParamChanged(TYPE_PARAM.ImgAdj, 0x02, _ImgAdjParam);
                OnPropertyChanged("Gamma");
            }
        }
        public decimal Brightness
        {
            get
            {
                // Raw 16 is the midpoint 0, with 6.25 per raw step: 32 gives 100, 0 gives -100 and
                // 24 gives 50.
                return ((decimal)(_ImgAdjParam.nBrightness - 16) / 16m) * 100m;
            }
            set
            {
                // 50 gives (int)(0.5 * 16) + 16 = 24. The cast truncates toward zero, so small
                // values such as -3 (0.48 after scaling) collapse back to 16.
                _ImgAdjParam.nBrightness = (int)((value / 100m) * 16m) + 16;//if有問題
                ParamChanged(TYPE_PARAM.ImgAdj, 0x04, _ImgAdjParam);
                OnPropertyChanged("Brightness");
            }
        }
        public decimal WhiteClip
        {
            get
            {
                // Each raw step adds 0.45 to a base of 100, so nWhiteClip 20 gives 109 and 0 gives
                // 100.
                return ((decimal)(_ImgAdjParam.nWhiteClip * 9) / 20m) + 100m;
            }
            set
            {
                // This is the inverse of the getter, truncated: 109 gives 20, while 104 gives 80 /
                // 9, which truncates to 8. That 8 reads back as 103.6, so values between steps
                // snap down.
                _ImgAdjParam.nWhiteClip = (int)(((value-100m)*20m)/9);//if有問題
                ParamChanged(TYPE_PARAM.ImgAdj, 0x10, _ImgAdjParam);
                OnPropertyChanged("WhiteClip");
            }
        }

        public int ChromaGain
        {
            get {
                return _ImgAdjParam.nChromaGain ;
            }
            set {
                _ImgAdjParam.nChromaGain = value;//if有問題
                ParamChanged(TYPE_PARAM.ImgAdj, 0x100, _ImgAdjParam);
                OnPropertyChanged("ChromaGain");
            }
        }
        public void UpdateImgAdj()
        {
            // Each property is rebuilt from its own raw field and assigned through its setter, so
            // every setter runs again: ParamChanged and PropertyChanged fire for each one, and
            // BlkStretch also refreshes its radio buttons. The formulas round-trip, for example
            // nBrightness 24 gives 50, which gives 24 again.
            Brightness = ((decimal)(_ImgAdjParam.nBrightness - 16) / 16m) * 100m;
            // Gamma_On is set first because the Gamma setter reads it. With nGamma 0 the next line
            // computes 0.32, but since Gamma_On is now false the setter stores 0 again.
            Gamma_On = (_ImgAdjParam.nGamma != 0);
            Gamma = (((decimal)(_ImgAdjParam.nGamma - 3) * 0.01m) + 0.35m);
            BlkStretch = (_ImgAdjParam.nBlkStrech != 0);
            WhiteClip = ((decimal)(_ImgAdjParam.nWhiteClip * 9) / 20m) + 100m;
            WDR = (_ImgAdjParam.nWDR != 0);
            DNR = _ImgAdjParam.nDNR;
            ChromaGain = _ImgAdjParam.nChromaGain;
        }

        public string Board_Name
        {
            // Joins the three name parts with a dash only after the first part, so parts "X", "12"
            // and "Y" give "X-12Y".
            get { return ModelName0 + "-" + ModelName1 + ModelName2; }
        }
        public string ModelName0
        {
            get { return _ModelNameParam.nName0; }
        }
        public string ModelName1
        {
            get { return _ModelNameParam.nName1; }
        }
        public string ModelName2
        {
            get { return _ModelNameParam.nName2; }
        }
        //ISP Scene----------------------------

        public int SceneMode
        {
            get { return _SceneParam.nSceneMode; }
            // The scene setters only write the struct field. They call neither ParamChanged nor
            // OnPropertyChanged.
            set { _SceneParam.nSceneMode = value; }
        }
        public int SceneNum//ISP_Scene.nISP_SceneNum
        {
            get { return _SceneParam.nSceneNum; }
            set { _SceneParam.nSceneNum = value; }
        }
        public void UpdateScene()//MQ370都是NONE SCENE  Scene 1-5
        {
            // Scene numbers 1..5 check their matching button. Any other value, including 0 or
            // anything out of range, checks rb_SceneCur0.
            switch (_SceneParam.nSceneNum)
            {
                case 1: rb_SceneCur1.IsChecked = true; break;
                case 2: rb_SceneCur2.IsChecked = true; break;
                case 3: rb_SceneCur3.IsChecked = true; break;
                case 4: rb_SceneCur4.IsChecked = true; break;
                case 5: rb_SceneCur5.IsChecked = true; break;
                default: rb_SceneCur0.IsChecked = true; break;
            }
        }

        public int VidPattern
        {
            get { return _VidPatternParam.nMode; }
            set
            {
                _VidPatternParam.nMode = value;
                ParamChanged(TYPE_PARAM.Out_Pattern, 0x01, _VidPatternParam);
                OnPropertyChanged("VidPattern");
            }
        }
        public void UpdateVidPattern()
        {
            // Patterns 1..4 select their test-pattern button, and every other value shows live
            // video.
            switch (VidPattern)
            {
                case 1: rbVOP_CBar.IsChecked = true; break;
                case 2: rbVOP_GScale.IsChecked = true; break;
                case 3: rbVOP_CLine.IsChecked = true; break;
                case 4: rbVOP_CBar7.IsChecked = true; break;
                default: rbVOP_Live.IsChecked = true; break;
            }
        }
        public int ALCMode
        {
            get { return _ALCModeParam.nMode; }//Off-0 Brith-12 Gain-13 Iris-14 Auto-15
            set
            {
                // No PropertyChanged is raised here. The mode controls are refreshed only when
                // UpdateALCMode is called.
                _ALCModeParam.nMode = value;
                ParamChanged(TYPE_PARAM.ALC_Mode, 0x01, _ALCModeParam);
            }
        }
        private void Set_ALC_Iris()
        {
            // Any mode other than iris-only, off or 12 is forced to 0, the Off button is checked,
            // and the change is sent through ParamChanged. Modes already in that set are left
            // untouched and nothing is sent.
            if ((ALCMode != (int)BLCALC_FLAG.ALC_IRIS_ONLY) && (ALCMode != (int)BLCALC_FLAG.ALC_OFF) && (ALCMode != 12))
            {
                _ALCModeParam.nMode = 0;
                rb_ALCModeOff.IsChecked = true;
                ParamChanged(TYPE_PARAM.ALC_Mode, 0x01, _ALCModeParam);
                // Blocks the calling thread for 200 ms after sending the change, so anything the
                // caller does next starts only after that pause.
                Thread.Sleep(200);
            }
        }
        public int SLimitH
        { 
            get { return _ALCModeParam.nSLimitH; }
            set { 
                _ALCModeParam.nSLimitH = value;
                ParamChanged(TYPE_PARAM.ALC_Mode, 0x01, _ALCModeParam);
            }
        }
        public int SLimitL
        {
            get { return _ALCModeParam.nSLimitL; }
            set { 
                _ALCModeParam.nSLimitL = value;
                ParamChanged(TYPE_PARAM.ALC_Mode, 0x01, _ALCModeParam);
            }
        }
        public decimal GainLimitH
        {
            // Raw gain steps of 1 map to 3 units each, starting from raw 1 at 0: raw 5 gives 12.
            get { return Convert.ToDecimal(_ALCModeParam.nGLimitH-1) * 3; }
            set {
                // The value is converted back with Decimal.Round, which rounds halves to even, so
                // 13 gives 5.33 and then 5, and 10.5 gives 4.5 and then 4. ParamChanged and the
                // notification fire only when the rounded raw value actually differs from the
                // stored one.
                if (_ALCModeParam.nGLimitH != (int)Decimal.Round((value / 3m + 1m)))
                {
                    _ALCModeParam.nGLimitH = (int)Decimal.Round((value / 3m + 1m));
                    ParamChanged(TYPE_PARAM.ALC_Mode, 0x01, _ALCModeParam);
                    OnPropertyChanged("GainLimitH");
                }
            }
        }

        public void UpdateALCMode()
        {
            // Each mode checks its own radio button and sets a fixed combination of group boxes.
            // Automatic limits are enabled where the camera controls that quantity, and the
            // matching manual boxes are enabled where the user does.
            if (ALCMode == (int)BLCALC_FLAG.ALC_AUTO_ALL)
            {
                rb_ALCModeAuto.IsChecked = true;//auto
                gb_ShutLimit.IsEnabled = true;
                gb_GainLimit.IsEnabled = true;
                gb_ManualIris.IsEnabled = false;
                gb_ManualGain.IsEnabled = false;
                gb_ManualShut.IsEnabled = false;
                rb_ALCModeBright.IsEnabled = true;            
            }
            else if (ALCMode == (int)BLCALC_FLAG.ALC_IRIS_ONLY)
            {
                rb_ALCModeIris.IsChecked = true;//IRIS
                gb_ShutLimit.IsEnabled = true;
                gb_GainLimit.IsEnabled = true;
                gb_ManualIris.IsEnabled = true;
                gb_ManualGain.IsEnabled = false;
                gb_ManualShut.IsEnabled = false;
                rb_ALCModeBright.IsEnabled = false;            
            }
            else if (ALCMode == (int)BLCALC_FLAG.ALC_SHUTTER_ONLY)
            {
                rb_ALCModeShutter.IsChecked = true;//SHUT
                gb_ShutLimit.IsEnabled = false;
                gb_GainLimit.IsEnabled = true;
                gb_ManualIris.IsEnabled = false;
                gb_ManualGain.IsEnabled = false;
                gb_ManualShut.IsEnabled = true;
                rb_ALCModeBright.IsEnabled = true;            
            }
            else if (ALCMode == 12)
            {
                rb_ALCModeBright.IsChecked = true;//BCGM
                gb_ShutLimit.IsEnabled = false;
                gb_GainLimit.IsEnabled = false;
                gb_ManualIris.IsEnabled = true;
                gb_ManualGain.IsEnabled = true;
                gb_ManualShut.IsEnabled = false;
                rb_ALCModeBright.IsEnabled = true;
            }
            else
            {
                rb_ALCModeOff.IsChecked = true;
                gb_ShutLimit.IsEnabled = false;
                gb_GainLimit.IsEnabled = false;
                gb_ManualIris.IsEnabled = true;
                gb_ManualGain.IsEnabled = true;
                gb_ManualShut.IsEnabled = true;
                rb_ALCModeBright.IsEnabled = false;
            }
            // Raised for every mode, so bindings on SpotAreaVisibility are re-read whenever the
            // mode display is refreshed.
            OnPropertyChanged("SpotAreaVisibility");
        }
        public int ShutLimitH
        {
            get
            {
                // Converts the raw shutter value into a row index of shutterH_tbl, using the
                // column picked by f60Hz. Values below the first entry give 0, and values at or
                // above the last entry give the last row.
                if (SLimitH < shutterH_tbl[0, f60Hz])
                {
                    return 0;
                }
                else if (SLimitH >= shutterH_tbl[shutterH_tbl.GetLength(0) - 1, f60Hz])
                {
                    return shutterH_tbl.GetLength(0) - 1;
                }
                // Returns the first row whose entry is at least SLimitH, so values between entries
                // round up. With a column of 50, 100, 250 and SLimitH 120, no row before the last
                // matches and the result is row 2.
                for (int i = 0; i < shutterH_tbl.GetLength(0) - 1; i++)
                {
                    if (SLimitH <= shutterH_tbl[i, f60Hz])//1/60
                    {
                        return i;
                    }
                }
                return shutterH_tbl.GetLength(0) - 1; 
            }
            set
            {
                // For an index inside the table, the row's entry is written through SLimitH, which
                // calls ParamChanged. The notification names SLimitH rather than ShutLimitH.
                if (value < 0)
                    SLimitH = shutterH_tbl[0, f60Hz];
                else if (value >= shutterH_tbl.GetLength(0))
                    SLimitH = (shutterH_tbl.GetLength(0) - 1);
                else
                    SLimitH =  shutterH_tbl[value, f60Hz];//Shutter
                OnPropertyChanged("SLimitH");
            
            }
        }
        public void SetupShutterH()
        {
            cb_ShutterLimitH.Items.Clear();
            // One item is added per table row, in row order, so the combo box's selected index
            // lines up with the row index ShutLimitH returns.
            for (int i=0; i< shutterH_tbl.GetLength(0); i++)
            {
                //print table everytime in case of load wrong analog
                cb_ShutterLimitH.Items.Add( "1/" + shutterH_tbl[i, f60Hz].ToString());
            }
        }
        public void ResetShutterHList()
        {
            // The null check allows this to be called before the combo box exists.
            if (cb_ShutterLimitH != null)
                cb_ShutterLimitH.Items.Clear();
        }
        public void UpdateShutterH()
        {
            OnPropertyChanged("ShutLimitH");
        }

        public int ShutLimitL
        {
            get
            {
                // This works like ShutLimitH, with the same clamping at both ends but against
                // shutterL_tbl.
                if (SLimitL < shutterL_tbl[0, f60Hz])
                {
                    return 0;
                }
                else if (SLimitL >= shutterL_tbl[shutterL_tbl.GetLength(0) - 1, f60Hz])
                {
                    return shutterL_tbl.GetLength(0) - 1;
                }
                // Searches downward and returns the last row whose entry is at or below SLimitL,
                // so values between entries round down. With 50, 100, 250 and SLimitL 120 the
                // result is row 1, the opposite direction from ShutLimitH.
                for (int i = shutterL_tbl.GetLength(0) - 1; i > 0; i--)
                {
                    if (SLimitL >= shutterL_tbl[i, f60Hz])
                    {
                        return i;
                    }
                }
                return 0; 
            }
            set
            {
                if (value < 0)
                    SLimitL = shutterL_tbl[0, f60Hz];
                else if (value >= shutterL_tbl.GetLength(0))
                    SLimitL = (shutterL_tbl.GetLength(0) - 1);
                else
                    SLimitL =  shutterL_tbl[value, f60Hz];
                OnPropertyChanged("SLimitL");
            }
        }
        public void SetupShutterL()
        {
            cb_ShutterLimitL.Items.Clear();
            for (int i = 0; i < shutterL_tbl.GetLength(0); i++)
            {
                //print table everytime in case of load wrong analog
                cb_ShutterLimitL.Items.Add("1/" + shutterL_tbl[i, f60Hz].ToString());
            }
        }
        public void ResetShutterLList()
        {
            if (cb_ShutterLimitL != null)
                cb_ShutterLimitL.Items.Clear();
        }
        public void UpdateShutterL()
        {
            OnPropertyChanged("ShutLimitL");
        }
        public decimal ALCLevel
        {
            get
            {
                // Maps the raw level to a percentage on either side of ALC_center, with each side
                // scaled separately. With a minimum of 0, a centre of 50 and a maximum of 150, raw
                // 100 gives 50 / (100 / 100) = 50 and raw 25 gives -25 / (50 / 100) = -50.
                if ((decimal)_ALCLevelParam.nMode >= ALC_center)
                    return (((decimal)_ALCLevelParam.nMode - ALC_center) / ((ALC_maximum - ALC_center) / 100));
                else
                    return (((decimal)_ALCLevelParam.nMode - ALC_center) / ((ALC_center - ALC_minimum) / 100));
            }
            set
            {
                decimal alc;
                // Positive percentages scale into the upper span and negative ones into the lower
                // span. Using the same numbers, 50 gives 50 * 100 / 100 + 50 = 100.
                if (value >= 0)
                    alc = (((value * (ALC_maximum - ALC_center)) / 100) + ALC_center);
                else
                    alc = (((value * (ALC_center - ALC_minimum)) / 100) + ALC_center);
                // The result is clamped to the minimum and maximum and then truncated toward zero.
                // With the numbers above, 120 gives 170, which is clamped to 150.
                _ALCLevelParam.nMode = (alc > ALC_maximum) ? (int)ALC_maximum :
                                                 (alc < ALC_minimum) ? (int)ALC_minimum : (int)alc;
                ParamChanged(TYPE_PARAM.ALC_Level, 0x01, _ALCLevelParam);
                OnPropertyChanged("ALCLevel");
            }
        }
        public void UpdateALCLevel()
        {
            OnPropertyChanged("ALCLevel");
        }
        public int WBTime
        {
            get { return _WBTimeParam.nMode; }
            set {
                _WBTimeParam.nMode = value;
                ParamChanged(TYPE_PARAM.WB_Time, 0x01, _WBTimeParam);
                OnPropertyChanged("WBTime");
            }
        }
        public void UpdateWBTime()
        {
            OnPropertyChanged("WBTime");
        }
        public byte[] ChangeHexToByte(byte[] hex_data, int length)
        {
            int i, j = 0;
            // The output is always a fresh 16-byte array. Bytes past length / 2 stay zero, and
            // with an odd length the last character is ignored.
            byte[] byte_data = new byte[16];
            byte temp, temp2;
            for (i = 0; i < (length / 2); i++) 
            {
                // Each character must be an ASCII hex digit: 0x30..0x39 for '0'..'9', 0x41..0x46
                // for 'A'..'F', or 0x61..0x66 for 'a'..'f'. A single bad character makes the whole
                // call return null instead of a partial result.
                if ((hex_data[i * 2] >= 0x30) && (hex_data[i * 2] <= 0x39))
                    temp = (byte)(hex_data[i * 2] - 0x30);
                else if ((hex_data[i * 2] >= 0x41) && (hex_data[i * 2] <= 0x46))
                    temp = (byte)(hex_data[i * 2] - 0x41 + 10);
                else if ((hex_data[i * 2] >= 0x61) && (hex_data[i * 2] <= 0x66))
                    temp = (byte)(hex_data[i * 2] - 0x61 + 10);
                else
                    return null;

                if ((hex_data[(i * 2) + 1] >= 0x30) && (hex_data[(i * 2) + 1] <= 0x39))
                    temp2 = (byte)(hex_data[(i * 2) + 1] - 0x30);
                else if ((hex_data[(i * 2) + 1] >= 0x41) && (hex_data[(i * 2) + 1] <= 0x46))
                    temp2 = (byte)(hex_data[(i * 2) + 1] - 0x41 + 10);
                else if ((hex_data[(i * 2) + 1] >= 0x61) && (hex_data[(i * 2) + 1] <= 0x66))
                    temp2 = (byte)(hex_data[(i * 2) + 1] - 0x61 + 10);
                else
                    return null;

                // The first character becomes the high nibble. For example, bytes 0x31 and 0x41
                // ('1', 'A') give 1 and 10, which combine to 0x1A.
                byte_data[j] = (byte)((temp << 4) + temp2);
                j++;
            }
            return byte_data;
        }
        public String ChangeByteToHEX(byte byte_data)
        {
            String strReturn = "";
            int iTempData = 0;
            string[] hexLetters = new string[] { "A", "B", "C", "D", "E", "F" };

            // Byte values 0..255 make the high nibble 0..15, so both branches together always give
            // exactly two uppercase characters. For example, 171 gives 10 and 11, so "AB", and 5
            // gives "05".
            iTempData = byte_data / 16;
            if ((iTempData >= 0) && (iTempData <= 9)) 
                strReturn += iTempData.ToString();
            else if ((iTempData >= 10) && (iTempData <= 15)) 
                strReturn += hexLetters[iTempData - 10];

            // The low nibble becomes the second character.
            iTempData = byte_data % 16;
            if ((iTempData >= 0) && (iTempData <= 9)) 
                strReturn += iTempData.ToString();
            else if ((iTempData >= 10) && (iTempData <= 15)) 
                strReturn += hexLetters[iTempData - 10];

            return strReturn;
        }
    }
}
