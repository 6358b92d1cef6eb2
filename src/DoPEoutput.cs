using System;
using System.Runtime.InteropServices;

namespace Alvotro.DoPE
{
    /// <summary>
    /// Der Objekte dieser Klasse haben nur von innerhalb der Bibliothek auf sie zugreifen.
    /// </summary>
    [CLSCompliant(true)]
    public class DoPEoutput
    {
        private Edc Edc;
        /// <summary>
        /// Every wrapper keeps the Edc it was built for and reads its DoPEHdl on each call, not
        /// once at construction.
        /// </summary>
        internal DoPEoutput(Edc myEdc)
        {
            this.Edc = myEdc;
        }

        ///<summary>
        ///Stellt den Aktuatorausgang ein
        /// </summary> 
        /// <remarks>
        /// Stellt im Prozessdatenmode den Ausgangssollwert der Aktuatorik ein. 
        /// Der Ausgangssollwert muss durch den Einsatz von logarithmische und linearen Skalentabellen mit dem Sensorsignal im Zusammenhang gebracht werden. 
        /// Der Ausgangssollwert muss mit den Sensorgrößen (mit Skalentabelle) im direkten Zusammenhang stehen. 
        /// Somit ergibt sich z.B ein positiver Ausgangssollwert bei einem Ventil in positiver Richtung, wenn der Sensor in positiver Richtung regelt.
        /// </remarks>
        public DoPE.ERR SetOutput(DoPE.OUT Output, double Value)
        {
            // Every method in this class follows one pattern. The driver's int result is cast to
            // DoPE.ERR, and any managed exception, such as DllNotFoundException or a marshaling
            // error, becomes ERR.INTERNAL instead of propagating.
            try
            {
                // The channel enum is narrowed to short for the 16-bit native parameter.
                return (DoPE.ERR)DoPE.InternalSetOutput(Edc.DoPEHdl, (short)Output, Value);
            }
            catch (Exception)
            {
                return DoPE.ERR.INTERNAL;
            }
        }
        ///<summary> 
        ///Setzt die Nulllage des Aktuatorausgangs
        ///</summary>
        ///<remarks>
        ///Diese Funktion ändert den statischen Offset im Aktuatorausgang, der z.B mit der Funktion SetOutput eingestellt wurde. 
        ///Nicht verwechseln mit Schieberdeckung.
        /// </remarks> 
        public DoPE.ERR SetOutChannelOffset(DoPE.OUT Output, double Offset)
        {
            try
            {
                return (DoPE.ERR)DoPE.InternalSetOutChannelOffset(Edc.DoPEHdl, (short)Output, Offset);
            }
            catch (Exception)
            {
                return DoPE.ERR.INTERNAL;
            }
        }

        ///<summary>
        ///Schaltet einen maschinenabhängigen Ausgang. 
        ///</summary>
        /// <remarks>
        /// Die Funktion wirkt sich nur in Abhängigkeit von einigen DoPE - ModuleTypen, kann aber universell für die verschiedenen Maschinen eingesetzt werden. 
        /// Beim DoPE- Modul 350.105.000 z.B. handelt es sich um einen potentialfreien Reedrelaiskontakt für die Steuerung verschiedener Funktionen. 
        /// Auf den Aktuator I/O1 bis I/O6 liegt dasselbe Relaiskontakt in Form eines induktiven Proportionalausgang. Dieser kann z.B zur Ansteuerung einer Druckwaage verwendet werden.
        /// </remarks>
        /// <param name="Output">Aktor</param>
        /// <param name="Mode">Mode:0 - Ausgang sperren, 1 - Ausgang freigeben</param>
        /// <param name="Value">Signalpegel des Binärausgangs</param>
        public DoPE.ERR OfflineActionOutput(DoPE.OUT Output, DoPE.OFFLINE_ACTION Mode, double Value)
        {
            try
            {
                // Both Output and Mode go to the driver as 16-bit values.
                return(DoPE.ERR)DoPE.InternalOfflineActionOutput(Edc.DoPEHdl, (short)Output, (short)Mode, Value);
            }
            catch (Exception)
            {
                return DoPE.ERR.INTERNAL;
            }
        }

        /// <summary> 
        /// Setzt den Sollwert der Open - Loop Bypass - Funktion
        /// </summary>
        /// <remarks>
        /// Im 3 - Steckermodus wird der Ausgangskanal des Aktuatoranschlusses 3 mit diesem Sollwert beaufschlagt.  
        /// Soll die Funktion im DoPE wirken, muss der Sollwerteingang im DoPE auf Or_Servo gesetzt sein
        /// </remarks>
        public DoPE.ERR SetOpenLoopCommand(double Command)
        {
            try
            {
                return (DoPE.ERR)DoPE.InternalSetOpenLoopCommand(Edc.DoPEHdl, Command);
            }
            catch (Exception)
            {
                return DoPE.ERR.INTERNAL;
            }
        }
        /// <summary>
        /// Diese Funktion sendet  ein  Mengensollwert  im  Sinnbildschaltkreis die Druckregler 1, 2 oder 3 
        /// </summary>
        /// <param name="Mode">Aktiviert/Deaktiviert Funktion</param>
        /// <param name="SensorNo">Soll/Istwerte</param>
        /// <param name="Output">Ausgangkanal 1..3 (1,2 und/oder 3)(dann +2 bzw 3)</param>
        /// <param name="SensorPoint">Aktuelle Druckregler-SensorPositionen</param>
        /// <param name="OutputPoint">Aktuelle Druckregler-OutputPositionen</param>
        public DoPE.ERR Mc2Output(DoPE.MC2OUT_MODE  Mode, DoPE.SENSOR SensorNo, DoPE.OUT Output,double[] SensorPoint,double[] OutputPoint)
        {
            IntPtr pSensorPointList = IntPtr.Zero;
            IntPtr pOutputPointList = IntPtr.Zero;
            try
            {
    
                    // Both native buffers are sized from SensorPoint, at 8 bytes per double, so 4
                    // points take 32 bytes. OutputPoint must hold at least SensorPoint.Length
                    // values. A shorter OutputPoint, an empty SensorPoint or a null array throws
                    // here and the method returns ERR.INTERNAL.
                    int SizeofPointList = Marshal.SizeOf(SensorPoint[0])*SensorPoint.Length;
                    pSensorPointList = Marshal.AllocHGlobal(SizeofPointList);
                    Marshal.Copy(SensorPoint, 0, pSensorPointList, SensorPoint.Length);

                    pOutputPointList = Marshal.AllocHGlobal(SizeofPointList);
                    Marshal.Copy(OutputPoint, 0, pOutputPointList, SensorPoint.Length);

                    return (DoPE.ERR) DoPE.InternalMc2Output(Edc.DoPEHdl, (short)Mode, (short)SensorNo, (short)Output, pSensorPointList, pOutputPointList);
            }
            catch (Exception)
            {
                return DoPE.ERR.INTERNAL;
            }
            finally
            {
                // Both buffers are released after the call, or after a throw; FreeHGlobal skips a
                // buffer that was never taken (zero).
                Marshal.FreeHGlobal(pSensorPointList);
                Marshal.FreeHGlobal(pOutputPointList);
            }
        }

        /// <summary>
        /// Setzt die PID-Parameter des internen Stromreglers.
        /// </summary>
        /// <param name="Output">Ausgangskanal 1..6</param>
        /// <param name="P">proportionaler Reglerverstärkung</param>
        /// <param name="I">Integrator</param>
        /// <param name="D">differenzierter Regleranteil</param>
        /// <remarks>Alle Einstellungen sind nur unter bestimmten Voraussetzungen möglich, und zwar nur im EEPROM-Mode und
        /// wenn der interne Stromregler eingeschaltet ist.</remarks>
        public DoPE.ERR CurrentPID(DoPE.OUT Output, int P, short I, short D)
        {
            try
            {
                return (DoPE.ERR)DoPE.InternalCurrentPID(Edc.DoPEHdl,(short)Output,P,I,D);
            }
            catch (Exception)
            {
                return DoPE.ERR.INTERNAL;
            }
        }
    }
}
