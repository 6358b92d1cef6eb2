/*
 * Loads sensor and stiffness correction tables through the shared Edc handle and returns the
 * call's result as DoPE.ERR, turning any exception into DoPE.ERR.INTERNAL.
 */
using System;

namespace Alvotro.DoPE
{
	[CLSCompliant(true)]
	public class DoPEcorr
	{
		private Edc Edc;
		internal DoPEcorr(Edc myEdc)
		{
			Edc = myEdc;
		}
		/// <summary>
		/// The table is passed by reference, so any changes the call makes to it are visible to the
		/// caller.
		/// </summary>
		public DoPE.ERR SetSensorCorrection(DoPE.SENSOR CalculatedSensor, ref DoPE.SensorCorrectionTable SensorCorrectionTable)
		{
			try {
				return (DoPE.ERR)DoPE.InternalSetSensorCorrection(Edc.DoPEHdl, (Int16)CalculatedSensor, ref SensorCorrectionTable) ;
			}
			catch (Exception E) {
				return DoPE.ERR.INTERNAL;
			}
		}
		public DoPE.ERR SetStiffnessCorrection(ref DoPE.StiffnessCorrectionTable StiffnessCorrectionTable)
		{
			try {
				return (DoPE.ERR)DoPE.InternalSetStiffnessCorrection(Edc.DoPEHdl, ref StiffnessCorrectionTable) ;
			}
			catch (Exception E) {
				return DoPE.ERR.INTERNAL;
			}
		}
	}
}
