/*
 * Sets and clears checks and check limits through the shared Edc handle, forwarding each argument
 * to a matching DoPE.Internal call. Every method returns that call's result as DoPE.ERR and maps
 * any thrown exception to DoPE.ERR.INTERNAL, so callers test return codes instead of catching
 * exceptions.
 */
using System;

namespace Alvotro.DoPE
{
	[CLSCompliant(true)]
	public class DoPEcheck
	{
		private Edc Edc;
		internal DoPEcheck(Edc myEdc)
		{
			Edc = myEdc;
		}
		/// <summary>
		/// Enum arguments are narrowed to Int16 before the call. Tan is passed by reference, so a
		/// value the call writes to it reaches the caller.
		/// </summary>
		public DoPE.ERR SetCheck(DoPE.CHK_ID CheckId, DoPE.SENSOR SensorNo, Double Limit, DoPE.CHK_MODE Mode, DoPE.ACTION Action, DoPE.CTRL Ctrl, Double Acc, Double Speed, Double Dec, Double Destination, ref Int16 Tan)
		{
			try {
				return (DoPE.ERR)DoPE.InternalSetCheck(Edc.DoPEHdl, (Int16)CheckId, (Int16)SensorNo, Limit, (Int16)Mode, (Int16)Action, (Int16)Ctrl, Acc, Speed, Dec, Destination, ref Tan) ;
			}
			catch (Exception E) {
				return DoPE.ERR.INTERNAL;
			}
		}
		public DoPE.ERR ClrCheck(DoPE.CHK_ID CheckId)
		{
			try {
				return (DoPE.ERR)DoPE.InternalClrCheck(Edc.DoPEHdl, (Int16)CheckId) ;
			}
			catch (Exception E) {
				return DoPE.ERR.INTERNAL;
			}
		}
		public DoPE.ERR SetCheckLimit(DoPE.SENSOR SensorNo, Double UprLimitSet, Double UprLimitReset, Double LwrLimitReset, Double LwrLimitSet)
		{
			try {
				return (DoPE.ERR)DoPE.InternalSetCheckLimit(Edc.DoPEHdl, (Int16)SensorNo, UprLimitSet, UprLimitReset, LwrLimitReset, LwrLimitSet) ;
			}
			catch (Exception E) {
				return DoPE.ERR.INTERNAL;
			}
		}
		public DoPE.ERR ClrCheckLimit()
		{
			try {
				return (DoPE.ERR)DoPE.InternalClrCheckLimit(Edc.DoPEHdl) ;
			}
			catch (Exception E) {
				return DoPE.ERR.INTERNAL;
			}
		}
		public DoPE.ERR SetCheckLimitIO(Boolean Set)
		{
			try {
				// The flag is sent as Int16 1 or 0 rather than as a Boolean.
				return (DoPE.ERR)DoPE.InternalSetCheckLimitIO(Edc.DoPEHdl, (Int16)(Set ? 1 : 0)) ;
			}
			catch (Exception E) {
				return DoPE.ERR.INTERNAL;
			}
		}
	}
}
