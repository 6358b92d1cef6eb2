using System;

namespace Alvotro.DoPE
{
    /// <summary>
    /// Die Objekte dieser Klasse haben nur von innerhalb der Bibliothek auf sie zugreifen.
    /// </summary>
    [CLSCompliant(true)]
    public class DoPEsersen
    {
        private Edc Edc;
        internal DoPEsersen(Edc myEdc)
        {
            this.Edc = myEdc;
        }
        /// <summary>
        /// Definiert eine Serielle Sensorschnittstelle
        /// </summary>
        /// <remarks>
        /// Diese Funktion kann nur im freien Dialog benutzt werden
        /// </remarks>
        /// <param name="SensorNo">Sensorschnittstelle</param>
        /// <param name="Timeout">Wartet auf Empfang (Zeitabstand zwischen zwei Byte im Sekundenbruchteilen)</param>
        /// <param name="MaxLength">Maximale Telegrammlänge</param>
        /// <param name="EndChar1">Anzahl EndCharacter1</param>
        /// <param name="EndChar2">Anzahl EndCharacter2</param>
        /// <param name="EndCharMode">EndCharacter1</param>
        public DoPE.ERR SerialSensorDef(DoPE.SENSOR SensorNo, double Timeout, short MaxLength, byte EndChar1, byte EndChar2, DoPE.SERSEN_ENDCHAR EndCharMode)
        {
            try
            {
                // Sensor and EndCharMode are narrowed to short. The end characters go over as raw
                // byte values.
                return (DoPE.ERR)DoPE.InternalSerialSensorDef(Edc.DoPEHdl, (short)SensorNo, Timeout, MaxLength, EndChar1, EndChar2, (short)EndCharMode);
            }
            catch (Exception)
            {
                return DoPE.ERR.INTERNAL;
            }
        }
        /// <summary>
        /// Setzt die die werte einer Seriellen Sensorschnittstelle
        /// </summary>
        /// <remarks>
        /// Diese Funktion kann nur im freien Dialog benutzt werden
        /// </remarks>
        /// <param name="SensorNo">Sensorschnittstelle</param>
        /// <param name="Mode">Modus der Kommunikation</param>
        /// <param name="Value">Wert</param>
        /// <param name="Speed">Baudrate im Mode RS232 1200-38400</param>
        public DoPE.ERR SetSerialSensor(DoPE.SENSOR SensorNo, DoPE.SERSEN_SET_VALUE Mode, double Value, double Speed)
        {
            try
            {
                // Value and Speed are passed unchecked. The 1200 to 38400 baud range in the docs
                // is not enforced here.
                return (DoPE.ERR)DoPE.InternalSetSerialSensor(Edc.DoPEHdl, (short)SensorNo, (short)Mode, Value, Speed);
            }
            catch (Exception)
            {
                return DoPE.ERR.INTERNAL;
            }
        }
        /// <summary>
        /// Schaltet den Serieller/Transparent-Sensormode um
        /// </summary>
        /// <remarks>
        /// Diese Funktion kann nur im freien Dialog benutzt werden,für den ersten Sensorslot.    
        /// </remarks>
        public DoPE.ERR SetSerialSensorTransparent(DoPE.SENSOR SensorNo, DoPE.SERSEN_SET_PROTOCOL Mode)
        {
            try
            {
                // Only the sensor number and mode are passed, both narrowed to short.
                return (DoPE.ERR)DoPE.InternalSetSerialSensorTransparent(Edc.DoPEHdl, (short)SensorNo, (short)Mode);
            }
            catch (Exception)
            {
                return DoPE.ERR.INTERNAL;
            }
        }

        /// <summary>
        /// Sendet eine Stringbotschaft zu dem Seriellen-Sensor
        /// </summary>
        /// <remarks>
        /// Diese Funktion kann nur im freien Dialog benutzt werden.
        /// SensorNo besitzt die folgende gültigen Bitwerte im Freedialogmode
        /// 128...32768 - Wert identisch zu RMC-Bezeichnung Sensor1....Sensor5
        /// 144...256   - Wert identisch zu freier Slot 16...4 in dieser Firmware-Serie
        /// </remarks>
        /// <param name="SensorNo">Sensor und Schnittstelle</param>
        /// <param name="Buffer">String mit zu sendender Botschaft</param>
        public DoPE.ERR WrSensorMsg(DoPE.SENSOR SensorNo, string Buffer)
        {
            try
            {
                // The length is the string's char count, so "ABC" gives 3. A null Buffer throws
                // before the driver is called and returns ERR.INTERNAL.
                return (DoPE.ERR)DoPE.InternalWrSensorMsg(Edc.DoPEHdl, (short)SensorNo, Buffer, Buffer.Length);
            }
            catch (Exception)
            {
                return DoPE.ERR.INTERNAL;
            }
        }
    }
}
