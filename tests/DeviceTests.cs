/*
 * Drives one opened Edc per test through the device-level groups and checks their results. Each
 * test checks a return code from each call. It then confirms the effect by reading back through
 * the same group, through Api.Data or through events collected in handler lists. Events are
 * collected only while Api.PollUntil or Api.PollFor polls. A last test opens an EdcList and checks
 * that synchronised samples come out of the master's poll.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;
using static Alvotro.DoPE.DoPE;

namespace Alvotro.DoPE.Tests
{
    /// <summary>J19 to J28: information, I/O, keys, display, debug, remote control, outputs,
    /// inline commands, synchronisation.</summary>
    public class DeviceTests
    {
        [Fact]
        public void InformationDescribesTheDevice()
        {
            using (Edc edc = Api.Open())
            {
                VersionInfo version = new VersionInfo();
                Assert.Equal(ERR.NOERROR, edc.Info.RdVersion(ref version));
                // Module 2 is expected to belong to device 1 with function 11. The open-failure
                // tests in the link tests depend on that pairing.
                Assert.Equal("EDC-000001", version.SerialNumber);
                ModuleInfo module = new ModuleInfo();
                Assert.Equal(ERR.NOERROR, edc.Info.RdModuleInfo(2, ref module));
                Assert.Equal((2, 1, 11), (module.ID, module.DeviceID, module.FunctionID));
                // Only modules up to 2 exist here, so module 3 is rejected with PARAMETER rather
                // than returning an empty record.
                Assert.Equal(ERR.PARAMETER, edc.Info.RdModuleInfo(3, ref module));
                DoPE.DriveInfo drive = new DoPE.DriveInfo();
                Assert.Equal(ERR.NOERROR, edc.Info.RdDriveInfo(CONNECTOR.X1, ref drive));
                Assert.Equal("Drive of EDC 1", drive.Name);
                Assert.Equal(ERR.PARAMETER, edc.Info.RdDriveInfo(CONNECTOR.X7, ref drive));
                LanguageInfo language = new LanguageInfo();
                Assert.Equal(ERR.NOERROR, edc.Info.RdLanguageInfo(ref language));
                Assert.Equal("Deutsch", language.Name1);
                // RdKeyboardInfo fills a caller-sized array. The four-slot array leaves unused
                // slots with RmcID 0, and a two-slot array is refused with INTERNAL.
                KeyboardInfo[] keyboards = new KeyboardInfo[4];
                Assert.Equal(ERR.NOERROR, edc.Info.RdKeyboardInfo(ref keyboards));
                Assert.Equal((RMC_ID.i1, "RMC 1"), (keyboards[0].RmcID, keyboards[0].Name));
                Assert.Equal(0, (int)keyboards[1].RmcID);
                KeyboardInfo[] tooFew = new KeyboardInfo[2];
                Assert.Equal(ERR.INTERNAL, edc.Info.RdKeyboardInfo(ref tooFew));
            }
        }

        [Fact]
        public void DigitalOutputsAndStateBits()
        {
            using (Edc edc = Api.Open())
            {
                Assert.Equal(ERR.NOERROR, edc.Io.SetBit(BOUT.BOUT_1, 0x0F, 0, 0));
                // The three masks are applied in turn to the bits already set. With 0x0F from the
                // first call, setting 0x30 gives 0x3F, clearing 0x03 gives 0x3C, and flashing
                // 0x100 gives 0x13C.
                Assert.Equal(ERR.NOERROR, edc.Io.SetBit(BOUT.BOUT_1, 0x30, 0x03, 0x100));
                Assert.Equal(0x13C, Api.Data(edc).BitOut[1]);
                // FlashB's 0 bits keep the flashing; ResB ends it
                Assert.Equal(ERR.NOERROR, edc.Io.SetBit(BOUT.BOUT_6, 0, 0, 0x0100));
                // BOUT_6 already flashes 0x0100. Setting 0x0001 with a zero FlashB keeps that
                // flash, so the word reads 0x0101.
                Assert.Equal(ERR.NOERROR, edc.Io.SetBit(BOUT.BOUT_6, 0x0001, 0, 0));
                Assert.Equal(0x0101, Api.Data(edc).BitOut[6]);
                Assert.Equal(ERR.NOERROR, edc.Io.SetBit(BOUT.BOUT_6, 0, 0x0100, 0));
                Assert.Equal(0x0001, Api.Data(edc).BitOut[6]);
                // Writing connector X3 is expected to show up on the X3 input and in BitIn[2]. The
                // SHalt tests in the motion tests rely on this loop from output to input.
                Assert.Equal(ERR.NOERROR, edc.Io.WrBitOutput(CONNECTOR.X3, 0x55));
                short value = 0;
                Assert.Equal(ERR.NOERROR, edc.Io.RdBitInput(CONNECTOR.X3, ref value));
                Assert.Equal(0x55, value);
                Assert.Equal(0x55, Api.Data(edc).BitIn[2]);
                // BOUT has no index 10, so the mask is never applied and the call returns
                // PARAMETER.
                Assert.Equal(ERR.PARAMETER, edc.Io.SetBit((BOUT)10, 1, 0, 0));
                Assert.Equal(ERR.NOERROR, edc.Io.OfflineActionBitOutput(BOUT.BOUT_0, OFFFLINE_ACTION.USE_VALUE, 1));

                Assert.Equal(ERR.NOERROR, edc.Io.CalOut(true));
                Assert.Equal(ERR.NOERROR, edc.Io.Bypass(true));
                Assert.Equal(ERR.NOERROR, edc.Io.Beep(true));
                Data data = Api.Data(edc);
                // CalOut sets the calibration bit in CtrlState2, and only that bit is masked out
                // and compared. Bypass shows as the whole DrvIntfStateOut word.
                Assert.Equal((short)CTRL2.CALIBRATION, data.CtrlState2 & (short)CTRL2.CALIBRATION);
                Assert.Equal((short)DIOUT.Bypass, data.DrvIntfStateOut);
                Assert.Equal(ERR.NOERROR, edc.Io.CalOut(false));
                Assert.Equal(0, Api.Data(edc).CtrlState2 & (short)CTRL2.CALIBRATION);
            }
        }

        [Fact]
        public void MachineSignalsChangeTheSignalWordAndHighPressureTheState()
        {
            using (Edc edc = Api.Open())
            {
                // The grip signals refuse commands with NOFNC until IOGripEnable(true). The other
                // signal groups are each enabled before they are set as well.
                Assert.Equal(ERR.NOFNC, edc.IoSignal.IOGripSet(IO_GRIP.UPPER, IO_GRIP_ACTION.CLOSE));
                Assert.Equal(ERR.NOERROR, edc.IoSignal.IOGripEnable(true));
                Assert.Equal(ERR.NOERROR, edc.IoSignal.IOGripSet(IO_GRIP.BOTH, IO_GRIP_ACTION.CLOSE));
                Assert.Equal(ERR.NOERROR, edc.IoSignal.IOGripSet(IO_GRIP.UPPER, IO_GRIP_ACTION.OPEN));
                // BOTH CLOSE followed by UPPER OPEN leaves the upper grip open and the lower one
                // closed, with the enable bit also set in OutSignals.
                Assert.Equal((short)(IO_SIGNAL_OUT_GRIP.OPEN_ENABLE | IO_SIGNAL_OUT_GRIP.UPPER_OPEN | IO_SIGNAL_OUT_GRIP.LOWER_CLOSE), Api.Data(edc).OutSignals);
                Assert.Equal(ERR.NOERROR, edc.IoSignal.IOGripEnable(false));

                Assert.Equal(ERR.NOERROR, edc.IoSignal.IOExtEnable(true));
                Assert.Equal(ERR.NOERROR, edc.IoSignal.IOExtSet(IO_EXT.LOWER, IO_EXT_ACTION.CLOSE));
                Assert.Equal((short)IO_SIGNAL_OUT_EXT.LOWER_CLOSE, Api.Data(edc).OutSignals);
                Assert.Equal(ERR.NOERROR, edc.IoSignal.IOExtEnable(false));

                Assert.Equal(ERR.NOERROR, edc.IoSignal.IOFixedXHeadEnable(true));
                Assert.Equal(ERR.NOERROR, edc.IoSignal.IOFixedXHeadSet(MOVE.DOWN));
                Assert.Equal((short)(IO_SIGNAL_OUT_FIXED_XHEAD.UNLOCK | IO_SIGNAL_OUT_FIXED_XHEAD.DOWN), Api.Data(edc).OutSignals);
                Assert.Equal(ERR.NOERROR, edc.IoSignal.IOFixedXHeadEnable(false));

                // The set written with true is the one RdCtrlParameter shows once high pressure is
                // on. In the motion tests, where high pressure stays off, the set written with
                // false is the one that reads back.
                Assert.Equal(ERR.NOERROR, edc.Ctrl.WrPosPID(CTRL.POS, true, 9, 8, 7));
                Assert.Equal(ERR.NOERROR, edc.IoSignal.IOHighPressureEnable(true));
                Assert.Equal(ERR.NOERROR, edc.IoSignal.IOHighPressureSet(true));
                Data data = Api.Data(edc);
                Assert.Equal((short)(IO_SIGNAL_OUT_HIGH_PRESSURE.HIGH_PRESSURE | IO_SIGNAL_OUT_HIGH_PRESSURE.HIGH_PRESSURE_OK), data.OutSignals);
                Assert.Equal((short)CTRL2.HIGH_PRESSURE, data.CtrlState2 & (short)CTRL2.HIGH_PRESSURE);
                CtrlParameter cp = new CtrlParameter();
                Assert.Equal(ERR.NOERROR, edc.Ctrl.RdCtrlParameter(CTRL.POS, ref cp));
                Assert.Equal(9, cp.PosP);
                // Turning high pressure off clears its CtrlState2 bit again.
                Assert.Equal(ERR.NOERROR, edc.IoSignal.IOHighPressureSet(false));
                Assert.Equal(0, Api.Data(edc).CtrlState2 & (short)CTRL2.HIGH_PRESSURE);
            }
        }

        [Fact]
        public void KeyAndLedMasks()
        {
            using (Edc edc = Api.Open())
            {
                long leds = 0;
                short oemLeds = 0;
                // LedMask sets or clears one LED's bit in the caller's masks. Ordinary LEDs go
                // into the long mask and OEM LEDs into the short one, and both masks are kept
                // across calls.
                Assert.Equal(ERR.NOERROR, edc.Key.LedMask(LED.UP, 1, ref leds, ref oemLeds));
                Assert.Equal(ERR.NOERROR, edc.Key.LedMask((LED)KEY_OEM.OEM2, 1, ref leds, ref oemLeds));
                // UP is expected as 2 and OEM2 as 4 in their separate masks.
                Assert.Equal((2L, (short)4), (leds, oemLeds));
                Assert.Equal(ERR.NOERROR, edc.Key.LedMask(LED.UP, 0, ref leds, ref oemLeds));
                Assert.Equal(0L, leds);
                // LED index 80 is outside both masks and is rejected.
                Assert.Equal(ERR.PARAMETER, edc.Key.LedMask((LED)80, 1, ref leds, ref oemLeds));
                Assert.Equal(ERR.NOERROR, edc.Key.SetLed(0x0C, 0, 0, oemLeds, 0, 0));
                // The second mask turns LEDs off. 0x0C switched on, less 0x04 switched off, leaves
                // the 0x08 that the remote control state reports.
                Assert.Equal(ERR.NOERROR, edc.Key.SetLed(0, 0x04, 0, 0, 0, 0));
                OnRmcEvent state = new OnRmcEvent();
                Assert.Equal(ERR.NOERROR, edc.Rmc.State(ref state));
                Assert.Equal(0x08L, state.Leds);

                // The key masks use the same bit layout as the LED masks. OEM3 is bit 3 of the
                // short mask.
                long keys = (1L << (int)KEY.F1) | (1L << (int)KEY.DOWN);
                short oemKeys = 1 << 3;
                Assert.True(edc.Key.KeyPressed(KEY.F1, keys, oemKeys));
                Assert.True(edc.Key.KeyPressed((KEY)KEY_OEM.OEM3, keys, oemKeys));
                Assert.False(edc.Key.KeyPressed(KEY.UP, keys, oemKeys));
                // KeyGet returns one pressed key and removes it from the masks it is passed.
                // Repeated calls therefore drain them, here DOWN, then F1, then OEM3, and then
                // report NONE.
                Assert.Equal(KEY.DOWN, edc.Key.KeyGet(ref keys, ref oemKeys));
                Assert.Equal(KEY.F1, edc.Key.KeyGet(ref keys, ref oemKeys));
                Assert.Equal((KEY)KEY_OEM.OEM3, edc.Key.KeyGet(ref keys, ref oemKeys));
                Assert.Equal(KEY.NONE, edc.Key.KeyGet(ref keys, ref oemKeys));

                int number = 0;
                bool shift = false;
                KEYBOARD_STATE lockState = KEYBOARD_STATE.IDLE;
                Assert.Equal(ERR.NOERROR, edc.Key.RdNumberOfKeyboards(ref number));
                Assert.Equal(1, number);
                Assert.Equal(ERR.NOERROR, edc.Key.SetKeyShiftState(true));
                Assert.Equal(ERR.NOERROR, edc.Key.RdKeyShiftState(ref shift));
                Assert.True(shift);
                Assert.Equal(ERR.NOERROR, edc.Key.GetKeyboardLockState(ref lockState));
                // A new link starts LINKED. SetKeyboardLockState(true) moves it to LOCKED.
                Assert.Equal(KEYBOARD_STATE.LINKED, lockState);
                Assert.Equal(ERR.NOERROR, edc.Key.SetKeyboardLockState(true));
                Assert.Equal(ERR.NOERROR, edc.Key.GetKeyboardLockState(ref lockState));
                Assert.Equal(KEYBOARD_STATE.LOCKED, lockState);
            }
        }

        [Fact]
        public void RemoteControlKeysChangeStateAndQueueEvents()
        {
            using (Edc edc = Api.Open())
            {
                List<OnRmcEvent> events = new List<OnRmcEvent>();
                edc.Eh.OnRmcEventHdlr += (ref OnRmcEvent e, object p) => { events.Add(e); return 0; };
                // Keys are enabled with the mask 0x0F. The 0x10 bit of the following 0x13 is
                // expected to be dropped, so the first event reports 0x03.
                Assert.Equal(ERR.NOERROR, edc.Rmc.Enable(0x0F, 0));
                Assert.Equal(ERR.NOERROR, edc.Rmc.Keys(0x13, 0, 0));
                Assert.Equal(ERR.NOERROR, edc.Rmc.Keys(0, 0x01, 0x06));
                // Key events are queued and reach the handler only while the link is polled. The
                // test therefore waits for both events before it asserts.
                Api.PollUntil(edc, () => events.Count == 2);
                Assert.Equal((0x03L, 0x03L, 0L), (events[0].Keys, events[0].NewKeys, events[0].GoneKeys));
                // The second event swaps the key set completely: 0x04 comes in as new, and both
                // earlier bits 0x03 are reported as gone.
                Assert.Equal((0x04L, 0x04L, 0x03L), (events[1].Keys, events[1].NewKeys, events[1].GoneKeys));
                OnRmcEvent state = new OnRmcEvent();
                Assert.Equal(ERR.NOERROR, edc.Rmc.State(ref state));
                Assert.Equal(0x04L, state.Keys);
                long keys = 0;
                short oem = 0;
                // CurrentKeys on the Key group reports the same key word as the remote control
                // state.
                Assert.Equal(ERR.NOERROR, edc.Key.CurrentKeys(ref keys, ref oem));
                Assert.Equal(0x04L, keys);
            }
        }

        [Fact]
        public void DisplayTakesLinesThatFit()
        {
            using (Edc edc = Api.Open())
            {
                Assert.Equal(ERR.NOERROR, edc.Display.Clear());
                // The head line accepts HEADLINELEN - 1 characters and refuses HEADLINELEN. FKeys
                // is refused at FKEYSLINELEN characters.
                Assert.Equal(ERR.NOERROR, edc.Display.HeadLine(new string('H', HEADLINELEN - 1)));
                Assert.Equal(ERR.PARAMETER, edc.Display.HeadLine(new string('H', HEADLINELEN)));
                Assert.Equal(ERR.NOERROR, edc.Display.FKeys("F1 F2 F3"));
                Assert.Equal(ERR.PARAMETER, edc.Display.FKeys(new string('F', FKEYSLINELEN)));
                // The value field takes at most nine characters and the second unit at most six,
                // so a ten-character value or the unit "mm/mins" returns PARAMETER.
                Assert.Equal(ERR.NOERROR, edc.Display.MValue("123456789", "-1.5", "kN", "mm/min"));
                Assert.Equal(ERR.PARAMETER, edc.Display.MValue("1234567890", "0", "kN", "mm"));
                Assert.Equal(ERR.PARAMETER, edc.Display.MValue("1", "0", "kN", "mm/mins"));
            }
        }

        [Fact]
        public void DebugCommandsEchoWhileEnabled()
        {
            using (Edc edc = Api.Open())
            {
                List<OnDebugMsg> messages = new List<OnDebugMsg>();
                edc.Eh.OnDebugMsgHdlr += (ref OnDebugMsg m, object p) => { messages.Add(m); return 0; };
                // A command sent before DebugMsgEnable(true) still returns NOERROR but produces no
                // message.
                Assert.Equal(ERR.NOERROR, edc.Debug.SendDebugCommand("ignored"));
                Assert.Equal(ERR.NOERROR, edc.Debug.DebugMsgEnable(true));
                Assert.Equal(ERR.NOERROR, edc.Debug.SendDebugCommand("status"));
                Api.PollUntil(edc, () => messages.Count == 1);
                // The extra polls after the first message make sure the command sent earlier is
                // not delivered late, so exactly one echo remains.
                Api.PollFor(edc, 5);
                Assert.Equal("status", Assert.Single(messages).Text);
            }
        }

        [Fact]
        public void OutputsReachTheData()
        {
            using (Edc edc = Api.Open())
            {
                Assert.Equal(ERR.NOERROR, edc.Output.SetOutput(OUT.OUT_2, 2.5));
                Assert.Equal(ERR.NOERROR, edc.Output.SetOutChannelOffset(OUT.OUT_2, 0.25));
                // The output and its channel offset add up: 2.5 + 0.25 = 2.75.
                Assert.Equal(2.75, Api.Data(edc).Output);
                Assert.Equal(ERR.NOERROR, edc.Output.OfflineActionOutput(OUT.OUT_2, OFFLINE_ACTION.USE_VALUE, 0));
                Assert.Equal(ERR.NOERROR, edc.Output.SetOpenLoopCommand(0.5));
                Assert.Equal(ERR.NOERROR, edc.Output.CurrentPID(OUT.OUT_1, 10, 2, 1));
                Assert.Equal(ERR.NOERROR, edc.Output.Mc2Output(MC2OUT_MODE.TWO_POINTS, SENSOR.SENSOR_F, OUT.OUT_1, new[] { 0.0, 10 }, new[] { 0.0, 5 }));
                // The x and y point arrays for Mc2Output must be the same length. Two against one
                // is refused with INTERNAL, not PARAMETER.
                Assert.Equal(ERR.INTERNAL, edc.Output.Mc2Output(MC2OUT_MODE.TWO_POINTS, SENSOR.SENSOR_F, OUT.OUT_1, new[] { 0.0, 10 }, new[] { 0.0 }));
                // Output index 16 lies outside the OUT range.
                Assert.Equal(ERR.PARAMETER, edc.Output.SetOutput((OUT)16, 1));
            }
        }

        [Fact]
        public void InlineCommandsRunScaledPoints()
        {
            using (Edc edc = Api.Open())
            {
                List<OnPosMsg> reached = new List<OnPosMsg>();
                edc.Eh.OnPosMsgHdlr += (ref OnPosMsg m, object p) => { reached.Add(m); return 0; };
                PcCmdData[] points = { new PcCmdData { Time = 0, StimulationSignal = 0 }, new PcCmdData { Time = 0.5, StimulationSignal = 1 } };
                short tan = 0;
                Assert.Equal(ERR.NOERROR, edc.Move.On());
                // LAST sends the whole two-point sequence as one command, and the TAN ends up in
                // tan.
                Assert.Equal(ERR.NOERROR, edc.Ilc.PcCmd(PC_CMD_EXECUTE.LAST, CTRL.POS, PC_CMD_MODE.POS_LINEAR, 1, 0.5, 2, 0, 0, 0, 1, 2, points, ref tan));
                Api.PollFor(edc, 20);
                // PAUSE and CONTINUE take no points, so null is passed. The test expects one
                // buffered item to remain while paused.
                Assert.Equal(ERR.NOERROR, edc.Ilc.PcCmd(PC_CMD_EXECUTE.PAUSE, CTRL.POS, PC_CMD_MODE.POS_LINEAR, 0, 0, 1, 0, 0, 0, 1, 0, null, ref tan));
                PcCmdInfo info = new PcCmdInfo();
                Assert.Equal(ERR.NOERROR, edc.Ilc.RdPcCmdInfo(ref info));
                Assert.True(info.Paused);
                Assert.Equal(1, info.BufItemsUsed);
                double paused = Api.Data(edc).Sensor[0];
                Assert.InRange(paused, 0.5, 2.5);
                Api.PollFor(edc, 20);
                // While paused, the position does not change over 20 more polls.
                Assert.Equal(paused, Api.Data(edc).Sensor[0]);
                Assert.Equal(ERR.NOERROR, edc.Ilc.PcCmd(PC_CMD_EXECUTE.CONTINUE, CTRL.POS, PC_CMD_MODE.POS_LINEAR, 0, 0, 1, 0, 0, 0, 1, 0, null, ref tan));
                Api.PollUntil(edc, () => reached.Count == 1);
                // The last point, signal 1, is expected to end at 2.5 under the scaling arguments
                // passed above.
                Assert.Equal(2.5, Api.Data(edc).Sensor[0], 9);

                string file = Path.GetTempFileName();
                try
                {
                    // Each file line holds three numbers separated by spaces. A file that does not
                    // exist makes PcCmdFromFile return PARAMETER.
                    File.WriteAllText(file, "0 9 0\n0.05 9 1\n");
                    Assert.Equal(ERR.NOERROR, edc.Ilc.PcCmdFromFile(CTRL.LOAD, PC_CMD_MODE.POS_LINEAR, 1, 1, 3, 0, 0, 0, 1, 2, file, ref tan));
                    Api.PollUntil(edc, () => reached.Count == 2);
                    // Here the load, Sensor[1], is expected to end at 4. The OnPosMsg is awaited
                    // by count because the load move also reports through the position handler.
                    Assert.Equal(4, Api.Data(edc).Sensor[1], 9);
                    Assert.Equal(ERR.PARAMETER, edc.Ilc.PcCmdFromFile(CTRL.LOAD, PC_CMD_MODE.POS, 1, 0, 1, 0, 0, 0, 1, 2, file + ".missing", ref tan));
                }
                finally
                {
                    File.Delete(file);
                }
            }
        }

        [Fact]
        public void CalculatedInlineCommandsComeBackInMemoryAndInAFile()
        {
            using (Edc edc = Api.Open())
            {
                PcCmdData[] points = { new PcCmdData { Time = 0, StimulationSignal = 0 }, new PcCmdData { Time = 1, StimulationSignal = 1 } };
                PcCmdData[] output = new PcCmdData[10];
                int count = 0;
                // A 0.5 step over the two points, with room for 10 results, yields 5 points. The
                // last one is at time 2.0.
                Assert.Equal(ERR.NOERROR, edc.Ilc.CalculatePcCmd(PC_CMD_EXECUTE.LAST, PC_CMD_MODE.POS_LINEAR, 1, 2, 0, 0, 0, 2, 2, points, 0.5, 10, ref count, ref output));
                Assert.Equal(5, count);
                Assert.Equal(new[] { 1.0, 2, 1, 2, 3 }, output.Take(5).Select(p => p.StimulationSignal));
                Assert.Equal(2.0, output[4].Time);
                // With a limit of 3, the result is cut to 3 points and count reports 3. A limit of
                // 0 is rejected.
                Assert.Equal(ERR.NOERROR, edc.Ilc.CalculatePcCmd(PC_CMD_EXECUTE.LAST, PC_CMD_MODE.POS, 0, 1, 0, 0, 0, 1, 2, points, 0.25, 3, ref count, ref output));
                Assert.Equal(3, count);
                Assert.Equal(0.0, output[2].StimulationSignal);
                Assert.Equal(ERR.PARAMETER, edc.Ilc.CalculatePcCmd(PC_CMD_EXECUTE.LAST, PC_CMD_MODE.POS, 0, 1, 0, 0, 0, 1, 2, points, 0.25, 0, ref count, ref output));

                string input = Path.GetTempFileName(), result = Path.GetTempFileName();
                try
                {
                    // The input file separates fields with ';', but the result file writes time
                    // and value separated by a space. A 0.5 step between the points (0, 0) and (1,
                    // 2) adds the middle point (0.5, 1).
                    File.WriteAllText(input, "0;0\n1;2\n");
                    Assert.Equal(ERR.NOERROR, edc.Ilc.CalculatePcCmdFromFile(PC_CMD_MODE.POS_COSINE, 0, 1, 0, 0, 0, 1, 1, input, 0.5, result));
                    Assert.Equal(new[] { "0 0", "0.5 1", "1 2" }, File.ReadAllLines(result));
                }
                finally
                {
                    File.Delete(input);
                    File.Delete(result);
                }
            }
        }

        [Fact]
        public void SynchronizedListDeliversOneSamplePerLinkOnTheMastersPoll()
        {
            // The list opens every device it finds on the port type passed. The sync test uses
            // both of them.
            using (EdcList list = new EdcList(8))
            {
                List<OnSynchronizeData> samples = new List<OnSynchronizeData>();
                list.Syn.DoPEOnSynchronizeDataHdlr += (ref OnSynchronizeData d, object p) => { samples.Add(d); return 0; };
                // Device 2's sensor F is set to 7, so its value can be recognised in the
                // synchronised sample.
                Assert.Equal(ERR.NOERROR, list[1].SerSen.SetSerialSensor(SENSOR.SENSOR_F, (SERSEN_SET_VALUE)0, 7, 0));
                // SynchronizeData returns the first list entry as master. Mode and start are then
                // set on that master.
                Assert.Equal(ERR.NOERROR, list.Syn.SynchronizeData(list, out Edc master));
                Assert.Same(list[0], master);
                Assert.Equal(ERR.NOERROR, master.Syn.SynchronizeSystemMode(SSM.SYSTEMTIME, 0.001));
                Assert.Equal(ERR.NOERROR, master.Syn.SynchronizeSystemStart());

                // Polling a link that is not the master delivers nothing. One master poll delivers
                // a single sample holding one record per link.
                Assert.Equal(ERR.NOERROR, list[1].Eh.ThreadPollHdlr());
                Assert.Empty(samples);
                Assert.Equal(ERR.NOERROR, master.Eh.ThreadPollHdlr());
                OnSynchronizeData one = Assert.Single(samples);
                Assert.Equal(2, one.nData);
                Assert.Equal((IntPtr)list[1].DoPEHdl, one.Sample[1].DoPEHdl);
                Assert.Equal(7, one.Sample[1].Data.Sensor[1]);

                // A null list gives PARAMETER and sets master to null.
                Assert.Equal(ERR.PARAMETER, list.Syn.SynchronizeData(null, out master));
                Assert.Null(master);
            }
        }
    }
}
