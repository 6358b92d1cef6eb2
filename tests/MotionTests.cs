/*
 * Drives one opened Edc per test through moves, events, data, tare, checks, controller settings,
 * blocks and peak values. Each test attaches handlers that collect events into lists, starts
 * commands, and advances the device with Api.PollFor for a set number of polls or Api.PollUntil
 * until a condition holds. It then checks the collected events and the sensor values from
 * Api.Data. Position is Sensor[0] and load is Sensor[1]. Most moves need Move.On first. Each
 * command hands back a TAN, which the events report again so that they can be matched to the
 * command.
 */
using System;
using System.Collections.Generic;
using Xunit;
using static Alvotro.DoPE.DoPE;

namespace Alvotro.DoPE.Tests
{
    /// <summary>J6 to J13: events, motion, data, tare, checks, controller, blocks, peak values.</summary>
    public class MotionTests
    {
        [Fact]
        public void EventsArriveOnPollAndDataBlocksHaveTheSetSize()
        {
            using (Edc edc = Api.Open())
            {
                List<LineState> lines = new List<LineState>();
                List<OnDataBlock> blocks = new List<OnDataBlock>();
                edc.Eh.OnLineHdlr += (LineState state, object p) => { lines.Add(state); return 0; };
                edc.Eh.OnDataBlockHdlr += (ref OnDataBlock block, object p) => { blocks.Add(block); return 0; };
                // The first poll on a new link reports ONLINE. No data blocks arrive before
                // TransmitData(true).
                Assert.Equal(ERR.NOERROR, edc.Eh.ThreadPollHdlr());
                Assert.Equal(new[] { LineState.ONLINE }, lines);
                Assert.Empty(blocks);

                int size = 0;
                Assert.Equal(ERR.NOERROR, edc.Eh.SetOnDataBlockSize(3));
                Assert.Equal(ERR.NOERROR, edc.Eh.GetOnDataBlockSize(ref size));
                Assert.Equal(3, size);
                Assert.Equal(ERR.NOERROR, edc.Data.SetDataTransmissionRate(0.5));
                Assert.Equal(ERR.NOERROR, edc.Data.TransmitData(true));
                Assert.Equal(ERR.NOERROR, edc.Eh.ThreadPollHdlr());
                OnDataBlock one = Assert.Single(blocks);
                Assert.Equal(3, one.nData);
                // With a rate of 0.5, the samples inside one block are 0.5 apart in time. A block
                // size of 0 is rejected.
                Assert.Equal(0.5, one.Data[2].Data.Time - one.Data[1].Data.Time, 6);
                Assert.Equal(ERR.PARAMETER, edc.Eh.SetOnDataBlockSize(0));
            }
        }

        [Fact]
        public void ErrorSystemIoSHaltAndKeyEventsFireOnTheirInput()
        {
            using (Edc edc = Api.Open())
            {
                List<OnRuntimeError> runtime = new List<OnRuntimeError>();
                List<OnCommandError> command = new List<OnCommandError>();
                List<int> overflow = new List<int>();
                List<OnSystemMsg> system = new List<OnSystemMsg>();
                List<OnIoSHaltMsg> shalt = new List<OnIoSHaltMsg>();
                List<OnKeyMsg> keys = new List<OnKeyMsg>();
                edc.Eh.OnRuntimeErrorHdlr += (ref OnRuntimeError m, object p) => { runtime.Add(m); return 0; };
                edc.Eh.OnCommandErrorHdlr += (ref OnCommandError m, object p) => { command.Add(m); return 0; };
                edc.Eh.OnOverflowHdlr += (int lost, object p) => { overflow.Add(lost); return 0; };
                edc.Eh.OnSystemMsgHdlr += (ref OnSystemMsg m, object p) => { system.Add(m); return 0; };
                edc.Eh.OnIoSHaltMsgHdlr += (ref OnIoSHaltMsg m, object p) => { shalt.Add(m); return 0; };
                edc.Eh.OnKeyMsgHdlr += (ref OnKeyMsg m, object p) => { keys.Add(m); return 0; };
                short tan = 0;

                // the drive is off on a new link: the move runs nothing
                Assert.Equal(ERR.NOERROR, edc.Move.Pos(CTRL.POS, 100, 0.5, ref tan));
                Api.PollFor(edc, 10);
                Assert.Equal((RTE.DRIVE_OFF, (short)CTRL.POS, tan), (runtime[0].ErrorNumber, runtime[0].Device, runtime[0].usTAN));
                Assert.Equal(0, Api.Data(edc).Sensor[0]);

                // a full queue counts the messages past it; OnOverflow follows the queued ones
                for (int i = 0; i < 300; i++)
                {
                    Assert.Equal(ERR.NOERROR, edc.Move.Pos(CTRL.POS, 100, 0.5, ref tan));
                }
                Assert.Equal(ERR.NOERROR, edc.Eh.ThreadPollHdlr());
                // 300 failing moves add 300 errors, but the queue holds 256 of them. Together with
                // the earlier error that makes 257 handled errors, and the 300 - 256 = 44 lost
                // ones are reported once through OnOverflow.
                Assert.Equal(1 + 256, runtime.Count);
                Assert.Equal(new[] { 44 }, overflow);

                Assert.Equal(ERR.NOERROR, edc.Move.On());
                // FMove with speed 0 is expected to come back as a command error PAR, naming
                // command number 2 and the TAN. The position stays 0.
                Assert.Equal(ERR.NOERROR, edc.Move.FMove(MOVE.UP, CTRL.POS, 0, ref tan));
                Api.PollFor(edc, 10);
                Assert.Equal((CMD_EERROR.PAR, (short)2), (Assert.Single(command).ErrorNumber, command[0].CommandNumber));
                Assert.Equal((tan, 0.0), (command[0].usTAN, Api.Data(edc).Sensor[0]));

                // the selected machine's SHalt input halts a move, on 1 (ENABLED) or on 0 (ENABLED_INVERTED)
                Machine machine = new Machine(0);
                Assert.Equal(ERR.NOERROR, edc.Setup.RdMachine(MACHINE_NUMBER.MACHINE_4, ref machine));
                // SHalt watches Bit_3 of BIN_2, which is mask 0x0008. The test later raises that
                // input by writing the same bit to BOUT_2, so it relies on outputs reaching
                // inputs.
                machine.IOSignals.SHalt = new IOSHalt { Mode = IO_SHALT_MODE.ENABLED, BitDevice = BIN.BIN_2, BitNo = BIT_NUMBER.Bit_3 };
                Assert.Equal(ERR.NOERROR, edc.Setup.WrMachine(MACHINE_NUMBER.MACHINE_4, machine));
                // The changed machine record takes effect only once it is selected.
                Assert.Equal(ERR.NOERROR, edc.Setup.SelMachine(MACHINE_NUMBER.MACHINE_4, new UserScale()));
                Assert.Equal(ERR.NOERROR, edc.Move.Pos(CTRL.POS, 1, 10, ref tan));
                Api.PollFor(edc, 20);
                Assert.Equal(ERR.NOERROR, edc.Io.SetBit(BOUT.BOUT_2, 0x0008, 0, 0));
                double stopped = Api.Data(edc).Sensor[0];
                Api.PollFor(edc, 20);
                // The halt records the position it stopped at, and the drive stays there. Upper is
                // 1 because the move was heading up toward 10.
                Assert.Equal((1, CTRL.POS, tan), (shalt[0].Upper, shalt[0].Control, shalt[0].usTAN));
                Assert.Equal(stopped, shalt[0].Position, 9);
                Assert.Equal(stopped, Api.Data(edc).Sensor[0]);

                machine.IOSignals.SHalt.Mode = IO_SHALT_MODE.ENABLED_INVERTED;
                Assert.Equal(ERR.NOERROR, edc.Setup.WrMachine(MACHINE_NUMBER.MACHINE_4, machine));
                // In inverted mode the input going to 0 halts the move, which here is heading down
                // toward -10, so Upper is 0.
                Assert.Equal(ERR.NOERROR, edc.Move.Pos(CTRL.POS, 1, -10, ref tan));
                Assert.Equal(ERR.NOERROR, edc.Io.WrBitOutput(CONNECTOR.X3, 0));
                Api.PollFor(edc, 10);
                Assert.Equal((0, tan), (shalt[1].Upper, shalt[1].usTAN));

                machine.IOSignals.SHalt.Mode = IO_SHALT_MODE.OFF;
                Assert.Equal(ERR.NOERROR, edc.Setup.WrMachine(MACHINE_NUMBER.MACHINE_4, machine));
                Assert.Equal(ERR.NOERROR, edc.Move.Pos(CTRL.POS, 1, 10, ref tan));
                Assert.Equal(ERR.NOERROR, edc.Io.SetBit(BOUT.BOUT_2, 0x0008, 0, 0));
                Api.PollFor(edc, 10);
                // With SHalt OFF, raising the bit again adds no SHalt event, and the move keeps
                // running.
                Assert.Equal(2, shalt.Count);
                Assert.True((Api.Data(edc).CtrlState1 & (short)CTRL1.MOVE) != 0);

                Assert.Equal(ERR.NOERROR, edc.Move.EmergencyOff(true));
                Assert.Equal(ERR.NOERROR, edc.Rmc.Enable(0x0F, 0));
                Assert.Equal(ERR.NOERROR, edc.Rmc.Keys(0x03, 0, 0));
                // With emergency off set, the remote control keys still produce key events: 0x03,
                // then 0x01 released, leaving 0x02. The single system message reports
                // EMERGENCY_OFF.
                Assert.Equal(ERR.NOERROR, edc.Rmc.Keys(0, 0x01, 0));
                Api.PollFor(edc, 10);
                Assert.Equal(SYSTEM_MSG.EMERGENCY_OFF, Assert.Single(system).MsgNumber);
                Assert.Equal((0x02L, 0L, 0x01L), (keys[1].Keys, keys[1].NewKeys, keys[1].GoneKeys));
                Assert.Equal(2, keys.Count);
            }
        }

        [Fact]
        public void PosReachesItsDestinationAndReportsWithItsTan()
        {
            using (Edc edc = Api.Open())
            {
                List<OnPosMsg> reached = new List<OnPosMsg>();
                edc.Eh.OnPosMsgHdlr += (ref OnPosMsg msg, object p) => { reached.Add(msg); return 0; };
                short tan = 0, next = 0;
                Assert.Equal(ERR.NOERROR, edc.Move.On());
                Assert.Equal(ERR.NOERROR, edc.Move.Pos(CTRL.POS, 100, 0.5, ref tan));
                Api.PollUntil(edc, () => reached.Count == 1);
                Assert.True(reached[0].Reached);
                Assert.Equal(tan, reached[0].usTAN);
                Assert.Equal(CTRL.POS, reached[0].Control);
                Assert.Equal(0.5, reached[0].Position, 9);
                Assert.Equal(0.5, Api.Data(edc).Sensor[0], 9);

                Assert.Equal(ERR.NOERROR, edc.Move.Pos_A(CTRL.LOAD, 10, 100, 10, -0.2, ref next));
                // TANs count up by one per command, so the next command gets tan + 1.
                Assert.Equal(tan + 1, next);
                Api.PollUntil(edc, () => reached.Count == 2);
                Assert.Equal(-0.2, Api.Data(edc).Sensor[1], 9);
                // Pos_A with CTRL.LOAD moves the load to -0.2 and makes LOAD the active control.
                Assert.Equal((short)CTRL.LOAD, Api.Data(edc).ActiveCtrl);
            }
        }

        [Fact]
        public void HaltStopsBeforeTheDestination()
        {
            using (Edc edc = Api.Open())
            {
                int reached = 0;
                edc.Eh.OnPosMsgHdlr += (ref OnPosMsg msg, object p) => { reached++; return 0; };
                short tan = 0;
                Assert.Equal(ERR.NOERROR, edc.Move.On());
                // At speed 1 the move toward 10 is still running after 30 polls, so Halt stops it
                // somewhere between 0.001 and 1, without an OnPosMsg and with the HALT bit set.
                Assert.Equal(ERR.NOERROR, edc.Move.Pos(CTRL.POS, 1, 10, ref tan));
                Api.PollFor(edc, 30);
                Assert.True((Api.Data(edc).CtrlState1 & (short)CTRL1.MOVE) != 0);
                Assert.Equal(ERR.NOERROR, edc.Move.Halt(CTRL.POS, ref tan));
                double stopped = Api.Data(edc).Sensor[0];
                Api.PollFor(edc, 30);
                Assert.InRange(stopped, 0.001, 1);
                Assert.Equal(stopped, Api.Data(edc).Sensor[0]);
                Assert.Equal(0, reached);
                Assert.True((Api.Data(edc).CtrlState1 & (short)CTRL1.HALT) != 0);

                // FMove runs until SHalt; Off stops as well
                Assert.Equal(ERR.NOERROR, edc.Move.FMove(MOVE.DOWN, CTRL.POS, 10, ref tan));
                Api.PollFor(edc, 20);
                Assert.Equal(ERR.NOERROR, edc.Move.SHalt(ref tan));
                // FMove down runs from the halted position until SHalt, so the position ends below
                // stopped.
                Assert.True(Api.Data(edc).Sensor[0] < stopped);
                Assert.Equal(ERR.NOERROR, edc.Move.FMove_A(MOVE.UP, CTRL.POS, 1, 10, ref tan));
                // Off ends the FMove_A as well and clears both MOVE and READY.
                Assert.Equal(ERR.NOERROR, edc.Move.Off());
                Assert.Equal(0, Api.Data(edc).CtrlState1 & (short)(CTRL1.MOVE | CTRL1.READY));
            }
        }

        [Fact]
        public void TriggerLimitOffsetAndCycleMessages()
        {
            using (Edc edc = Api.Open())
            {
                List<OnPosMsg> pos = new List<OnPosMsg>(), tpos = new List<OnPosMsg>(), lpos = new List<OnPosMsg>();
                List<OnOffsCMsg> offs = new List<OnOffsCMsg>();
                edc.Eh.OnPosMsgHdlr += (ref OnPosMsg msg, object p) => { pos.Add(msg); return 0; };
                edc.Eh.OnTPosMsgHdlr += (ref OnPosMsg msg, object p) => { tpos.Add(msg); return 0; };
                edc.Eh.OnLPosMsgHdlr += (ref OnPosMsg msg, object p) => { lpos.Add(msg); return 0; };
                edc.Eh.OnOffsCMsgHdlr += (ref OnOffsCMsg msg, object p) => { offs.Add(msg); return 0; };
                short tan = 0;

                Assert.Equal(ERR.NOERROR, edc.Move.On());
                // The trigger position 0.4 lies on the way to 1.0. OnTPosMsg fires there with the
                // move's TAN, before the final OnPosMsg.
                Assert.Equal(ERR.NOERROR, edc.Move.Trig(CTRL.POS, 100, 1.0, CTRL.POS, 0.4, ref tan));
                Api.PollUntil(edc, () => pos.Count == 1);
                Assert.Equal(0.4, Assert.Single(tpos).Position, 9);
                Assert.Equal(tan, tpos[0].usTAN);

                // A RELATIVE limit of -0.5 from the current 1.0 fires OnLPosMsg at 0.5.
                Assert.Equal(ERR.NOERROR, edc.Move.PosExt(CTRL.POS, 100, LIMITMODE.RELATIVE, -0.5, CTRL.POS, 0, DESTMODE.APPROACH, ref tan));
                Api.PollUntil(edc, () => pos.Count == 2);
                Assert.Equal(0.5, Assert.Single(lpos).Position, 9);

                Assert.Equal(ERR.NOERROR, edc.Move.OffsC(100, 0.25, ref tan));
                Api.PollUntil(edc, () => offs.Count == 1);
                Assert.Equal(0.25, offs[0].Offset, 9);
                Assert.Equal(tan, offs[0].usTAN);

                // Three cycles are counted, and the run ends back at 0.
                Assert.Equal(ERR.NOERROR, edc.Move.Cycle(CTRL.POS, 100, 1, 0, 100, -1, 0, 3, 100, 0, ref tan));
                Api.PollUntil(edc, () => pos.Count == 3);
                Assert.Equal(3, Api.Data(edc).Cycles);
                Assert.Equal(0, Api.Data(edc).Sensor[0], 9);
            }
        }

        [Fact]
        public void DynCyclesCountCyclesAndTheOtherStopsHalt()
        {
            using (Edc edc = Api.Open())
            {
                int reached = 0;
                edc.Eh.OnPosMsgHdlr += (ref OnPosMsg msg, object p) => { reached++; return 0; };
                short tan = 0;
                Assert.Equal(ERR.NOERROR, edc.Move.On());
                // The zero enum casts leave the sweep, superposition and bimodal parts unused.
                Assert.Equal(ERR.NOERROR, edc.Move.DynCycles(DYN_WAVEFORM.COSINE, false, (DYN_PEAKCTRL)0, CTRL.POS, false, 100, 0, 0.1, 0, 0, 50, 6, 100, 0.5,
                    (DYN_SWEEP)0, 0, 0, 0, (DYN_SWEEP)0, 0, 0, 0, (DYN_SWEEP)0, 0, 0, 0, (DYN_SUPERPOS)0, 0, 0, (DYN_BIMODAL)0, SENSOR.SENSOR_S, 0, 0, 0, ref tan));
                // PeakCtrl(2) is expected to end the running cycles with 2 counted and the
                // position at 0.5. A second PeakCtrl(2) after that returns PARAMETER.
                Assert.Equal(ERR.NOERROR, edc.Move.PeakCtrl(2));
                Api.PollUntil(edc, () => reached == 1);
                Assert.Equal(2, Api.Data(edc).Cycles);
                Assert.Equal(0.5, Api.Data(edc).Sensor[0], 9);
                Assert.Equal(ERR.PARAMETER, edc.Move.PeakCtrl(2));

                Assert.Equal(ERR.NOERROR, edc.Move.DefaultAcc(CTRL.POS, 100));
                Assert.Equal(ERR.NOERROR, edc.Move.SetCtrl(true, ref tan));
                Assert.Equal(ERR.NOERROR, edc.Move.FMove(MOVE.UP, CTRL.POS, 1, ref tan));
                // HaltW is expected to stop the FMove up from 0.5 somewhere between 0.515 and 1.5.
                // The position then stays put.
                Assert.Equal(ERR.NOERROR, edc.Move.HaltW(CTRL.POS, 20, ref tan));
                Api.PollFor(edc, 50);
                double stopped = Api.Data(edc).Sensor[0];
                Assert.InRange(stopped, 0.5 + 0.015, 1.5);
                Api.PollFor(edc, 10);
                Assert.Equal(stopped, Api.Data(edc).Sensor[0]);

                Assert.Equal(ERR.NOERROR, edc.Move.On());
                Assert.Equal(ERR.NOERROR, edc.Move.FMove(MOVE.UP, CTRL.POS, 1, ref tan));
                // EmergencyOff clears MOVE and READY straight away. The commands after it only
                // have their return codes checked.
                Assert.Equal(ERR.NOERROR, edc.Move.EmergencyOff(true));
                Assert.Equal(0, Api.Data(edc).CtrlState1 & (short)(CTRL1.MOVE | CTRL1.READY));
                Assert.Equal(ERR.NOERROR, edc.Move.Ext2Ctrl(CTRL.EXTENSION, 0, SENSOR.SENSOR_4, 0, EXT.POSITION, 1, ref tan));
                Assert.Equal((short)CTRL.EXTENSION, Api.Data(edc).ActiveCtrl);
                Assert.Equal(ERR.NOERROR, edc.Move.XpCont(CTRL.POS, 1, ref tan));
                Assert.Equal(ERR.NOERROR, edc.Move.FDPoti(CTRL.POS, 1, SENSOR.SENSOR_5, 0, EXT.POSITION, 1, ref tan));
                Assert.Equal(ERR.NOERROR, edc.Move.EmergencyMove(false));
            }
        }

        [Fact]
        public void SpeedLimitSlowsTheMove()
        {
            using (Edc edc = Api.Open())
            {
                short tan = 0;
                Assert.Equal(ERR.NOERROR, edc.Move.On());
                // The limit caps the requested speed of 1000, so after 40 polls the move toward 10
                // has covered at most 1. The limit reads back as MaxSpeed.
                Assert.Equal(ERR.NOERROR, edc.Move.SpeedLimit(CTRL.POS, 0.5));
                Assert.Equal(ERR.NOERROR, edc.Move.Pos(CTRL.POS, 1000, 10, ref tan));
                Api.PollFor(edc, 40);
                Assert.InRange(Api.Data(edc).Sensor[0], 0.001, 1);
                CtrlParameter cp = new CtrlParameter();
                Assert.Equal(ERR.NOERROR, edc.Ctrl.RdCtrlParameter(CTRL.POS, ref cp));
                Assert.Equal(0.5, cp.MaxSpeed);
            }
        }

        [Fact]
        public void DataCarriesTimeStateAndActiveControl()
        {
            using (Edc edc = Api.Open())
            {
                short tan = 0;
                // IMMEDIATE sets the time at once, so the next data is between 100 and 101 s.
                Assert.Equal(ERR.NOERROR, edc.Data.SetTime(SETTIME_MODE.IMMEDIATE, 100));
                Data data = Api.Data(edc);
                Assert.InRange(data.Time, 100, 101);
                // READY stays clear until Move.On. FMove then sets READY and MOVE and makes
                // EXTENSION the active control.
                Assert.Equal(0, data.CtrlState1 & (short)CTRL1.READY);
                Assert.Equal(ERR.NOERROR, edc.Move.On());
                Assert.Equal(ERR.NOERROR, edc.Move.FMove(MOVE.UP, CTRL.EXTENSION, 1, ref tan));
                data = Api.Data(edc);
                Assert.Equal((short)(CTRL1.READY | CTRL1.MOVE), data.CtrlState1 & (short)(CTRL1.READY | CTRL1.MOVE));
                Assert.Equal((short)CTRL.EXTENSION, data.ActiveCtrl);
                Assert.Equal(ERR.NOERROR, edc.Data.FilterTime(SENSOR.SENSOR_E, 0.01));
                // Sensor index 16 is outside the SENSOR range.
                Assert.Equal(ERR.PARAMETER, edc.Data.FilterTime((SENSOR)16, 0.01));
            }
        }

        [Fact]
        public void TareArithmetic()
        {
            using (Edc edc = Api.Open())
            {
                List<OnRefSignalMsg> refs = new List<OnRefSignalMsg>();
                edc.Eh.OnRefSignalMsgHdlr += (ref OnRefSignalMsg msg, object p) => { refs.Add(msg); return 0; };
                short tan = 0;
                double value = 0;
                Assert.Equal(ERR.NOERROR, edc.Move.On());
                Assert.Equal(ERR.NOERROR, edc.Move.Pos(CTRL.POS, 1000, 2, ref tan));
                Api.PollUntil(edc, () => Api.Data(edc).Sensor[0] == 2);

                // Taring at raw position 2 shows 0 and stores 2 as the tare value. Tare(false)
                // removes that tare again.
                Assert.Equal(ERR.NOERROR, edc.Tare.Tare(SENSOR.SENSOR_S, true));
                Assert.Equal(0, Api.Data(edc).Sensor[0], 9);
                Assert.Equal(ERR.NOERROR, edc.Tare.TareGetValue(SENSOR.SENSOR_S, ref value));
                Assert.Equal(2, value, 9);
                Assert.Equal(ERR.NOERROR, edc.Tare.Tare(SENSOR.SENSOR_S, false));

                Assert.Equal(ERR.NOERROR, edc.Tare.BasicTareSetValue(SENSOR.SENSOR_S, 0.5));
                Assert.Equal(ERR.NOERROR, edc.Tare.TareSetValue(SENSOR.SENSOR_S, 0.25));
                // With the raw value still 2, the display is raw minus basic tare minus tare: 2 -
                // 0.5 - 0.25 = 1.25.
                Assert.Equal(1.25, Api.Data(edc).Sensor[0], 9);
                Assert.Equal(ERR.NOERROR, edc.Tare.TareSetDisplay(SENSOR.SENSOR_S, 10));
                Assert.Equal(10, Api.Data(edc).Sensor[0], 9);
                Assert.Equal(ERR.NOERROR, edc.Tare.TareGetValue(SENSOR.SENSOR_S, ref value));
                // TareSetDisplay solves for the tare: 2 - 0.5 - t = 10 gives t = -8.5.
                Assert.Equal(-8.5, value, 9);
                Assert.Equal(ERR.NOERROR, edc.Tare.BasicTareSetDisplay(SENSOR.SENSOR_S, 1));
                Assert.Equal(ERR.NOERROR, edc.Tare.BasicTareGetValue(SENSOR.SENSOR_S, ref value));
                // BasicTareSetDisplay solves for the basic tare: 2 - b + 8.5 = 1 gives b = 9.5.
                Assert.Equal(9.5, value, 9);
                Assert.Equal(ERR.NOERROR, edc.Tare.BasicTare(SENSOR.SENSOR_S, true));
                Assert.Equal(0, Api.Data(edc).Sensor[0], 9);

                Assert.Equal(ERR.NOERROR, edc.Tare.SetRefSignalMode(SENSOR.SENSOR_S, REFSIG_MODE.ONCE, ref tan));
                Assert.Equal(ERR.NOERROR, edc.Tare.SetRefSignalTare(SENSOR.SENSOR_F, REFSIG_TARE.TARE, 3, ref tan));
                // Each of the two reference-signal calls produces one message. The second one
                // reports sensor F, position 3 and its own TAN.
                Api.PollUntil(edc, () => refs.Count == 2);
                Assert.Equal(SENSOR.SENSOR_F, refs[1].SensorNo);
                Assert.Equal(3, refs[1].Position, 9);
                Assert.Equal(tan, refs[1].usTAN);
                // Sensor index 20 is outside the SENSOR range.
                Assert.Equal(ERR.PARAMETER, edc.Tare.Tare((SENSOR)20, true));
            }
        }

        [Fact]
        public void CheckHaltsTheMoveAndAClearedCheckDoesNot()
        {
            using (Edc edc = Api.Open())
            {
                List<OnCheckMsg> checks = new List<OnCheckMsg>();
                List<OnPosMsg> reached = new List<OnPosMsg>();
                edc.Eh.OnCheckMsgHdlr += (ref OnCheckMsg msg, object p) => { checks.Add(msg); return 0; };
                edc.Eh.OnPosMsgHdlr += (ref OnPosMsg msg, object p) => { reached.Add(msg); return 0; };
                short checkTan = 0, tan = 0;

                Assert.Equal(ERR.NOERROR, edc.Move.On());
                // The check fires once position S rises above 1.0. HALT then stops the move to 5
                // at 1.0, so no OnPosMsg follows. The check message carries the check's TAN.
                Assert.Equal(ERR.NOERROR, edc.Check.SetCheck(CHK_ID.ID1, SENSOR.SENSOR_S, 1.0, CHK_MODE.ABOVE, ACTION.HALT, CTRL.POS, 0, 0, 0, 0, ref checkTan));
                Assert.Equal(ERR.NOERROR, edc.Move.Pos(CTRL.POS, 100, 5, ref tan));
                Api.PollUntil(edc, () => checks.Count == 1);
                Assert.True(checks[0].Action);
                Assert.Equal(CHK_ID.ID1, checks[0].CheckId);
                Assert.Equal(1.0, checks[0].Position, 9);
                Assert.Equal(checkTan, checks[0].usTAN);
                Api.PollFor(edc, 20);
                Assert.Equal(1.0, Api.Data(edc).Sensor[0], 9);
                Assert.Empty(reached);

                Assert.Equal(ERR.NOERROR, edc.Check.SetCheck(CHK_ID.ID2, SENSOR.SENSOR_S, 2.0, CHK_MODE.ABOVE, ACTION.HALT, CTRL.POS, 0, 0, 0, 0, ref checkTan));
                // A check that is cleared before the move never fires, and the move reaches 3.
                Assert.Equal(ERR.NOERROR, edc.Check.ClrCheck(CHK_ID.ID2));
                Assert.Equal(ERR.NOERROR, edc.Move.Pos(CTRL.POS, 100, 3, ref tan));
                Api.PollUntil(edc, () => reached.Count == 1);
                Assert.Single(checks);
                Assert.Equal(3, Api.Data(edc).Sensor[0], 9);

                // an action check moves Ctrl to Destination
                Assert.Equal(ERR.NOERROR, edc.Check.SetCheck(CHK_ID.ID0, SENSOR.SENSOR_S, 2.5, CHK_MODE.BELOW, ACTION.POS, CTRL.POS, 0, 100, 0, 0.5, ref checkTan));
                Assert.Equal(ERR.NOERROR, edc.Move.Pos(CTRL.POS, 100, 0, ref tan));
                Api.PollUntil(edc, () => reached.Count == 2);
                Assert.Equal(checkTan, reached[1].usTAN);
                Assert.Equal(0.5, Api.Data(edc).Sensor[0], 9);

                // Waits until the last OnPosMsg carries this move's TAN, so each load move
                // finishes before the next one starts.
                void MoveLoadTo(double destination)
                {
                    Assert.Equal(ERR.NOERROR, edc.Move.Pos(CTRL.LOAD, 100, destination, ref tan));
                    Api.PollUntil(edc, () => reached[reached.Count - 1].usTAN == tan);
                }

                // PERCENT_MAX fires when the sensor falls back to Limit % of its peak since set
                Assert.Equal(ERR.NOERROR, edc.Check.SetCheck(CHK_ID.ID3, SENSOR.SENSOR_F, 50, CHK_MODE.PERCENT_MAX, ACTION.NOACTION, CTRL.LOAD, 0, 0, 0, 0, ref checkTan));
                // PERCENT_MAX does not fire while the load rises to 2. On the way back down it
                // fires at 50 % of that peak: 0.5 × 2 = 1.0.
                MoveLoadTo(2);
                Assert.Equal(2, checks.Count);
                MoveLoadTo(0);
                Assert.Equal((CHK_ID.ID3, 1.0), (checks[2].CheckId, Math.Round(checks[2].Position, 9)));

                // NOCLEAR keeps the check set: it fires on each new crossing until ClrCheck
                Assert.Equal(ERR.NOERROR, edc.Check.SetCheck(CHK_ID.ID4 | CHK_ID.NOCLEAR, SENSOR.SENSOR_F, 0.5, CHK_MODE.ABOVE, ACTION.NOACTION, CTRL.LOAD, 0, 0, 0, 0, ref checkTan));
                MoveLoadTo(1);
                MoveLoadTo(0);
                MoveLoadTo(1);
                Assert.Equal(5, checks.Count);
                Assert.Equal(ERR.NOERROR, edc.Check.ClrCheck(CHK_ID.ID4));
                MoveLoadTo(0);
                MoveLoadTo(1);
                // After ClrCheck, further crossings add nothing. The event reports ID4 without the
                // NOCLEAR flag.
                Assert.Equal(5, checks.Count);
                Assert.Equal(CHK_ID.ID4, checks[4].CheckId);

                Assert.Equal(ERR.NOERROR, edc.Check.SetCheckLimit(SENSOR.SENSOR_S, 0.4, 0.3, -0.3, -0.4));
                // Bit 0 of UpperLimits is expected to be set for sensor S with these limits.
                // ClrCheckLimit then clears the whole word.
                Assert.Equal(1, Api.Data(edc).UpperLimits & 1);
                Assert.Equal(ERR.NOERROR, edc.Check.ClrCheckLimit());
                Assert.Equal(0, Api.Data(edc).UpperLimits);
                Assert.Equal(ERR.NOERROR, edc.Check.SetCheckLimitIO(true));
            }
        }

        [Fact]
        public void ControllerSettingsReadBackAndSoftEndStopsTheMove()
        {
            using (Edc edc = Api.Open())
            {
                double p = 0, i = 0, d = 0;
                Assert.Equal(ERR.NOERROR, edc.Ctrl.WrPosPID(CTRL.LOAD, false, 1, 2, 3));
                Assert.Equal(ERR.NOERROR, edc.Ctrl.WrPosPID(CTRL.LOAD, true, 4, 5, 6));
                // The two PID sets written with false and true are stored separately, and each
                // reads back unchanged.
                Assert.Equal(ERR.NOERROR, edc.Ctrl.RdPosPID(CTRL.LOAD, false, ref p, ref i, ref d));
                Assert.Equal((1.0, 2.0, 3.0), (p, i, d));
                Assert.Equal(ERR.NOERROR, edc.Ctrl.RdPosPID(CTRL.LOAD, true, ref p, ref i, ref d));
                Assert.Equal((4.0, 5.0, 6.0), (p, i, d));
                Assert.Equal(ERR.NOERROR, edc.Ctrl.SpeedPID(CTRL.LOAD, 7, 8, 9));
                Assert.Equal(ERR.NOERROR, edc.Ctrl.RdSpeedPID(CTRL.LOAD, false, ref p, ref i, ref d));
                Assert.Equal((7.0, 8.0, 9.0), (p, i, d));
                Assert.Equal(ERR.NOERROR, edc.Ctrl.FeedForward(CTRL.LOAD, 0.5, 0.25));
                Assert.Equal(ERR.NOERROR, edc.Ctrl.RdFeedForward(CTRL.LOAD, false, ref p, ref d));
                Assert.Equal((0.5, 0.25), (p, d));

                Assert.Equal(ERR.NOERROR, edc.Ctrl.DestWnd(CTRL.LOAD, 0.1, 0.2));
                Assert.Equal(ERR.NOERROR, edc.Ctrl.Deviation(CTRL.LOAD, 5, REACT.ACTION));
                Assert.Equal(ERR.NOERROR, edc.Ctrl.SetDither(CTRL.LOAD, 50, 0.01));
                Assert.Equal(ERR.NOERROR, edc.Ctrl.DeadbandCtrl(CTRL.LOAD, 0.05, 20));
                Assert.Equal(ERR.NOERROR, edc.Ctrl.SetNominalAccSpeed(CTRL.LOAD, 30, 40));
                Assert.Equal(ERR.NOERROR, edc.Ctrl.CtrlSpeedTimeBase(0.01));
                short tan = 0;
                Assert.Equal(ERR.NOERROR, edc.Ctrl.OptimizeFeedForward(CTRL.LOAD, OPTIMIZE.COSINE, 0, 1, 1, ref tan));
                CtrlParameter cp = new CtrlParameter();
                Assert.Equal(ERR.NOERROR, edc.Ctrl.RdCtrlParameter(CTRL.LOAD, ref cp));
                // RdCtrlParameter shows the false set's PosP of 1.0, together with the speed and
                // feed-forward values written above.
                Assert.Equal((1.0, 7.0, 0.5), (cp.PosP, cp.SpeedP, cp.SpeedFFP));
                Assert.Equal((0.1, 0.2, 5.0), (cp.DestinationWnd, cp.DestinationTime, cp.Deviation));
                Assert.Equal((50.0, 0.01, 0.05, (short)20), (cp.DitherFrequency, cp.DitherAmplitude, cp.Deadband, cp.PercentP));
                Assert.Equal((30.0, 40.0), (cp.Acceleration, cp.Speed));

                List<OnSftMsg> sft = new List<OnSftMsg>();
                int reached = 0;
                edc.Eh.OnSftMsgHdlr += (ref OnSftMsg msg, object o) => { sft.Add(msg); return 0; };
                edc.Eh.OnPosMsgHdlr += (ref OnPosMsg msg, object o) => { reached++; return 0; };
                Assert.Equal(ERR.NOERROR, edc.Move.On());
                // The soft end stop at upper 1.0 stops the move to 5 at 1.0. It raises OnSftMsg
                // with Upper 1 and the move's TAN and no OnPosMsg.
                Assert.Equal(ERR.NOERROR, edc.Ctrl.Sft(CTRL.POS, 1.0, -1.0, REACT.ACTION));
                Assert.Equal(ERR.NOERROR, edc.Move.Pos(CTRL.POS, 100, 5, ref tan));
                Api.PollUntil(edc, () => sft.Count == 1);
                Api.PollFor(edc, 10);
                Assert.Equal(1, sft[0].Upper);
                Assert.Equal(1.0, sft[0].Position, 9);
                Assert.Equal(tan, sft[0].usTAN);
                Assert.Equal(1.0, Api.Data(edc).Sensor[0], 9);
                Assert.Equal(0, reached);
                // An upper limit below the lower limit is rejected.
                Assert.Equal(ERR.PARAMETER, edc.Ctrl.Sft(CTRL.POS, -1.0, 1.0, REACT.ACTION));
            }
        }

        [Fact]
        public void BlockCommandsWaitForStartAndADiscardedBlockNeverRuns()
        {
            using (Edc edc = Api.Open())
            {
                List<OnPosMsg> reached = new List<OnPosMsg>();
                edc.Eh.OnPosMsgHdlr += (ref OnPosMsg msg, object p) => { reached.Add(msg); return 0; };
                short first = 0, second = 0, tan = 0;
                Assert.Equal(ERR.NOERROR, edc.Move.On());
                // After Header, commands are collected instead of run. The two moves stay at 0
                // until Execute START, and they then finish in the order they were sent.
                Assert.Equal(ERR.NOERROR, edc.Block.Header(1, CMD_MODE.MESSAGE));
                Assert.Equal(ERR.NOERROR, edc.Move.Pos(CTRL.POS, 100, 1, ref first));
                Assert.Equal(ERR.NOERROR, edc.Move.Pos(CTRL.POS, 100, 2, ref second));
                Api.PollFor(edc, 20);
                Assert.Equal(0, Api.Data(edc).Sensor[0]);
                Assert.Equal(ERR.NOERROR, edc.Block.Execute(CMD_OPERATION.START, ref tan));
                Api.PollUntil(edc, () => reached.Count == 2);
                Assert.Equal(new short[] { first, second }, new short[] { reached[0].usTAN, reached[1].usTAN });
                Assert.Equal(2, Api.Data(edc).Sensor[0], 9);

                Assert.Equal(ERR.NOERROR, edc.Block.Header(1, CMD_MODE.MESSAGE));
                Assert.Equal(ERR.NOERROR, edc.Move.Pos(CTRL.POS, 100, 3, ref first));
                // DISCARD drops the collected move, so the position stays at 2 and no third
                // OnPosMsg comes.
                Assert.Equal(ERR.NOERROR, edc.Block.Execute(CMD_OPERATION.DISCARD, ref tan));
                Api.PollFor(edc, 20);
                Assert.Equal(2, Api.Data(edc).Sensor[0], 9);
                Assert.Equal(2, reached.Count);
            }
        }

        [Fact]
        public void PeakValuesFollowTheSensor()
        {
            using (Edc edc = Api.Open())
            {
                int reached = 0;
                edc.Eh.OnPosMsgHdlr += (ref OnPosMsg msg, object p) => { reached++; return 0; };
                short tan = 0;
                Assert.Equal(ERR.NOERROR, edc.Move.On());
                // Sensor 5 is set to follow the maximum of position S and sensor 6 its minimum.
                Assert.Equal(ERR.NOERROR, edc.Cmc.ConfPeakValue(SENSOR.SENSOR_S, SENSOR.SENSOR_5, PEAK_VALUE.MAX));
                Assert.Equal(ERR.NOERROR, edc.Cmc.ConfPeakValue(SENSOR.SENSOR_S, SENSOR.SENSOR_6, PEAK_VALUE.MIN));
                Assert.Equal(ERR.NOERROR, edc.Move.Pos(CTRL.POS, 100, 1, ref tan));
                Api.PollUntil(edc, () => reached == 1);
                Assert.Equal(ERR.NOERROR, edc.Move.Pos(CTRL.POS, 100, -0.5, ref tan));
                Api.PollUntil(edc, () => reached == 2);
                Assert.Equal(ERR.NOERROR, edc.Move.Pos(CTRL.POS, 100, 0.25, ref tan));
                Api.PollUntil(edc, () => reached == 3);
                Data data = Api.Data(edc);
                // After the moves to 1, -0.5 and 0.25, the peaks hold 1 and -0.5, while the
                // position reads 0.25.
                Assert.Equal(1, data.Sensor[5], 9);
                Assert.Equal(-0.5, data.Sensor[6], 9);
                Assert.Equal(0.25, data.Sensor[0], 9);
            }
        }
    }
}
