/*
 * Drives the device display: clearing it and writing a headline, a function-key line, and two
 * values with their dimension strings. The strings are handed to the call as given, and any
 * exception becomes DoPE.ERR.INTERNAL.
 */
using System;

namespace Alvotro.DoPE
{
	[CLSCompliant(true)]
	public class DoPEdisplay
	{
		private Edc Edc;
		internal DoPEdisplay(Edc myEdc)
		{
			Edc = myEdc;
		}
		public DoPE.ERR Clear()
		{
			try {
				return (DoPE.ERR)DoPE.InternalDspClear(Edc.DoPEHdl) ;
			}
			catch (Exception E) {
				return DoPE.ERR.INTERNAL;
			}
		}
		public DoPE.ERR HeadLine(string HeadLine)
		{
			try {
				return (DoPE.ERR)DoPE.InternalDspHeadLine(Edc.DoPEHdl, HeadLine);
			}
			catch (Exception E) {
				return DoPE.ERR.INTERNAL;
			}
		}
		public DoPE.ERR FKeys(string FKeys)
		{
			try {
				return (DoPE.ERR)DoPE.InternalDspFKeys(Edc.DoPEHdl, FKeys);
			}
			catch (Exception E) {
				return DoPE.ERR.INTERNAL;
			}
		}
		public DoPE.ERR MValue(string Value1, string Value2, string Dim1, string Dim2)
		{
			try {
				// The four strings are passed in the same order they are received.
				return (DoPE.ERR)DoPE.InternalDspMValue(Edc.DoPEHdl, Value1, Value2, Dim1, Dim2);
			}
			catch (Exception E) {
				return DoPE.ERR.INTERNAL;
			}
		}
	}
}
