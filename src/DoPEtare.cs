/*
 * Forwards the basic and regular tare calls and the reference-signal settings for one Edc to the
 * native DoPE functions. Each method passes the Edc's current handle, narrows the SENSOR enum to
 * short and returns the native result as ERR. Any exception is turned into ERR.INTERNAL instead of
 * escaping, so callers only see error codes.
 */
using System;
using static Alvotro.DoPE.DoPE;


namespace Alvotro.DoPE
{
    [CLSCompliant(true)]
    public class DoPEtare
    {
        /// <summary>
        /// The handle is read from this Edc on every call rather than being stored, so once the Edc
        /// has closed its link the calls receive IntPtr.Zero from Edc.DoPEHdl.
        /// </summary>
        private Edc Edc;

        internal DoPEtare(Edc myEdc)
        {
            Edc = myEdc;
        }


        public ERR BasicTare(SENSOR SensorNo, bool Enable)
        {
            try
            {
                // The native side takes the flag as an integer, so true becomes 1 and false
                // becomes 0.
                return (ERR)InternalBasicTare(Edc.DoPEHdl, (short)SensorNo, (Enable ? 1 : 0));
            }
            catch (Exception)
            {
                // A null Edc or an exception thrown by the native call ends up here, so the caller
                // gets ERR.INTERNAL rather than an exception.
                return ERR.INTERNAL;
            }
        }


        public ERR BasicTareSetValue(SENSOR SensorNo, double Value)
        {
            try
            {
                return (ERR)InternalBasicTareSetValue(Edc.DoPEHdl, (short)SensorNo, Value);
            }
            catch (Exception)
            {
                return ERR.INTERNAL;
            }
        }


        public ERR BasicTareSetDisplay(SENSOR SensorNo, double Value)
        {
            try
            {
                return (ERR)InternalBasicTareSetDisplay(Edc.DoPEHdl, (short)SensorNo, Value);
            }
            catch (Exception)
            {
                return ERR.INTERNAL;
            }
        }


        public ERR BasicTareGetValue(SENSOR SensorNo, ref double Value)
        {
            try
            {
                // Value is passed by reference so the native function can write the sensor's tare
                // value into the caller's variable.
                return (ERR)InternalBasicTareGetValue(Edc.DoPEHdl, (short)SensorNo, ref Value);
            }
            catch (Exception)
            {
                return ERR.INTERNAL;
            }
        }

        public ERR Tare(SENSOR SensorNo, bool Enable)
        {
            try
            {
                return (ERR)InternalTare(Edc.DoPEHdl, (short)SensorNo, (Enable ? 1 : 0));
            }
            catch (Exception)
            {
                return ERR.INTERNAL;
            }
        }


        public ERR TareSetValue(SENSOR SensorNo, double Value)
        {
            try
            {
                return (ERR)InternalTareSetValue(Edc.DoPEHdl, (short)SensorNo, Value);
            }
            catch (Exception)
            {
                return ERR.INTERNAL;
            }
        }


        public ERR TareSetDisplay(SENSOR SensorNo, double Value)
        {
            try
            {
                return (ERR)InternalTareSetDisplay(Edc.DoPEHdl, (short)SensorNo, Value);
            }
            catch (Exception)
            {
                return ERR.INTERNAL;
            }
        }


        public ERR TareGetValue(SENSOR SensorNo, ref double Value)
        {
            try
            {
                return (ERR)InternalTareGetValue(Edc.DoPEHdl, (short)SensorNo, ref Value);
            }
            catch (Exception)
            {
                return ERR.INTERNAL;
            }
        }


        public ERR SetRefSignalMode(SENSOR SensorNo, REFSIG_MODE Mode, ref Int16 Tan)
        {
            try
            {
                // Mode is narrowed to short like the sensor number, and Tan is passed by reference
                // so the native call can write back into it.
                return (ERR)InternalSetRefSignalMode(Edc.DoPEHdl, (short)SensorNo, (short)Mode, ref Tan);
            }
            catch (Exception)
            {
                return ERR.INTERNAL;
            }
        }


        public ERR SetRefSignalTare(SENSOR SensorNo, REFSIG_TARE Mode, double Value, ref Int16 Tan)
        {
            try
            {
                return (ERR)InternalSetRefSignalTare(Edc.DoPEHdl, (short)SensorNo, (short)Mode, Value, ref Tan);
            }
            catch (Exception)
            {
                return ERR.INTERNAL;
            }
        }
    }
}
