using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Alvotro.DoPE
{
    /// <summary>
    /// Die Objekte dieser Klasse haben nur von innerhalb der Bibliothek auf sie zugreifen.
    /// </summary>
    [CLSCompliant(true)]
    public class DoPEsensor
    {
        private Edc Edc;
        internal DoPEsensor(Edc myEdc)
        {
            this.Edc = myEdc;
        }

        /// <summary>
        ///  Liest die Sensorheaderdaten 
        /// </summary>
        public DoPE.ERR RdSensorHeaderData(DoPE.CONNECTOR Connector, ref DoPE.SensorHeaderData SenHdrData)
        {
            try
            {
                // Passed by ref, so the driver both receives and fills the caller's structure.
                return (DoPE.ERR)DoPE.InternalRdSensorHeaderData(Edc.DoPEHdl, (short)Connector, ref SenHdrData);
            }
            catch (Exception)
            {
                return DoPE.ERR.INTERNAL;
            }
        }

        /// <summary>
        ///  Schreibt die Sensorheaderdaten
        /// </summary>
        public DoPE.ERR WrSensorHeaderData(DoPE.CONNECTOR Connector, ref DoPE.SensorHeaderData SenHdrData)
        {
            try
            {
                return (DoPE.ERR)DoPE.InternalWrSensorHeaderData(Edc.DoPEHdl, (short)Connector, ref SenHdrData);
            }
            catch (Exception)
            {
                return DoPE.ERR.INTERNAL;
            }
        }

        /// <summary>
        ///  Liest die Daten eines Analoggebers 
        /// </summary>
        public DoPE.ERR RdSensorAnalogueData(DoPE.CONNECTOR Connector, ref DoPE.SensorAnalogueData SensorAnalogueData)
        {
            try
            {
                return (DoPE.ERR)DoPE.InternalRdSensorAnalogueData(Edc.DoPEHdl, (short)Connector, ref SensorAnalogueData);
            }
            catch (Exception)
            {
                return DoPE.ERR.INTERNAL;
            }
        }
        /// <summary>
        /// Setzt die Daten eines Analoggebers
        /// </summary>
        public DoPE.ERR WrSensorAnalogueData(DoPE.CONNECTOR Connector, DoPE.SensorAnalogueData SensorAnalogueData)
        {
            try
            {
                // The structure arrives by value, so the by-ref pass only affects this local copy.
                // Any change the driver makes is not seen by the caller.
                return (DoPE.ERR)DoPE.InternalWrSensorAnalogueData(Edc.DoPEHdl, (short)Connector, ref SensorAnalogueData);
            }
            catch (Exception)
            {
                return DoPE.ERR.INTERNAL;
            }
        }
        
        /// <summary>
        /// Liest die Daten einen Inkrementalgeber
        /// </summary>
        public DoPE.ERR RdSensorIncData(DoPE.CONNECTOR Connector, ref DoPE.SensorIncData SenIncData)
        {
            try
            {
                return (DoPE.ERR)DoPE.InternalRdSensorIncData(Edc.DoPEHdl, (short)Connector, ref SenIncData);
            }
            catch (Exception)
            {
                return DoPE.ERR.INTERNAL;
            }
        }
        /// <summary>
        /// Setzt die Daten eines Inkrementalgebers
        /// </summary>
        public DoPE.ERR WrSensorIncData(DoPE.CONNECTOR Connector, DoPE.SensorIncData SenIncData)
        {
            try
            {
                // Same as above: the caller's struct is a copy and is not updated.
                return (DoPE.ERR)DoPE.InternalWrSensorIncData(Edc.DoPEHdl, (short)Connector, ref SenIncData);
            }
            catch (Exception)
            {
                return DoPE.ERR.INTERNAL;
            }
        }

        /// <summary>
        /// Liest die Daten eines Absolutgebers
        /// </summary>
        public DoPE.ERR RdSensorAbsData(DoPE.CONNECTOR Connector, ref  DoPE.SensorAbsData SenAbsData)
        {
            try
            {
                return (DoPE.ERR)DoPE.InternalRdSensorAbsData(Edc.DoPEHdl, (short)Connector, ref SenAbsData);
            }
            catch (Exception)
            {
                return DoPE.ERR.INTERNAL;
            }
        }
        /// <summary>
        /// Setzt die Daten eines Absolutgebers 
        /// </summary>
        public DoPE.ERR WrSensorAbsData(DoPE.CONNECTOR Connector, DoPE.SensorAbsData SenAbsData)
        {
            try
            {
                return (DoPE.ERR)DoPE.InternalWrSensorAbsData(Edc.DoPEHdl, (short)Connector, ref SenAbsData);
            }
            catch (Exception)
            {
                return DoPE.ERR.INTERNAL;
            }
        }

        /// <summary>
        /// Stellt im Prozessdatenmode allgemeine SSI-Einstellungen ein 
        /// </summary>
        public DoPE.ERR SetSsiGenericSignalType(ref byte SignalType, DoPE.SSI_CODE Code, int Bits )
        {
            try
            {
                // Uses no link handle, so the result does not depend on which Edc owns this
                // object. SignalType comes back through ref.
                return (DoPE.ERR)DoPE.InternalSetSsiGenericSignalType(ref SignalType, (int)Code, Bits);
            }
            catch (Exception)
            {
                return DoPE.ERR.INTERNAL;
            }
        }
        /// <summary>
        /// Liefert allgemeine Informationen zu SSI-Einstellungen 
        /// </summary>
        public DoPE.ERR SsiGenericSignalTypeInfo(byte SignalType, ref DoPE.SSI_CODE Code, ref int Bits)
        {
            try
            {
                // The driver writes a plain int, which is converted to SSI_CODE afterwards. Code
                // and Bits are assigned even when ret reports an error.
                int _Code=0;
                DoPE.ERR ret = (DoPE.ERR)DoPE.InternalSsiGenericSignalTypeInfo(SignalType, ref _Code, ref Bits);
                Code= (DoPE.SSI_CODE)_Code;
                return ret;
            }
            catch (Exception)
            {
                return DoPE.ERR.INTERNAL;
            }
        }

        /// <summary>
        /// Liest die Sensor Userdaten    
        /// </summary>
        public DoPE.ERR RdSensorUserData(DoPE.CONNECTOR Connector, ref byte[] SenUsrData)
        {
            try
            {
                // Always a 128-byte buffer. The constructor argument is ignored.
                InternalSensorUserData myInternalSensorUserData = new InternalSensorUserData(0);
                
                // The length asked of the driver is the caller's array length, at most 128, or
                // 128 when the array is null. A null array is then replaced by a 128-byte one.
                DoPE.ERR ret = (DoPE.ERR)InternalRdSensorUserData(Edc.DoPEHdl, (short)Connector, ref myInternalSensorUserData,SenUsrData == null ? DoPE.SenUsrDataLen : Math.Min(SenUsrData.Length, DoPE.SenUsrDataLen));
                if (SenUsrData == null)
                {
                    SenUsrData = new byte[DoPE.SenUsrDataLen];
                }
                // Copies the smaller of the two lengths. A 64-byte array receives the first 64
                // bytes. A 200-byte array receives 128 bytes, and its remaining 72 bytes are left
                // as they were.
                Array.Copy(myInternalSensorUserData.Data, SenUsrData, Math.Min(myInternalSensorUserData.Data.Length, SenUsrData.Length));

                return ret;
            }
            catch (Exception)
            {
                return DoPE.ERR.INTERNAL;
            }

        }

        /// <summary>
        /// Schreibt die Sensor Userdaten
        /// </summary>
        public DoPE.ERR WrSensorUserData(DoPE.CONNECTOR Connector, byte[] SenUsrData )
        {
            try
            {
                if (SenUsrData == null)
                {
                    return DoPE.ERR.PARAMETER;
                }

                InternalSensorUserData myInternalSensorUserData = new InternalSensorUserData(0);

                // Input longer than 128 bytes throws here and ends as ERR.INTERNAL before the
                // driver is called. Shorter input leaves the rest of the buffer zero. The length
                // sent is the caller's, so 10 bytes gives Length 10.
                SenUsrData.CopyTo(myInternalSensorUserData.Data, 0);

                return (DoPE.ERR)InternalWrSensorUserData(Edc.DoPEHdl, (short)Connector, ref myInternalSensorUserData, SenUsrData.Length);
            }
            catch (Exception)
            {
                return DoPE.ERR.INTERNAL;
            }
        }

        /// <summary>
        /// Diese Formel ist veraltet und wird nicht mehr unterstützt. 
        /// Die Sensor Userdaten können benutzerdefinierte Informationen eines Sensors liefern. Jeder Sensor im DoPE- Module 
        /// hat 128 Bytes die er halten kann. Wir empfehlen einen Block von 128 Bytes mit DRV32ReadSensorDynamicData abzufragen 
        /// und mit dem DRV32ReadSenUserData die ständig wechselnden dynamischen Daten herauszuholen. Diese Technik ist nur für Absolutgeber zur Verfügung.
        /// </summary>
        public DoPE.ERR RdSenUserData(DoPE.SENSOR SensorNo, ref byte[] SenUsrData)
        {
            try
            {
                InternalSensorUserData myInternalSensorUserData = new InternalSensorUserData(0);

                // Always requests 128 bytes, and the whole buffer is then copied. A null array, or
                // one shorter than 128 bytes, is first replaced by a 128-byte one.
                DoPE.ERR ret = (DoPE.ERR)InternalRdSenUserData(Edc.DoPEHdl, (short)SensorNo, ref myInternalSensorUserData, DoPE.SenUsrDataLen);
                if (SenUsrData == null || SenUsrData.Length < DoPE.SenUsrDataLen)
                {
                    SenUsrData = new byte[DoPE.SenUsrDataLen];
                }
                myInternalSensorUserData.Data.CopyTo(SenUsrData, 0);

                return ret;
            }
            catch (Exception)
            {
                return DoPE.ERR.INTERNAL;
            }
        }

        /// <summary>
        /// Schreibt die Sensor UserDaten
        /// Diese Formel ist veraltet und wird nicht mehr unterstützt.
        /// </summary>
        public DoPE.ERR WrSenUserData(DoPE.SENSOR SensorNo, byte[] SenUsrData)
        {
            try
            {
                if (SenUsrData == null)
                {
                    return DoPE.ERR.PARAMETER;
                }

                InternalSensorUserData myInternalSensorUserData = new InternalSensorUserData(0);

                SenUsrData.CopyTo(myInternalSensorUserData.Data, 0);

                // Always sends a length of 128, with shorter input padded by zeros, and goes
                // through the Sync entry point.
                return (DoPE.ERR)InternalWrSenUserDataSync(Edc.DoPEHdl, (short)SensorNo, ref myInternalSensorUserData, DoPE.SenUsrDataLen);
            }
            catch (Exception)
            {
                return DoPE.ERR.INTERNAL;
            }
        }

        /// <summary>
        /// Liest den Stecker- und Taste-Status des Sensorsteckers
        /// </summary>
        /// <remarks>
        /// Liest den Stecker- und Taste-Status des Sensorsteckers
        /// </remarks>
        public DoPE.ERR RdSensorConKey(DoPE.CONNECTOR Connector, ref bool Connected,ref bool KeyPressed)
        {
            try
            {
                short RdConn=0;
                short RdKey = 0;
                DoPE.ERR ret= (DoPE.ERR)DoPE.InternalRdSensorConKey(Edc.DoPEHdl, (short)Connector, ref RdConn, ref RdKey);
                // Any non-zero value from the driver counts as true.
                Connected = RdConn != 0;
                KeyPressed = RdKey != 0;
                return ret;
            }
            catch (Exception)
            {
                return DoPE.ERR.INTERNAL;
            }
        }

        /// <summary>
        /// Pack = 1 with a 128-element ByValArray makes the native layout exactly 128 bytes with no
        /// padding.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        internal struct InternalSensorUserData
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = DoPE.SenUsrDataLen, ArraySubType = UnmanagedType.U1)]
            internal byte[] Data;
            /// <summary>
            /// The parameter value is unused. This constructor allocates Data, whereas
            /// default(InternalSensorUserData) leaves Data null.
            /// </summary>
            public InternalSensorUserData(int i)
            {
                this.Data= new byte[DoPE.SenUsrDataLen];
            }
        }


        /// <summary>
        /// ExactSpelling binds only to the export name as written, with no A/W suffix probing.
        /// </summary>
        [DllImport("DoPE.dll", EntryPoint = "DoPERdSensorUserData", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention=CallingConvention.StdCall)]
        internal static extern int InternalRdSensorUserData(IntPtr DoPEHdl, short Connector, ref DoPEsensor.InternalSensorUserData senUsrData, int Length);

        [DllImport("DoPE.dll", EntryPoint = "DoPEWrSensorUserData", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        internal static extern int InternalWrSensorUserData(IntPtr DoPEHdl, short Connector, ref DoPEsensor.InternalSensorUserData senUsrData, int Length);

        [DllImport("DoPE.dll", EntryPoint = "DoPERdSenUserData", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        internal static extern int InternalRdSenUserData(IntPtr DoPEHdl, short SensorNo, ref DoPEsensor.InternalSensorUserData senUsrData, int Length);

        [DllImport("DoPE.dll", EntryPoint = "DoPEWrSenUserDataSync", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        internal static extern int InternalWrSenUserDataSync(IntPtr DoPEHdl, short SensorNo, ref DoPEsensor.InternalSensorUserData senUsrData, int Length);
    }
}
