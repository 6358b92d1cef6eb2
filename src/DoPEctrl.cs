/*
 * Reads and writes controller settings for a chosen control channel: position and speed PID gains,
 * feed forward, window, Sft, deviation, dither, deadband, and nominal acceleration and speed, plus
 * a feed-forward optimization run and a speed time base. Each method narrows enum arguments to
 * Int16, reads Edc.DoPEHdl at call time, and casts the returned code to DoPE.ERR, so values
 * outside the named members pass through unchanged. Any exception becomes DoPE.ERR.INTERNAL
 * instead of reaching the caller. The Rd and Wr methods add a HighPressure flag, sent as UInt32 1
 * or 0.
 */
using System;

namespace Alvotro.DoPE
{
	[CLSCompliant(true)]
	public class DoPEctrl
	{
		private Edc Edc;
		internal DoPEctrl(Edc myEdc)
		{
			Edc = myEdc;
		}
		/// <summary>
		/// Writes gains without a HighPressure flag; WrPosPID is the variant that passes one.
		/// </summary>
		public DoPE.ERR PosPID(DoPE.CTRL MoveCtrl, Double PosP, Double PosI, Double PosD)
		{
			try {
				return (DoPE.ERR)DoPE.InternalPosPID(Edc.DoPEHdl, (Int16)MoveCtrl, PosP, PosI, PosD) ;
			}
			catch (Exception E) {
				return DoPE.ERR.INTERNAL;
			}
		}
		/// <summary>
		/// The three gains come back through ref parameters. Test the result first, because after
		/// INTERNAL the call threw and they may not have been written.
		/// </summary>
		public DoPE.ERR RdPosPID(DoPE.CTRL MoveCtrl, Boolean HighPressure, ref Double PosP, ref Double PosI, ref Double PosD)
		{
			try {
				// HighPressure is sent as UInt32, with true as 1 and false as 0.
				return (DoPE.ERR)DoPE.InternalRdPosPID(Edc.DoPEHdl, (Int16)MoveCtrl, (UInt32)(HighPressure ? 1 : 0), ref PosP, ref PosI, ref PosD) ;
			}
			catch (Exception E) {
				return DoPE.ERR.INTERNAL;
			}
		}
		/// <summary>
		/// Uses the same argument order as PosPID, with HighPressure inserted after MoveCtrl.
		/// </summary>
		public DoPE.ERR WrPosPID(DoPE.CTRL MoveCtrl, Boolean HighPressure, Double PosP, Double PosI, Double PosD)
		{
			try {
				return (DoPE.ERR)DoPE.InternalWrPosPID(Edc.DoPEHdl, (Int16)MoveCtrl, (UInt32)(HighPressure ? 1 : 0), PosP, PosI, PosD) ;
			}
			catch (Exception E) {
				return DoPE.ERR.INTERNAL;
			}
		}
		public DoPE.ERR SpeedPID(DoPE.CTRL MoveCtrl, Double SpeedP, Double SpeedI, Double SpeedD)
		{
			try {
				return (DoPE.ERR)DoPE.InternalSpeedPID(Edc.DoPEHdl, (Int16)MoveCtrl, SpeedP, SpeedI, SpeedD) ;
			}
			catch (Exception E) {
				return DoPE.ERR.INTERNAL;
			}
		}
		/// <summary>
		/// Reads speed gains the same way RdPosPID reads position gains, with the results in the
		/// ref parameters.
		/// </summary>
		public DoPE.ERR RdSpeedPID(DoPE.CTRL MoveCtrl, Boolean HighPressure, ref Double SpeedP, ref Double SpeedI, ref Double SpeedD)
		{
			try {
				return (DoPE.ERR)DoPE.InternalRdSpeedPID(Edc.DoPEHdl, (Int16)MoveCtrl, (UInt32)(HighPressure ? 1 : 0), ref SpeedP, ref SpeedI, ref SpeedD) ;
			}
			catch (Exception E) {
				return DoPE.ERR.INTERNAL;
			}
		}
		public DoPE.ERR WrSpeedPID(DoPE.CTRL MoveCtrl, Boolean HighPressure, Double SpeedP, Double SpeedI, Double SpeedD)
		{
			try {
				return (DoPE.ERR)DoPE.InternalWrSpeedPID(Edc.DoPEHdl, (Int16)MoveCtrl, (UInt32)(HighPressure ? 1 : 0), SpeedP, SpeedI, SpeedD) ;
			}
			catch (Exception E) {
				return DoPE.ERR.INTERNAL;
			}
		}
		public DoPE.ERR FeedForward(DoPE.CTRL MoveCtrl, Double SpeedFFP, Double PosDelay)
		{
			try {
				return (DoPE.ERR)DoPE.InternalFeedForward(Edc.DoPEHdl, (Int16)MoveCtrl, SpeedFFP, PosDelay) ;
			}
			catch (Exception E) {
				return DoPE.ERR.INTERNAL;
			}
		}
		/// <summary>
		/// SpeedFFP and PosDelay come back through ref parameters; check the result before using
		/// them.
		/// </summary>
		public DoPE.ERR RdFeedForward(DoPE.CTRL MoveCtrl, Boolean HighPressure, ref Double SpeedFFP, ref Double PosDelay)
		{
			try {
				return (DoPE.ERR)DoPE.InternalRdFeedForward(Edc.DoPEHdl, (Int16)MoveCtrl, (UInt32)(HighPressure ? 1 : 0), ref SpeedFFP, ref PosDelay) ;
			}
			catch (Exception E) {
				return DoPE.ERR.INTERNAL;
			}
		}
		public DoPE.ERR WrFeedForward(DoPE.CTRL MoveCtrl, Boolean HighPressure, Double SpeedFFP, Double PosDelay)
		{
			try {
				return (DoPE.ERR)DoPE.InternalWrFeedForward(Edc.DoPEHdl, (Int16)MoveCtrl, (UInt32)(HighPressure ? 1 : 0), SpeedFFP, PosDelay) ;
			}
			catch (Exception E) {
				return DoPE.ERR.INTERNAL;
			}
		}
		/// <summary>
		/// The whole CtrlParameter struct is passed by reference for the call to fill, and the
		/// caller keeps ownership of it.
		/// </summary>
		public DoPE.ERR RdCtrlParameter(DoPE.CTRL MoveCtrl, ref DoPE.CtrlParameter CtrlParameter)
		{
			try {
				return (DoPE.ERR)DoPE.InternalRdCtrlParameter(Edc.DoPEHdl, (Int16)MoveCtrl, ref CtrlParameter) ;
			}
			catch (Exception E) {
				return DoPE.ERR.INTERNAL;
			}
		}
		/// <summary>
		/// Mode is narrowed to Int16 like MoveCtrl. Tan is passed by reference, so a value the call
		/// writes reaches the caller.
		/// </summary>
		public DoPE.ERR OptimizeFeedForward(DoPE.CTRL MoveCtrl, DoPE.OPTIMIZE Mode, Double Offset, Double Amplitude, Double Frequency, ref Int16 Tan)
		{
			try {
				return (DoPE.ERR)DoPE.InternalOptimizeFeedForward(Edc.DoPEHdl, (Int16)MoveCtrl, (Int16)Mode, Offset, Amplitude, Frequency, ref Tan) ;
			}
			catch (Exception E) {
				return DoPE.ERR.INTERNAL;
			}
		}
		public DoPE.ERR DestWnd(DoPE.CTRL MoveCtrl, Double WndSize, Double WndTime)
		{
			try {
				return (DoPE.ERR)DoPE.InternalDestWnd(Edc.DoPEHdl, (Int16)MoveCtrl, WndSize, WndTime) ;
			}
			catch (Exception E) {
				return DoPE.ERR.INTERNAL;
			}
		}
		/// <summary>
		/// UpperSft comes before LowerSft in the call, and Reaction is narrowed to Int16.
		/// </summary>
		public DoPE.ERR Sft(DoPE.CTRL MoveCtrl, Double UpperSft, Double LowerSft, DoPE.REACT Reaction)
		{
			try {
				return (DoPE.ERR)DoPE.InternalSft(Edc.DoPEHdl, (Int16)MoveCtrl, UpperSft, LowerSft, (Int16)Reaction) ;
			}
			catch (Exception E) {
				return DoPE.ERR.INTERNAL;
			}
		}
		public DoPE.ERR Deviation(DoPE.CTRL MoveCtrl, Double Deviation, DoPE.REACT Reaction)
		{
			try {
				return (DoPE.ERR)DoPE.InternalDeviation(Edc.DoPEHdl, (Int16)MoveCtrl, Deviation, (Int16)Reaction) ;
			}
			catch (Exception E) {
				return DoPE.ERR.INTERNAL;
			}
		}
		/// <summary>
		/// No control channel is passed here, only the handle and the time value.
		/// </summary>
		public DoPE.ERR CtrlSpeedTimeBase(Double Time)
		{
			try {
				return (DoPE.ERR)DoPE.InternalCtrlSpeedTimeBase(Edc.DoPEHdl, Time) ;
			}
			catch (Exception E) {
				return DoPE.ERR.INTERNAL;
			}
		}
		public DoPE.ERR SetDither(DoPE.CTRL MoveCtrl, Double Frequency, Double Amplitude)
		{
			try {
				return (DoPE.ERR)DoPE.InternalSetDither(Edc.DoPEHdl, (Int16)MoveCtrl, Frequency, Amplitude) ;
			}
			catch (Exception E) {
				return DoPE.ERR.INTERNAL;
			}
		}
		/// <summary>
		/// PercentP is already Int16 and passes through unchanged; only MoveCtrl is narrowed.
		/// </summary>
		public DoPE.ERR DeadbandCtrl(DoPE.CTRL MoveCtrl, Double Deadband, Int16 PercentP)
		{
			try {
				return (DoPE.ERR)DoPE.InternalDeadbandCtrl(Edc.DoPEHdl, (Int16)MoveCtrl, Deadband, PercentP) ;
			}
			catch (Exception E) {
				return DoPE.ERR.INTERNAL;
			}
		}
		public DoPE.ERR SetNominalAccSpeed(DoPE.CTRL MoveCtrl, Double Acc, Double Speed)
		{
			try {
				return (DoPE.ERR)DoPE.InternalSetNominalAccSpeed(Edc.DoPEHdl, (Int16)MoveCtrl, Acc, Speed) ;
			}
			catch (Exception E) {
				return DoPE.ERR.INTERNAL;
			}
		}
	}
}
