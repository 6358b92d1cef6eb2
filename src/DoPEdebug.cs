/*
 * Sends a text debug command and switches debug messages on or off; any exception is returned as
 * DoPE.ERR.INTERNAL.
 */
using System;

namespace Alvotro.DoPE
{
	[CLSCompliant(true)]
	public class DoPEdebug
	{
		private Edc Edc;
		internal DoPEdebug(Edc myEdc)
		{
			Edc = myEdc;
		}
		public DoPE.ERR SendDebugCommand(string Text)
		{
			try {
				return (DoPE.ERR)DoPE.InternalSendDebugCommand(Edc.DoPEHdl, Text);
			}
			catch (Exception E) {
				return DoPE.ERR.INTERNAL;
			}
		}
		public DoPE.ERR DebugMsgEnable(Boolean Enable)
		{
			try {
				// Unlike TransmitData, this flag is passed as UInt32 1 or 0.
				return (DoPE.ERR)DoPE.InternalDebugMsgEnable(Edc.DoPEHdl, (UInt32)(Enable ? 1 : 0)) ;
			}
			catch (Exception E) {
				return DoPE.ERR.INTERNAL;
			}
		}
	}
}
