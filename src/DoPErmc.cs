using System;

namespace Alvotro.DoPE
{
    /// <summary>
    /// Die Objekte dieser Klasse haben nur von innerhalb der Bibliothek auf sie zugreifen.
    /// </summary>
    [CLSCompliant(true)]
    public class DoPErmc
    {
        private Edc Edc;
        internal DoPErmc(Edc myEdc)
        {
            this.Edc = myEdc;
        }
        /// <summary>
        /// Stellt den gewünschte Status in den Bits für die Tasten und die Leds bereit. 
        /// </summary>
        /// <remarks>
        /// DoPE- Module arbeiten im Hardwaremode 3 und arbeiteten mit einer aktuellen OEM-Firmware. 
        /// Erst mit dieser Version wurde der Rmc freigegeben.
        /// </remarks>
        /// <param name="EnableKeys">Tasten freigeben</param>
        /// <param name="EnableLeds">Leds freigeben</param>
        public DoPE.ERR Enable(long EnableKeys, long EnableLeds)
        {
            try
            {
                // Keys and LEDs are bit masks held in 64-bit longs and passed unchanged.
                return (DoPE.ERR)DoPE.InternalRmcEnable(Edc.DoPEHdl, EnableKeys, EnableLeds);
            }
            catch (Exception)
            {
                return DoPE.ERR.INTERNAL;
            }
        }
        /// <summary>
        /// Setzt und löscht einzelne Bits (OnRmcKey) in denen der
        /// aktuelle Tastenstatus vermerkt wird.
        /// </summary>
        /// <remarks>
        /// Der Aufruf dieser Funktion darf nur mit eindeutigen, ausgewählten Parameterwerten erfolgen. 
        /// Die Verwendung eines ungültigen Wertes kann zu unerwünschten Funktionsabläufen führen.
        /// </remarks>
        /// <param name="SetKeys">Bits setzen (neuer Status wird sofort aktiv)</param>
        /// <param name="ResKeys">Bits löschen (neuer Status wird sofort aktiv)</param>
        /// <param name="ToggleKeys">Bits wechseln, PC-Taste in den aktuellen Status wechseln (neuer Status wird sofort aktiv)</param>
        public DoPE.ERR Keys(long SetKeys, long ResKeys, long ToggleKeys)
        {
            try
            {
                // The three masks are sent together, unchecked. A bit that appears in more than
                // one mask is resolved by the driver.
                return (DoPE.ERR)DoPE.InternalRmcKeys(Edc.DoPEHdl, SetKeys, ResKeys, ToggleKeys);
            }
            catch (Exception)
            {
                return DoPE.ERR.INTERNAL;
            }
        }
        /// <summary>
        /// Gibt Informationen zum <a>RMC</a>-Keyboard-Event wieder, welcher die Funktion aufruft 
        /// </summary>
        ///<remarks>DoPE- Module arbeiten im Hardwaremode 3 und arbeiteten mit einer aktuellen OEM-Firmware. 
        /// Erst mit dieser Version wurde der RMC freigegeben. 
        /// Innerhalb der Laufzeit der Funktionen sind Folgeaufrufe nicht zulässig!
        /// </remarks>
        public DoPE.ERR State(ref DoPE.OnRmcEvent RmcEvent)
        {
            try
            {
                // RmcEvent is passed by ref. Its current contents go to the driver, and whatever
                // the driver writes comes back to the caller.
                return (DoPE.ERR)DoPE.InternalRmcState(Edc.DoPEHdl, ref RmcEvent);
            }
            catch (Exception)
            {
                return DoPE.ERR.INTERNAL;
            }
        }
    }
}
