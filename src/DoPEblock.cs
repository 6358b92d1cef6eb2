/*
 * Wraps block-command calls on the Edc handle: Header passes a cycle count and mode flags, and
 * Execute passes an operation plus a Tan by reference. Both turn any exception into
 * DoPE.ERR.INTERNAL.
 */
using System;

namespace Alvotro.DoPE
{
	[CLSCompliant(true)]
	public class DoPEblock
	{
		private Edc Edc;
		internal DoPEblock(Edc myEdc)
		{
			Edc = myEdc;
		}
		public DoPE.ERR Header(Int32 Cycles, DoPE.CMD_MODE ModeFlags)
		{
			try {
				return (DoPE.ERR)DoPE.InternalHeader(Edc.DoPEHdl, Cycles, (Int16)ModeFlags) ;
			}
			catch (Exception E) {
				return DoPE.ERR.INTERNAL;
			}
		}
		public DoPE.ERR Execute(DoPE.CMD_OPERATION Operation, ref Int16 Tan)
		{
			try {
				return (DoPE.ERR)DoPE.InternalExecute(Edc.DoPEHdl, (Int16)Operation, ref Tan) ;
			}
			catch (Exception E) {
				return DoPE.ERR.INTERNAL;
			}
		}
	}
}
