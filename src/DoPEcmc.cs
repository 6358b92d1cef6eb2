/*
 * Configures peak-value capture for one sensor by passing the sensor, data address and mode as
 * Int16 codes; any exception becomes DoPE.ERR.INTERNAL.
 */
using System;

namespace Alvotro.DoPE
{
	[CLSCompliant(true)]
	public class DoPEcmc
	{
		private Edc Edc;
		internal DoPEcmc(Edc myEdc)
		{
			Edc = myEdc;
		}
		public DoPE.ERR ConfPeakValue(DoPE.SENSOR SensorNo, DoPE.SENSOR DataAddress, DoPE.PEAK_VALUE Mode)
		{
			try {
				return (DoPE.ERR)DoPE.InternalConfPeakValue(Edc.DoPEHdl, (Int16)SensorNo, (Int16)DataAddress, (Int16)Mode) ;
			}
			catch (Exception E) {
				return DoPE.ERR.INTERNAL;
			}
		}
	}
}
