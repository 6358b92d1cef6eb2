/*
 * These xUnit tests open a device through Api.Open or by function ID and use its Corr, Setup,
 * Sensor, SerSen, Tare, Data, Ctrl and Move members, checking each call's ERR code and then the
 * effect. The effects are read back with the matching Rd call, from Api.Data(edc).Sensor, or from
 * messages that event handlers on edc.Eh collect while Api.PollUntil waits. Each test opens its
 * own device in a using block, and most write settings and check them within that block.
 * MachineAndGeneralDataRoundTrip writes the general data, closes the device, reopens it by the new
 * function ID and sets the ID back to 11.
 */
using System;
using System.IO;
using Xunit;
using static Alvotro.DoPE.DoPE;

namespace Alvotro.DoPE.Tests
{
    /// <summary>J14 to J18: corrections, machine setup, XML machine files, sensors, serial sensors.</summary>
    public class SetupTests
    {
        /// <summary>
        /// Checks that a sensor correction table and a stiffness correction change the sensor
        /// value, and that a table with a negative S2Value is refused with ERR.PARAMETER.
        /// </summary>
        [Fact]
        public void CorrectionTablesChangeTheDataTheyName()
        {
            using (Edc edc = Api.Open())
            {
                // Move.Pos fills tan through ref; the test never reads it.
                short tan = 0;
                int reached = 0;
                // Counts position messages so that the test can wait for the move to finish before
                // it reads any data.
                edc.Eh.OnPosMsgHdlr += (ref OnPosMsg msg, object p) => { reached++; return 0; };
                SensorCorrectionTable corr = new SensorCorrectionTable(0);
                corr.CorrNo = 2;
                corr.S2Value[1] = 10;
                corr.S1Correction[1] = 1;
                Assert.Equal(ERR.NOERROR, edc.Corr.SetSensorCorrection(SENSOR.SENSOR_S, ref corr));
                Assert.Equal(ERR.NOERROR, edc.Move.On());
                Assert.Equal(ERR.NOERROR, edc.Move.Pos(CTRL.POS, 1000, 5, ref tan));
                // The sensor value is checked only after the first position message, so the
                // corrected value must already be in effect when the move ends.
                Api.PollUntil(edc, () => reached == 1);
                Assert.Equal(5.5, Api.Data(edc).Sensor[0], 9);

                StiffnessCorrectionTable stiff = new StiffnessCorrectionTable(0);
                stiff.CorrNo = 2;
                stiff.Load[1] = 100;
                stiff.Deformation[1] = 0.2;
                Assert.Equal(ERR.NOERROR, edc.Corr.SetStiffnessCorrection(ref stiff));
                Assert.Equal(ERR.NOERROR, edc.SerSen.SetSerialSensor(SENSOR.SENSOR_F, (SERSEN_SET_VALUE)0, 50, 9600));
                // Checked right after SetStiffnessCorrection and SetSerialSensor, with no polling,
                // and expected to drop from 5.5 to 5.4.
                Assert.Equal(5.4, Api.Data(edc).Sensor[0], 9);

                // Reuses the same table with a single negative entry, so the ERR.PARAMETER below
                // is caused by that value alone.
                corr.S2Value[1] = -1;
                Assert.Equal(ERR.PARAMETER, edc.Corr.SetSensorCorrection(SENSOR.SENSOR_S, ref corr));
            }
        }

        /// <summary>
        /// Writes a machine definition and reads it back, checks that a default Machine written to
        /// another slot leaves every IOSignals key at KEY.NONE, and checks that the general data
        /// survives closing and reopening by function ID.
        /// </summary>
        [Fact]
        public void MachineAndGeneralDataRoundTrip()
        {
            using (Edc edc = Api.Open())
            {
                Machine machine = new Machine(0);
                Assert.Equal(ERR.NOERROR, edc.Setup.RdMachine(MACHINE_NUMBER.MACHINE_3, ref machine));
                Assert.Equal(CONNECTOR.X1, machine.SDef[0].Connector);
                machine.MDef.LoadMax = 5000;
                machine.SDef[1].NominalValue = 50;
                machine.CSDefHigh[2].PosP = 7;
                Assert.Equal(ERR.NOERROR, edc.Setup.WrMachine(MACHINE_NUMBER.MACHINE_3, machine));
                Machine back = new Machine(0);
                Assert.Equal(ERR.NOERROR, edc.Setup.RdMachine(MACHINE_NUMBER.MACHINE_3, ref back));
                // Compares the three edited fields as one tuple, so a single failure shows all
                // three read-back values.
                Assert.Equal((5000.0, 50.0, 7.0), (back.MDef.LoadMax, back.SDef[1].NominalValue, back.CSDefHigh[2].PosP));
                Assert.Equal(ERR.NOERROR, edc.Setup.WrMachine(MACHINE_NUMBER.MACHINE_6, new Machine(0)));
                Assert.Equal(ERR.NOERROR, edc.Setup.RdMachine(MACHINE_NUMBER.MACHINE_6, ref back));
                Assert.All(back.IOSignals.Key, key => Assert.Equal(KEY.NONE, key.KeyCode));
                // Machine number 9 lies outside the named MACHINE_NUMBER values used here and must
                // be refused.
                Assert.Equal(ERR.PARAMETER, edc.Setup.RdMachine((MACHINE_NUMBER)9, ref back));

                GeneralData general = new GeneralData();
                Assert.Equal(ERR.NOERROR, edc.Setup.RdGeneralData(ref general));
                // The opened device is expected to report function ID 11, which is what the second
                // block restores.
                Assert.Equal(11, general.FunctionID);
                general.FunctionID = 21;
                general.Info = "renamed";
                Assert.Equal(ERR.NOERROR, edc.Setup.WrGeneralData(ref general));
                // Closes the device before a second Edc is opened below by the function ID that
                // was just written.
                edc.Dispose();
            }
            using (Edc edc = new Edc(OpenBy.FunctionId, 21))
            {
                GeneralData general = new GeneralData();
                Assert.Equal(ERR.NOERROR, edc.Setup.RdGeneralData(ref general));
                Assert.Equal("renamed", general.Info);
                general.FunctionID = 11;
                // Sets the ID back to 11, the value read at the start, so later opens find the
                // device as before.
                Assert.Equal(ERR.NOERROR, edc.Setup.WrGeneralData(ref general));
            }
        }

        /// <summary>
        /// Checks that selecting machine 2 applies its user scale to the data, and that
        /// RdSensorInfo reports the tare, scale, filter time and soft limits set on the sensor.
        /// </summary>
        [Fact]
        public void SelectedMachineScalesTheDataAndSumsUpTheSensor()
        {
            using (Edc edc = Api.Open())
            {
                short tan = 0;
                // Sets the S sensor to a fixed value of 1, so the scaled reading below can be
                // checked exactly.
                Assert.Equal(ERR.NOERROR, edc.SerSen.SetSerialSensor(SENSOR.SENSOR_S, (SERSEN_SET_VALUE)0, 1, 0));
                UserScale scale = new UserScale();
                scale[SENSOR.SENSOR_S] = 2;
                Assert.Equal(ERR.NOERROR, edc.Setup.MachineScale(MACHINE_NUMBER.MACHINE_2, scale));
                UserScale selected = new UserScale();
                Assert.Equal(ERR.NOERROR, edc.Setup.SelMachine(MACHINE_NUMBER.MACHINE_2, selected));
                Assert.Equal(2, selected[SENSOR.SENSOR_S]);
                // Only sensor S was scaled, so SelMachine reports 1 for F.
                Assert.Equal(1, selected[SENSOR.SENSOR_F]);
                // The UserScale indexer throws for SENSOR_DP, so that sensor is beyond the range
                // the object holds.
                Assert.Throws<IndexOutOfRangeException>(() => selected[SENSOR.SENSOR_DP]);
                MACHINE_NUMBER number = MACHINE_NUMBER.MACHINE_0;
                Assert.Equal(ERR.NOERROR, edc.Setup.RdMachineNumber(ref number));
                Assert.Equal(MACHINE_NUMBER.MACHINE_2, number);
                // Expected to be 2, the serial value 1 times the machine scale 2.
                Assert.Equal(2, Api.Data(edc).Sensor[0], 9);

                Assert.Equal(ERR.NOERROR, edc.Tare.BasicTareSetValue(SENSOR.SENSOR_S, 0.5));
                Assert.Equal(ERR.NOERROR, edc.Tare.TareSetValue(SENSOR.SENSOR_S, 0.25));
                Assert.Equal(ERR.NOERROR, edc.Data.FilterTime(SENSOR.SENSOR_S, 0.02));
                Assert.Equal(ERR.NOERROR, edc.Ctrl.Sft(CTRL.POS, 3, -3, REACT.ACTION));
                SumSenInfo info = new SumSenInfo();
                Assert.Equal(ERR.NOERROR, edc.Setup.RdSensorInfo(SENSOR.SENSOR_S, ref info));
                Assert.Equal(CONNECTOR.X1, info.Connector);
                // Each value reported here matches the setting made above: basic tare 0.5, tare
                // 0.25, scale 2 and filter time 0.02.
                Assert.Equal((0.5, 0.25, 2.0, 0.02), (info.BasicTare, info.Tare, info.UserScale, info.McFilterTime));
                Assert.Equal((3.0, -3.0), (info.UpperSoftLimit, info.LowerSoftLimit));

                Assert.Equal(ERR.NOERROR, edc.Setup.Initialize());
                // After Initialize the reading is expected to be 0.5. After InitializeResetXHead
                // it is expected to be -1.5.
                Assert.Equal(0.5, Api.Data(edc).Sensor[0], 9);
                Assert.Equal(ERR.NOERROR, edc.Setup.InitializeResetXHead());
                Assert.Equal(-1.5, Api.Data(edc).Sensor[0], 9);
                // A position command must still be accepted after the cross-head reset.
                Assert.Equal(ERR.NOERROR, edc.Move.Pos(CTRL.POS, 1, 1, ref tan));
            }
        }

        /// <summary>
        /// Checks that ReInitialize restores the tare saved by ReInitializeEnable, and how null and
        /// foreign buffers are handled.
        /// </summary>
        [Fact]
        public void ReInitializeRestoresASavedState()
        {
            using (Edc edc = Api.Open())
            {
                // Sized with ReInitializeDataLen from the statically imported DoPE class.
                byte[] saved = new byte[ReInitializeDataLen];
                Assert.Equal(ERR.NOERROR, edc.Tare.TareSetValue(SENSOR.SENSOR_F, 1.5));
                Assert.Equal(ERR.NOERROR, edc.Setup.ReInitializeEnable(true, ref saved));
                // Clears the tare after saving, so the 1.5 read below can only come from the saved
                // buffer.
                Assert.Equal(ERR.NOERROR, edc.Tare.TareSetValue(SENSOR.SENSOR_F, 0));
                Assert.Equal(ERR.NOERROR, edc.Setup.ReInitialize(ref saved));
                double tare = 0;
                Assert.Equal(ERR.NOERROR, edc.Tare.TareGetValue(SENSOR.SENSOR_F, ref tare));
                Assert.Equal(1.5, tare);

                byte[] none = null;
                // A null buffer is refused while no ReInitializeEnable call has received that
                // reference.
                Assert.Equal(ERR.PARAMETER, edc.Setup.ReInitialize(ref none));
                Assert.Equal(ERR.NOERROR, edc.Setup.ReInitializeEnable(true, ref none));
                // After ReInitializeEnable has received the same null reference, ReInitialize with
                // it is expected to succeed.
                Assert.Equal(ERR.NOERROR, edc.Setup.ReInitialize(ref none));
                byte[] empty = new byte[16];
                // A 16-byte buffer that ReInitializeEnable never filled is refused.
                Assert.Equal(ERR.PARAMETER, edc.Setup.ReInitialize(ref empty));
            }
        }

        /// <summary>
        /// Checks that a machine edited, saved as XML, loaded, written to the device and read back
        /// serializes to the same text as the first file.
        /// </summary>
        [Fact]
        public void MachineSavedAsXmlLoadsBackEqual()
        {
            // A second temporary file holds the serialized read-back, so the two XML texts can be
            // compared directly.
            string file = Path.GetTempFileName(), again = Path.GetTempFileName();
            try
            {
                using (Edc edc = Api.Open())
                {
                    Machine machine = new Machine(0);
                    Assert.Equal(ERR.NOERROR, edc.Setup.RdMachine(MACHINE_NUMBER.MACHINE_0, ref machine));
                    machine.MDef.Stiffness = 12.5;
                    machine.MDef.Info = "saved";
                    machine.ODef[1].Mc2Output.OutputPoint[2] = 3.5;
                    machine.SDef[2].CtrlChannel = true;
                    XmlMachineFiler filer = new XmlMachineFiler();
                    filer.SerializeObject(file, machine);
                    Machine loaded = filer.DeSerializeObject(file);
                    Assert.Equal(ERR.NOERROR, edc.Setup.WrMachine(MACHINE_NUMBER.MACHINE_5, loaded));
                    Machine back = new Machine(0);
                    Assert.Equal(ERR.NOERROR, edc.Setup.RdMachine(MACHINE_NUMBER.MACHINE_5, ref back));
                    filer.SerializeObject(again, back);
                    // Equal text means that the XML round trip through WrMachine and RdMachine
                    // keeps every field the filer writes, not only the four checked below.
                    Assert.Equal(File.ReadAllText(file), File.ReadAllText(again));
                    Assert.Equal((12.5, "saved", 3.5, true), (back.MDef.Stiffness, back.MDef.Info, back.ODef[1].Mc2Output.OutputPoint[2], back.SDef[2].CtrlChannel));
                }
            }
            finally
            {
                // Runs in finally, so both temporary files are deleted even when an assertion
                // fails.
                File.Delete(file);
                File.Delete(again);
            }
        }

        /// <summary>
        /// Round-trips header, analogue, incremental and absolute encoder data on a connector, then
        /// checks the connector-present and key flags.
        /// </summary>
        [Fact]
        public void SensorDataRoundTripPerConnector()
        {
            using (Edc edc = Api.Open())
            {
                SensorHeaderData header = new SensorHeaderData();
                header.PartNo = 42;
                header.SerNo = 4711;
                Assert.Equal(ERR.NOERROR, edc.Sensor.WrSensorHeaderData(CONNECTOR.X4, ref header));
                SensorHeaderData headerBack = new SensorHeaderData();
                Assert.Equal(ERR.NOERROR, edc.Sensor.RdSensorHeaderData(CONNECTOR.X4, ref headerBack));
                Assert.Equal((42, 4711), (headerBack.PartNo, headerBack.SerNo));

                SensorAnalogueData analogue = new SensorAnalogueData(0);
                analogue.NominalValue = 2.5f;
                analogue.LinV[3].RefValue = 9;
                Assert.Equal(ERR.NOERROR, edc.Sensor.WrSensorAnalogueData(CONNECTOR.X4, analogue));
                SensorAnalogueData analogueBack = new SensorAnalogueData(0);
                Assert.Equal(ERR.NOERROR, edc.Sensor.RdSensorAnalogueData(CONNECTOR.X4, ref analogueBack));
                Assert.Equal((2.5f, 9.0), (analogueBack.NominalValue, analogueBack.LinV[3].RefValue));

                SensorIncData inc = new SensorIncData();
                inc.SignalPeriod = 0.02;
                Assert.Equal(ERR.NOERROR, edc.Sensor.WrSensorIncData(CONNECTOR.X5, inc));
                SensorIncData incBack = new SensorIncData();
                Assert.Equal(ERR.NOERROR, edc.Sensor.RdSensorIncData(CONNECTOR.X5, ref incBack));
                Assert.Equal(0.02, incBack.SignalPeriod);

                SensorAbsData abs = new SensorAbsData();
                // A new SensorAbsData defaults to Gray code with 32 bits.
                Assert.Equal((ABS_CODE.GRAY, 32), (abs.TransducerCode, abs.TransducerBits));
                abs.TransducerBits = 24;
                abs.TransducerCode = ABS_CODE.BINARY;
                Assert.Equal(ERR.NOERROR, edc.Sensor.WrSensorAbsData(CONNECTOR.X5, abs));
                SensorAbsData absBack = new SensorAbsData();
                Assert.Equal(ERR.NOERROR, edc.Sensor.RdSensorAbsData(CONNECTOR.X5, ref absBack));
                Assert.Equal((ABS_CODE.BINARY, 24), (absBack.TransducerCode, absBack.TransducerBits));
                absBack.TransducerBits = 40;
                // The setter does not keep 40: the stored bit count reads back as 8.
                Assert.Equal(8, absBack.TransducerBits);
                // CONNECTOR.NON is refused.
                Assert.Equal(ERR.PARAMETER, edc.Sensor.RdSensorAbsData(CONNECTOR.NON, ref absBack));

                // key starts as true, so the False checked below shows that RdSensorConKey wrote
                // it.
                bool connected = false, key = true;
                Assert.Equal(ERR.NOERROR, edc.Sensor.RdSensorConKey(CONNECTOR.X1, ref connected, ref key));
                Assert.True(connected);
                Assert.False(key);
                Assert.Equal(ERR.NOERROR, edc.Sensor.RdSensorConKey(CONNECTOR.X4, ref connected, ref key));
                // X4 reports no sensor connected, even though header and analogue data were
                // written to it above.
                Assert.False(connected);
            }
        }

        /// <summary>
        /// Checks how user data is padded and truncated for different read buffers, and how the SSI
        /// signal type packs and unpacks code and bit count.
        /// </summary>
        [Fact]
        public void UserDataAndSsiSignalTypes()
        {
            using (Edc edc = Api.Open())
            {
                byte[] written = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };
                Assert.Equal(ERR.NOERROR, edc.Sensor.WrSensorUserData(CONNECTOR.X2, written));
                byte[] read = new byte[SenUsrDataLen];
                Assert.Equal(ERR.NOERROR, edc.Sensor.RdSensorUserData(CONNECTOR.X2, ref read));
                Assert.Equal(written, read[..10]);
                // A write of 10 bytes is read back with zeros after it, up to SenUsrDataLen.
                Assert.All(read[10..], b => Assert.Equal(0, b));
                byte[] shorter = new byte[4];
                Assert.Equal(ERR.NOERROR, edc.Sensor.RdSensorUserData(CONNECTOR.X2, ref shorter));
                // A shorter buffer receives only as many bytes as it holds.
                Assert.Equal(written[..4], shorter);
                byte[] longer = new byte[SenUsrDataLen + 72];
                Assert.Equal(ERR.NOERROR, edc.Sensor.RdSensorUserData(CONNECTOR.X2, ref longer));
                Assert.Equal(written, longer[..10]);
                byte[] none = null;
                // With a null reference the read supplies an array, since the slice below is taken
                // from it.
                Assert.Equal(ERR.NOERROR, edc.Sensor.RdSensorUserData(CONNECTOR.X2, ref none));
                Assert.Equal(written, none[..10]);
                Assert.Equal(ERR.PARAMETER, edc.Sensor.WrSensorUserData(CONNECTOR.X2, null));
                // A write one byte longer than SenUsrDataLen fails with ERR.INTERNAL rather than
                // ERR.PARAMETER.
                Assert.Equal(ERR.INTERNAL, edc.Sensor.WrSensorUserData(CONNECTOR.X2, new byte[SenUsrDataLen + 1]));

                byte[] sensorData = new byte[SenUsrDataLen];
                sensorData[127] = 99;
                // User data addressed by sensor number, unlike WrSensorUserData, which addresses a
                // connector.
                Assert.Equal(ERR.NOERROR, edc.Sensor.WrSenUserData(SENSOR.SENSOR_E, sensorData));
                byte[] sensorBack = new byte[SenUsrDataLen];
                Assert.Equal(ERR.NOERROR, edc.Sensor.RdSenUserData(SENSOR.SENSOR_E, ref sensorBack));
                Assert.Equal(99, sensorBack[127]);
                byte[] sensorNone = null;
                Assert.Equal(ERR.NOERROR, edc.Sensor.RdSenUserData(SENSOR.SENSOR_E, ref sensorNone));
                Assert.Equal(99, sensorNone[127]);

                byte type = 0;
                Assert.Equal(ERR.NOERROR, edc.Sensor.SetSsiGenericSignalType(ref type, SSI_CODE.GRAY, 24));
                // The expected type is SSI_GENERIC ORed with 64 and 16, for Gray code and 24 bits.
                Assert.Equal(SSI_GENERIC | 64 | 16, type);
                SSI_CODE code = SSI_CODE.BINARY;
                int bits = 0;
                Assert.Equal(ERR.NOERROR, edc.Sensor.SsiGenericSignalTypeInfo(type, ref code, ref bits));
                // SsiGenericSignalTypeInfo decodes the packed type back into the same code and bit
                // count.
                Assert.Equal((SSI_CODE.GRAY, 24), (code, bits));
                // 40 bits is refused when building a type.
                Assert.Equal(ERR.PARAMETER, edc.Sensor.SetSsiGenericSignalType(ref type, SSI_CODE.BINARY, 40));
                // The raw type value 5 is refused.
                Assert.Equal(ERR.PARAMETER, edc.Sensor.SsiGenericSignalTypeInfo(5, ref code, ref bits));
            }
        }

        /// <summary>
        /// Checks that a serial sensor takes a value set directly and that a message written to it
        /// comes back as an OnSensorMsg.
        /// </summary>
        [Fact]
        public void SerialSensorSetsItsValueAndAnswersMessages()
        {
            using (Edc edc = Api.Open())
            {
                OnSensorMsg answer = new OnSensorMsg();
                int answers = 0;
                // Copies the last message and counts the calls, so PollUntil below can wait for
                // exactly one answer.
                edc.Eh.OnSensorMsgHdlr += (ref OnSensorMsg msg, object p) => { answer = msg; answers++; return 0; };
                Assert.Equal(ERR.NOERROR, edc.SerSen.SerialSensorDef(SENSOR.SENSOR_3, 0.1, 20, 13, 10, (SERSEN_ENDCHAR)0));
                Assert.Equal(ERR.NOERROR, edc.SerSen.SetSerialSensorTransparent(SENSOR.SENSOR_3, (SERSEN_SET_PROTOCOL)0));
                Assert.Equal(ERR.NOERROR, edc.SerSen.SetSerialSensor(SENSOR.SENSOR_3, (SERSEN_SET_VALUE)0, 12.5, 9600));
                // Read with no polling and compared exactly, so the set value must appear in the
                // data at once.
                Assert.Equal(12.5, Api.Data(edc).Sensor[3]);

                Assert.Equal(ERR.NOERROR, edc.SerSen.WrSensorMsg(SENSOR.SENSOR_3, "ABC"));
                Api.PollUntil(edc, () => answers == 1);
                Assert.Equal(SENSOR.SENSOR_3, answer.SensorNo);
                Assert.Equal(3, answer.Length);
                // The answer carries the three ASCII bytes of "ABC".
                Assert.Equal(new byte[] { 65, 66, 67 }, answer.Data[..3]);
                // A null message fails with ERR.INTERNAL.
                Assert.Equal(ERR.INTERNAL, edc.SerSen.WrSensorMsg(SENSOR.SENSOR_3, null));
            }
        }
    }
}
