/*
 * Controls sensor filter time, the data transmission rate and its on/off switch, and the time
 * setting, and reads the current sample. Each call goes through the shared Edc handle, with
 * exceptions mapped to DoPE.ERR.INTERNAL.
 */
using System;

namespace Alvotro.DoPE
{
	[CLSCompliant(true)]
	public class DoPEdata
	{
		private Edc Edc;
		internal DoPEdata(Edc myEdc)
		{
			Edc = myEdc;
		}
		public DoPE.ERR FilterTime(DoPE.SENSOR SensorNo, Double Time)
		{
			try {
				return (DoPE.ERR)DoPE.InternalFilterTime(Edc.DoPEHdl, (Int16)SensorNo, Time) ;
			}
			catch (Exception E) {
				return DoPE.ERR.INTERNAL;
			}
		}
		public DoPE.ERR SetDataTransmissionRate(Double Refresh)
		{
			try {
				return (DoPE.ERR)DoPE.InternalSetDataTransmissionRate(Edc.DoPEHdl, Refresh) ;
			}
			catch (Exception E) {
				return DoPE.ERR.INTERNAL;
			}
		}
		public DoPE.ERR TransmitData(Boolean Enable)
		{
			try {
				// Enable is sent as Int16, with true as 1 and false as 0.
				return (DoPE.ERR)DoPE.InternalTransmitData(Edc.DoPEHdl, (Int16)(Enable ? 1 : 0)) ;
			}
			catch (Exception E) {
				return DoPE.ERR.INTERNAL;
			}
		}
		public DoPE.ERR SetTime(DoPE.SETTIME_MODE Mode, Double Time)
		{
			try {
				return (DoPE.ERR)DoPE.InternalSetTime(Edc.DoPEHdl, (Int16)Mode, Time) ;
			}
			catch (Exception E) {
				return DoPE.ERR.INTERNAL;
			}
		}
		/// <summary>
		/// Sample is a caller-owned struct filled by reference. Check the result before reading it,
		/// since an INTERNAL result means the call threw and the sample may not have been written.
		/// </summary>
		public DoPE.ERR CurrentData(ref DoPE.Data Sample)
		{
			try {
				return (DoPE.ERR)DoPE.InternalCurrentData(Edc.DoPEHdl, ref Sample) ;
			}
			catch (Exception E) {
				return DoPE.ERR.INTERNAL;
			}
		}
	}
}
