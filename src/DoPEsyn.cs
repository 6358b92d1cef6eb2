using System;

namespace Alvotro.DoPE
{
    /// <summary>
    /// Die Objekte dieser Klasse haben nur von innerhalb der Bibliothek auf sie zugreifen.
    /// </summary>
    [CLSCompliant(true)]
    public class DoPEsyn
    {
        private Edc Edc;
        public DoPEsyn(Edc myEdc)
        {
            this.Edc = myEdc;
        }
        /// <summary>
        /// Diese Funktion stellt einen Trigger bereit, um die Systemmode auszuwählen und zu starten.
        /// </summary>
        /// <remarks>Lies DDN340-18 bevor das Benutzung</remarks>
        /// <param name="Mode">0 ... Stoppt die System Mode gleichzeitig
        /// 1 ... Standard-Synchronization  
        /// 2 ... Autozero-Synchronization  
        /// 3 ... LVDT-Synchronization 
        /// </param>       
        /// <param name="Time">0..9.999...Sekundenbruchteile, Pausendauer vor dem Start der Systemmode </param>
        public DoPE.ERR SynchronizeSystemMode(DoPE.SSM Mode, double Time)
        {
            try
            {
                // Time is passed unchecked. The documented range is 0 to 9.999 seconds.
                return (DoPE.ERR)DoPE.InternalSynchronizeSystemMode(Edc.DoPEHdl,(short)Mode,Time);
            }
            catch (Exception)
            {
                return DoPE.ERR.INTERNAL;
            }
        }

        /// <summary>
        /// Diese Funktion stoppt alle Modules zur gleichen Zeit mit der gewählten Mode.
        /// </summary>
        /// <remarks>Lies DDN343-01 bevor das Benutzung. Als ein Ergebnis der Installation sendet die Funktion eine zweite 
        /// logische Masternummer zu allen Modulen.Eine logische Masternummer (das erste 
        /// Modul, das diese Funktion aufruft) kontrolliert die Sendung einer zweiten logischen Masternummer.
        /// </remarks>
        public DoPE.ERR SynchronizeSystemStart()
        {
            try
            {
                // Only the handle is passed. According to the remarks, the first module to call
                // this becomes the controlling master.
                return (DoPE.ERR) DoPE.InternalSynchronizeSystemStart(Edc.DoPEHdl);
            }
            catch (Exception)
            {
                return DoPE.ERR.INTERNAL;
            }
        }
    }
}
