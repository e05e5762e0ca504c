// AlbaLib against the camera stand-in (stubs/albalib), called as Window1 calls it.
using System.Linq;
using System.Threading;
using System.Windows;
using SyvoTor;
using Xunit;

namespace CameraControl.Tests
{
    /// <summary>
    /// Each test gets its own instance of this class, so every test starts from a fresh AlbaLib and
    /// must connect it first.
    /// </summary>
    public class AlbaLibTests
    {
        private readonly AlbaLib lib = new AlbaLib();

        public AlbaLibTests()
        {
            // Shown collects the messages raised during a call; it is cleared here so that the
            // Single() checks below see only the message of the current test.
            MessageBox.Shown.Clear();
        }

        private AlbaLib Connected()
        {
            // The assert stops a test at the connect step when the connection fails, rather than
            // letting it fail later at an unrelated read.
            Assert.True(lib.Connect(true, "127.0.0.1", 1));
            return lib;
        }

        [Fact]
        public void ConnectReadsTheModelNameOrFailsElsewhere()
        {
            ModelName_Param name = (ModelName_Param)Connected().GetParam(TYPE_PARAM.ModelName);
            Assert.StartsWith("MEC", name.nName0);
            Assert.Equal("5000", name.nName1);

            Assert.False(lib.Connect(true, "192.0.2.1", 1));
            Assert.False(lib.GetIsConnect());
            Assert.Null(lib.GetParam(TYPE_PARAM.Version));
            Assert.False(lib.SetParam(TYPE_PARAM.Camera, 0x01, new CameraParam()));
        }

        [Fact]
        public void CameraWriteReadsBack()
        {
            CameraParam written = new CameraParam { Shutter = 250, AnalogGain = 5, AGC = 1, Enhancer_Level = 77, PaintLevelRed = -12, R_GainLevel = 201, B_GainLevel = 99 };
            Assert.True(Connected().SetParam(TYPE_PARAM.Camera, 0x01, written));

            CameraParam read = (CameraParam)lib.GetParam(TYPE_PARAM.Camera);
            // Every written field reads back as written except AGC: 1 goes in and 0 is expected
            // back.
            Assert.Equal((250, 5, 0, 77, -12, 201, 99), (read.Shutter, read.AnalogGain, read.AGC, read.Enhancer_Level, read.PaintLevelRed, read.R_GainLevel, read.B_GainLevel));
        }

        [Fact]
        public void ImgAdjFlagCarriesTwoBytes()
        {
            // The mode carries two flag bytes: the low byte 0x05 comes back as nFlag1 and the high
            // byte 0x03 as nFlag2.
            Assert.True(Connected().SetParam(TYPE_PARAM.ImgAdj, 0x0305, new ImgAdj_Param { nGamma = 13 }));

            ImgAdj_Param read = (ImgAdj_Param)lib.GetParam(TYPE_PARAM.ImgAdj);
            Assert.Equal((5, 3, 13), (read.nFlag1, read.nFlag2, read.nGamma));
        }

        [Fact]
        public void EepromBytesReadBackAtTheirAddress()
        {
            EEPROM_Param written = new EEPROM_Param { nAddress = 0x0100, nSize = 3 };
            written.nData[0] = 0x12; written.nData[1] = 0x34; written.nData[2] = 0x56;
            Assert.True(Connected().SetParam(TYPE_PARAM.EEPROM_Data, 1, written));

            // As btn_EEPRead_Click packs it: the size above the 16-bit address.
            EEPROM_Param read = (EEPROM_Param)lib.GetParam(TYPE_PARAM.EEPROM_Data, 4 << 16 | 0x0100);
            // Only three bytes were written, so the fourth byte of the 4-byte read is expected as
            // 0xFF. The mode 4 << 16 | 0x0100 is 0x40100.
            Assert.Equal(new byte[] { 0x12, 0x34, 0x56, 0xFF }, read.nData.Take(4));
        }

        [Fact]
        public void ZoomMovesForTheTimeHeldWithNoReadBetween()
        {
            // Tele at speed 8 is held for about 200 ms before the stop, so the position should
            // have moved above 0.
            Assert.True(Connected().SetParam(TYPE_PARAM.Zoom_Trigger, 3, new LensCtrlParam { ZoomSpeed = 8, ZoomDir = ZoomDir.Tele }));
            Thread.Sleep(200);
            Assert.True(lib.SetParam(TYPE_PARAM.Zoom_Stop, 3, new LensCtrlParam()));

            int stopped = ((LensCtrlParam)lib.GetParam(TYPE_PARAM.LensCtrl)).ZoomPos;
            Assert.True(stopped > 0);
            Thread.Sleep(50);
            // A second read 50 ms after the stop must match the first, which shows the zoom no
            // longer moves once stopped.
            Assert.Equal(stopped, ((LensCtrlParam)lib.GetParam(TYPE_PARAM.LensCtrl)).ZoomPos);
        }

        [Fact]
        public void PresetReadsBackByTheLowByteOfMode()
        {
            // 0x04 | 0x02 | 0x50 is 0x56; the 0x04 header alone stops the pan later on.
            Assert.True(Connected().SetParam(TYPE_PARAM.PumaNew, 1, new Puma_Param { nPan = 0x04 | 0x02 | 0x50 }));
            PumaCurrent_Param moving = (PumaCurrent_Param)lib.GetParam(TYPE_PARAM.PumaCurrent);
            // This polls every 10 ms, up to 500 times (about 5 s), until the pan position leaves
            // 0.
            for (int i = 0; i < 500 && moving.nPanPos == 0; i++)
            {
                Thread.Sleep(10);
                moving = (PumaCurrent_Param)lib.GetParam(TYPE_PARAM.PumaCurrent);
            }
            Assert.True(moving.nPanPos > 0);
            // While panning, bits 0x30 of the status are expected to read 0x20.
            Assert.Equal(0x20, moving.nStatus & 0x30);

            // A header byte with no direction stops the pan.
            Assert.True(lib.SetParam(TYPE_PARAM.PumaNew, 1, new Puma_Param { nPan = 0x04 }));
            PumaCurrent_Param moved = (PumaCurrent_Param)lib.GetParam(TYPE_PARAM.PumaCurrent);
            Assert.True(lib.SetParam(TYPE_PARAM.PumaPreset, 1, new PumaPreset_Param { nArea = 5 }));

            // In 0x105 the low byte 5 picks the preset area just stored, and the read must return
            // the position at which the pan stopped.
            PumaPreset_Param read = (PumaPreset_Param)lib.GetParam(TYPE_PARAM.PumaPreset, 0x105);
            Assert.Equal(5, read.nArea);
            Assert.Equal(moved.nPanPos, read.nPanPos);
        }

        [Fact]
        public void NakFailsAndReconnects()
        {
            // 0xFFF0 + 0x20 is 0x10010, which runs past the 16-bit address range, so the write is
            // expected to be refused with a NAK.
            EEPROM_Param pastTheEnd = new EEPROM_Param { nAddress = 0xFFF0, nSize = 0x20 };
            Assert.False(Connected().SetParam(TYPE_PARAM.EEPROM_Data, 1, pastTheEnd));

            Assert.StartsWith("NAK: 0x15", MessageBox.Shown.Single());
            Assert.True(lib.GetIsConnect());
            Assert.NotNull(lib.GetParam(TYPE_PARAM.Version));
        }

        [Fact]
        public void DeviceCodeFailsAndKeepsTheConnection()
        {
            // Factory mode 5 is expected to fail with device code 0x86 while the connection stays
            // up.
            Assert.False(Connected().SetParam(TYPE_PARAM.Factory, 1, 5));

            Assert.EndsWith(" [ErrCode: 0x86] [Type: Factory ]", MessageBox.Shown.Single());
            Assert.True(lib.GetIsConnect());
        }

        [Fact]
        public void FactoryResetKeepsTheNetworkOnlyWhenAsked()
        {
            NetWorkParam network = (NetWorkParam)Connected().GetParam(TYPE_PARAM.Network);
            network.nIP4 = 42;
            Assert.True(lib.SetParam(TYPE_PARAM.Network, 1, network));
            Assert.True(lib.SetParam(TYPE_PARAM.Camera, 0x01, new CameraParam { Shutter = 1000 }));

            // Mode 16 resets the camera settings but keeps the network address; mode 0 resets the
            // network too.
            Assert.True(lib.SetParam(TYPE_PARAM.Factory, 1, 16));
            Assert.Equal(42, ((NetWorkParam)lib.GetParam(TYPE_PARAM.Network)).nIP4);
            Assert.NotEqual(1000, ((CameraParam)lib.GetParam(TYPE_PARAM.Camera)).Shutter);

            Assert.True(lib.SetParam(TYPE_PARAM.Factory, 1, 0));
            Assert.NotEqual(42, ((NetWorkParam)lib.GetParam(TYPE_PARAM.Network)).nIP4);
        }
    }
}
