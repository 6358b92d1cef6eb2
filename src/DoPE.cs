/*
 * Binds managed code to the native DoPE.dll through Platform Invoke and declares, as nested
 * constants, enums and marshaled structs, the values those calls exchange. A static lock gates
 * use: the public CheckApi compares the caller's expected version with this assembly's Major.Minor
 * version and with the file version of DoPE.dll beside the process executable. Only a three-way
 * match clears _ApiLocked, on which the internal CheckApi throws. Internal* externs return raw int
 * codes; wrappers such as RdPortInfo cast them to ERR and map managed exceptions to ERR.INTERNAL.
 * XmlMachineFiler stores the Machine setup struct as XML.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;
using System.Runtime.CompilerServices;


namespace Alvotro.DoPE
{
    /// <summary>
    /// Serves as a container: every native declaration, constant and data type is a nested member,
    /// so callers write DoPE.ERR, DoPE.Machine and so on. CLSCompliant(true) makes the compiler
    /// check only publicly visible members, so the uint parameters of the internal externs do not
    /// count against it.
    /// </summary>
    [CLSCompliant(true)]
    public class DoPE
    {
        #region internals

        /// <summary>
        /// Bare file name, so the runtime finds the DLL through the normal DLL search when the
        /// first extern is called. GetDoPEFileVersion, by contrast, reads the file version only
        /// from the directory of the process executable. The DLL must therefore sit there for the
        /// version check and the loaded library to refer to the same file.
        /// </summary>
        internal const string DllPath = "DoPE.dll";
        /// <summary>
        /// Buffer counts whose names match the RcvBuffers, XmitBuffers and DataBuffers parameters
        /// of InternalOpenDeviceID, InternalOpenFunctionID and InternalOpenAll. Being internal
        /// constants, they are fixed at compile time and hidden from callers outside this assembly.
        /// </summary>
        internal const int RcvBuffers = 100;
        internal const int XmitBuffers = 100;
        internal const int DataBuffers = 10000;
        /// <summary>
        /// Starts true, so the internal CheckApi throws until the public CheckApi finds matching
        /// versions. Only the three-argument CheckApi writes this flag, and it only ever writes
        /// false. Being static, one flag covers the whole AppDomain, and a later mismatched check
        /// does not set it back to true.
        /// </summary>
        private static bool _ApiLocked = true;

        /// <summary>
        /// Public sizes for the fixed-length arrays and strings of the marshaled structs below.
        /// They have to stay const because MarshalAs SizeConst and VBFixedString accept only
        /// compile-time constants. Each must equal the length the native library uses for the same
        /// field, since the marshaler copies exactly that many elements or characters.
        /// </summary>
        public const int MAX_CALCULATED_CHANNELS = 4;
        /// <summary>
        /// Length of both arrays in SensorCorrectionTable; at 8 bytes per double, each array takes
        /// 32 × 8 = 256 bytes of the native struct.
        /// </summary>
        public const int SENSOR_CORR_MAX = 32;
        /// <summary>
        /// Same role for the Load and Deformation arrays of StiffnessCorrectionTable, which is laid
        /// out like SensorCorrectionTable.
        /// </summary>
        public const int STIFF_CORR_MAX = 32;
        public const int HEADLINELEN = 22;
        public const int FKEYSLINELEN = 22;
        public const int VALUELEN = 10;
        public const int DIMLEN = 7;
        /// <summary>
        /// OnSensorMsg reserves SENSOR_MSG_LEN + 1 = 81 bytes for its Data array.
        /// </summary>
        public const int SENSOR_MSG_LEN = 80;
        /// <summary>
        /// Character count of OnSystemMsg.Text. That struct is Unicode, so the field takes 440 × 2
        /// = 880 bytes, and ByValTStr keeps the last slot for the terminating null, leaving at most
        /// 439 characters of text.
        /// </summary>
        public const int SYSTEM_MSG_TEXT_LEN = 440;
        /// <summary>
        /// Character count of OnDebugMsg.Text. That struct declares no CharSet, so the default ANSI
        /// applies and the field takes 221 bytes.
        /// </summary>
        public const int DEBUG_MSG_TEXT_LEN = 221;
        /// <summary>
        /// Length of PortInfo.Name; PortInfo is Unicode, so the name occupies 160 bytes between Ix
        /// and PortType.
        /// </summary>
        public const int PORTNAMELEN = 80;
        /// <summary>
        /// Character counts of the VersionInfo strings. That struct is Unicode and ByValTStr keeps
        /// the last slot for the terminating null, so PeInterface, for example, holds at most 5
        /// characters in 12 bytes.
        /// </summary>
        public const int PEINTERFACE_LEN = 6;
        public const int APPLICATION_LEN = 13;
        public const int SUBSY_LEN = 6;
        public const int BIOS_LEN = 6;
        public const int HWCTRL_LEN = 7;
        public const int PEINTERFACEPC_LEN = 6;
        public const int DPXVER_LEN = 6;
        public const int SERIALNUMBER_LEN = 17;
        /// <summary>
        /// Internal lengths for the Name fields of ModuleInfo, DriveInfo, LanguageInfo and
        /// KeyboardInfo. Those structs are Unicode, so an 80-character ModuleInfo.Name, for
        /// example, takes 160 bytes.
        /// </summary>
        internal const int MODINFO_NAME_LEN = 80;
        /// <summary>
        /// Element count of DriveInfo.NominalVoltage: 4 doubles, 32 bytes inline in the struct.
        /// </summary>
        internal const int MAX_NOMV = 4;
        internal const int DRIVEINFO_NAME_LEN = 80;
        internal const int LANGINFO_NAME_LEN = 30;
        internal const int KEYBOARDINFO_NAME_LEN = 15;
        /// <summary>
        /// Point count of Mc2OutputDef.SensorPoint and OutputPoint. The Machine constructor
        /// allocates both arrays at this length for each of the MAX.OC output channels, because
        /// array fields of a default OutChaDef are null.
        /// </summary>
        public const int MC2OUT_MAX = 3;
        /// <summary>
        /// Public int value 128, separate from SensorAbsData.SSI_GENERIC, a short with only bit 15
        /// set. Inside SensorAbsData the nested constant hides this one, because C# name lookup
        /// finds the innermost declaration first.
        /// </summary>
        public const int SSI_GENERIC = 128;
        /// <summary>
        /// Number of LinVal pairs in SensorAnalogueData.LinV. Each pair is two doubles, so the
        /// array takes 12 × 16 = 192 bytes.
        /// </summary>
        public const int SEN_LIN_DATA_MAX = 12;
        /// <summary>
        /// Byte length of InternalSensorUserData.Data.
        /// </summary>
        public const int SenUsrDataLen = 128;
        public const int SERSEN_TRANSFER = 80;
        /// <summary>
        /// Masks for the IO signal words. For the EXT, FIXED_XHEAD, HIGH_PRESSURE, MISC and SHALT
        /// groups, each mask equals the OR of every flag in the matching IO_SIGNAL_* enum. For
        /// example, IO_SIGNAL_OUT_FIXED_XHEAD_MASK 7 = UNLOCK 1 | XHEAD_UP 2 | DOWN 4, so ANDing a
        /// raw word with the mask drops bits that enum does not name.
        /// </summary>
        public const short IO_SIGNAL_IN_MACHINE_MASK = 255;
        public const int LIN_DATA_MAX = 10;
        public const int INFO_TEXT_LEN = 41;
        public const short IO_SIGNAL_IN_GRIP_MASK = 63;
        public const short IO_SIGNAL_OUT_GRIP_MASK = 255;
        public const short IO_SIGNAL_IN_EXT_MASK = 15;
        public const short IO_SIGNAL_OUT_EXT_MASK = 15;
        public const short IO_SIGNAL_IN_FIXED_XHEAD_MASK = 1;
        public const short IO_SIGNAL_OUT_FIXED_XHEAD_MASK = 7;
        public const short IO_SIGNAL_IN_HIGH_PRESSURE_MASK = 7;
        public const short IO_SIGNAL_OUT_HIGH_PRESSURE_MASK = 15;
        public const short IO_SIGNAL_IN_MISC_MASK = 31;
        public const short IO_SIGNAL_OUT_MISC_MASK = 3;
        public const short IO_SIGNAL_IN_SHALT_MASK = 3;
        /// <summary>
        /// Length of IOSignals.Key; the IOSignals(short) constructor fills all 16 entries with
        /// KEY.NONE.
        /// </summary>
        public const int IO_KEY_MAX = 16;
        /// <summary>
        /// Length of Machine.MainMenu; the Machine constructor marks only entry 0 as visible.
        /// </summary>
        public const int MAX_MAIN_MENU = 40;
        public const int SysUsrDataLen = 10;
        public const int ReInitializeDataLen = 32768;
        internal const int SYNCHRONIZE_MAX = 32;

        /// <summary>
        /// Each Internal* extern binds the one native entry point named in EntryPoint and returns
        /// the native int status unchanged; callers cast it to ERR. ExactSpelling stops the runtime
        /// from also trying A- or W-suffixed names. SetLastError keeps the thread's Win32 error for
        /// Marshal.GetLastWin32Error. The runtime does not verify these prototypes against the DLL,
        /// so parameter order, count and sizes must match the native function exactly.
        /// </summary>
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPEBlockHeader")]
        internal static extern int InternalHeader(IntPtr DoPEHdl, int Cycles, short ModeFlags);
        /// <summary>
        /// Tan is passed by reference, so the native call writes a short back into the caller's
        /// variable. The message structs below carry a short field named usTAN, and the same ref
        /// Tan parameter recurs on the motion, halt, check and reference-signal commands.
        /// </summary>
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPEBlockExecute")]
        internal static extern int InternalExecute(IntPtr DoPEHdl, short Operation, ref short Tan);
        /// <summary>
        /// Arguments are positional: ten values follow the handle, with the doubles Acc, Speed, Dec
        /// and Destination after the shorts Action and Ctrl. Swapping two doubles still compiles
        /// but sends the values to the wrong native parameters.
        /// </summary>
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPESetCheck")]
        internal static extern int InternalSetCheck(IntPtr DoPEHdl, short CheckId, short SensorNo, double Limit, short Mode, short Action, short Ctrl, double Acc, double Speed, double Dec, double Destination, ref short Tan);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPEClrCheck")]
        internal static extern int InternalClrCheck(IntPtr DoPEHdl, short CheckId);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPESetCheckLimit")]
        internal static extern int InternalSetCheckLimit(IntPtr DoPEHdl, short SensorNo, double UprLimitSet, double UprLimitReset, double LwrLimitReset, double LwrLimitSet);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPEClrCheckLimit")]
        internal static extern int InternalClrCheckLimit(IntPtr DoPEHdl);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPESetCheckLimitIO")]
        internal static extern int InternalSetCheckLimitIO(IntPtr DoPEHdl, short Value);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPEConfPeakValue")]
        internal static extern int InternalConfPeakValue(IntPtr DoPEHdl, short SensorNo, short DataAddress, short Mode);
        /// <summary>
        /// SensorCorrectionTable is marshaled by value into native memory. Both arrays must
        /// therefore be allocated at SENSOR_CORR_MAX entries before the call, as the
        /// SensorCorrectionTable(short) constructor does.
        /// </summary>
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPESetSensorCorrection")]
        internal static extern int InternalSetSensorCorrection(IntPtr DoPEHdl, short CalculatedSensor, ref SensorCorrectionTable SensorCorrectionTable);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPESetStiffnessCorrection")]
        internal static extern int InternalSetStiffnessCorrection(IntPtr DoPEHdl, ref StiffnessCorrectionTable StiffnessCorrectionTable);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPEPosPID")]
        internal static extern int InternalPosPID(IntPtr DoPEHdl, short MoveCtrl, double PosP, double PosI, double PosD);
        /// <summary>
        /// The Rd and Wr forms take the same MoveCtrl and HighPressure selectors; Rd returns the
        /// three gains through the ref doubles, and Wr passes them by value. The uint parameter
        /// passes the CLS check only because these members are internal.
        /// </summary>
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPERdPosPID")]
        internal static extern int InternalRdPosPID(IntPtr DoPEHdl, short MoveCtrl, uint HighPressure, ref double PosP, ref double PosI, ref double PosD);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPEWrPosPID")]
        internal static extern int InternalWrPosPID(IntPtr DoPEHdl, short MoveCtrl, uint HighPressure, double PosP, double PosI, double PosD);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPESpeedPID")]
        internal static extern int InternalSpeedPID(IntPtr DoPEHdl, short MoveCtrl, double SpeedP, double SpeedI, double SpeedD);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPERdSpeedPID")]
        internal static extern int InternalRdSpeedPID(IntPtr DoPEHdl, short MoveCtrl, uint HighPressure, ref double SpeedP, ref double SpeedI, ref double SpeedD);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPEWrSpeedPID")]
        internal static extern int InternalWrSpeedPID(IntPtr DoPEHdl, short MoveCtrl, uint HighPressure, double SpeedP, double SpeedI, double SpeedD);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPEFeedForward")]
        internal static extern int InternalFeedForward(IntPtr DoPEHdl, short MoveCtrl, double SpeedFFP, double PosDelay);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPERdFeedForward")]
        internal static extern int InternalRdFeedForward(IntPtr DoPEHdl, short MoveCtrl, uint HighPressure, ref double SpeedFFP, ref double PosDelay);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPEWrFeedForward")]
        internal static extern int InternalWrFeedForward(IntPtr DoPEHdl, short MoveCtrl, uint HighPressure, double SpeedFFP, double PosDelay);
        /// <summary>
        /// Fills every field of CtrlParameter in one call; see CtrlParameter for how its short
        /// fields are padded.
        /// </summary>
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPERdCtrlParameter")]
        internal static extern int InternalRdCtrlParameter(IntPtr DoPEHdl, short MoveCtrl, ref CtrlParameter CtrlParameter);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPEOptimizeFeedForward")]
        internal static extern int InternalOptimizeFeedForward(IntPtr DoPEHdl, short MoveCtrl, short Mode, double Offset, double Amplitude, double Frequency, ref short Tan);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPEDestWnd")]
        internal static extern int InternalDestWnd(IntPtr DoPEHdl, short MoveCtrl, double WndSize, double WndTime);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPESft")]
        internal static extern int InternalSft(IntPtr DoPEHdl, short MoveCtrl, double UpperSft, double LowerSft, short Reaction);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPECtrlDeviation")]
        internal static extern int InternalDeviation(IntPtr DoPEHdl, short MoveCtrl, double Deviation, short Reaction);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPECtrlSpeedTimeBase")]
        internal static extern int InternalCtrlSpeedTimeBase(IntPtr DoPEHdl, double Time);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPESetDither")]
        internal static extern int InternalSetDither(IntPtr DoPEHdl, short MoveCtrl, double Frequency, double Amplitude);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPEDeadbandCtrl")]
        internal static extern int InternalDeadbandCtrl(IntPtr DoPEHdl, short MoveCtrl, double Deadband, short PercentP);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPESetNominalAccSpeed")]
        internal static extern int InternalSetNominalAccSpeed(IntPtr DoPEHdl, short MoveCtrl, double Acc, double Speed);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPEFilterTime")]
        internal static extern int InternalFilterTime(IntPtr DoPEHdl, short SensorNo, double FilterTime);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPESetDataTransmissionRate")]
        internal static extern int InternalSetDataTransmissionRate(IntPtr DoPEHdl, double Refresh);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPETransmitData")]
        internal static extern int InternalTransmitData(IntPtr DoPEHdl, short Enable);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPESetTime")]
        internal static extern int InternalSetTime(IntPtr DoPEHdl, short Mode, double Time);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPECurrentData")]
        internal static extern int InternalCurrentData(IntPtr DoPEHdl, ref Data Sample);
        /// <summary>
        /// LPStr makes the marshaler pass a null-terminated ANSI copy of Text; characters that the
        /// current ANSI code page cannot represent are not passed through unchanged.
        /// </summary>
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPESendDebugCommand")]
        internal static extern int InternalSendDebugCommand(IntPtr DoPEHdl, [MarshalAs(UnmanagedType.LPStr)] string Text);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPEDebugMsgEnable")]
        internal static extern int InternalDebugMsgEnable(IntPtr DoPEHdl, uint Enable);

        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPEDspClear")]
        internal static extern int InternalDspClear(IntPtr DoPEHdl);
        /// <summary>
        /// These w entry points take UTF-16 strings: the explicit MarshalAs(LPWStr) on each string
        /// parameter overrides the Ansi CharSet of the attribute.
        /// </summary>
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPEwDspHeadLine")]
        internal static extern int InternalDspHeadLine(IntPtr DoPEHdl, [MarshalAs(UnmanagedType.LPWStr)] string HeadLine);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPEwDspFKeys")]
        internal static extern int InternalDspFKeys(IntPtr DoPEHdl, [MarshalAs(UnmanagedType.LPWStr)] string FKeys);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPEwDspMValue")]
        internal static extern int InternalDspMValue(IntPtr DoPEHdl, [MarshalAs(UnmanagedType.LPWStr)] string Value1, [MarshalAs(UnmanagedType.LPWStr)] string Value2, [MarshalAs(UnmanagedType.LPWStr)] string Dim1, [MarshalAs(UnmanagedType.LPWStr)] string Dim2);

        /// <summary>
        /// Handler registration takes an Internal* delegate, which the marshaler turns into a
        /// native function pointer. That pointer does not keep the delegate alive. The caller must
        /// hold a managed reference to the delegate for as long as the native library may call it,
        /// otherwise the garbage collector can reclaim it under a later callback. Parameter is an
        /// opaque IntPtr, and each Internal* handler delegate also receives an IntPtr Parameter.
        /// </summary>
        [DllImport(DllPath, CharSet = CharSet.Ansi, SetLastError = true, EntryPoint = "DoPESetOnLineHdlr")]
        internal static extern int InternalSetOnLineHdlr(IntPtr DoPEHdl, InternalOnLineHdlr Hdlr, IntPtr Parameter);
        /// <summary>
        /// The block handler receives InternalOnDataBlock, whose Data member is a raw pointer
        /// rather than an array. The handler must read the nData OnData records from that address
        /// itself, since no managed array is marshaled for it.
        /// </summary>
        [DllImport(DllPath, CharSet = CharSet.Ansi, SetLastError = true, EntryPoint = "DoPESetOnDataBlockHdlr")]
        internal static extern int InternalSetOnDataBlockHdlr(IntPtr DoPEHdl, InternalOnDataBlockHdlr Hdlr, IntPtr Parameter);

        [DllImport(DllPath, CharSet = CharSet.Ansi, SetLastError = true, EntryPoint = "DoPESetOnCommandErrorHdlr")]
        internal static extern int InternalSetOnCommandErrorHdlr(IntPtr DoPEHdl, InternalOnCommandErrorHdlr Hdlr, IntPtr Parameter);
        [DllImport(DllPath, CharSet = CharSet.Ansi, SetLastError = true, EntryPoint = "DoPESetOnPosMsgHdlr")]
        internal static extern int InternalSetOnPosMsgHdlr(IntPtr DoPEHdl, InternalOnPosMsgHdlr Hdlr, IntPtr Parameter);
        [DllImport(DllPath, CharSet = CharSet.Ansi, SetLastError = true, EntryPoint = "DoPESetOnTPosMsgHdlr")]
        internal static extern int InternalSetOnTPosMsgHdlr(IntPtr DoPEHdl, InternalOnTPosMsgHdlr Hdlr, IntPtr Parameter);
        [DllImport(DllPath, CharSet = CharSet.Ansi, SetLastError = true, EntryPoint = "DoPESetOnLPosMsgHdlr")]
        internal static extern int InternalSetOnLPosMsgHdlr(IntPtr DoPEHdl, InternalOnLPosMsgHdlr Hdlr, IntPtr Parameter);
        [DllImport(DllPath, CharSet = CharSet.Ansi, SetLastError = true, EntryPoint = "DoPESetOnSftMsgHdlr")]
        internal static extern int InternalSetOnSftMsgHdlr(IntPtr DoPEHdl, InternalOnSftMsgHdlr Hdlr, IntPtr Parameter);
        [DllImport(DllPath, CharSet = CharSet.Ansi, SetLastError = true, EntryPoint = "DoPESetOnOffsCMsgHdlr")]
        internal static extern int InternalSetOnOffsCMsgHdlr(IntPtr DoPEHdl, InternalOnOffsCMsgHdlr Hdlr, IntPtr Parameter);
        [DllImport(DllPath, CharSet = CharSet.Ansi, SetLastError = true, EntryPoint = "DoPESetOnCheckMsgHdlr")]
        internal static extern int InternalSetOnCheckMsgHdlr(IntPtr DoPEHdl, InternalOnCheckMsgHdlr Hdlr, IntPtr Parameter);
        [DllImport(DllPath, CharSet = CharSet.Ansi, SetLastError = true, EntryPoint = "DoPESetOnRefSignalMsgHdlr")]
        internal static extern int InternalSetOnRefSignalMsgHdlr(IntPtr DoPEHdl, InternalOnRefSignalMsgHdlr Hdlr, IntPtr Parameter);
        [DllImport(DllPath, CharSet = CharSet.Ansi, SetLastError = true, EntryPoint = "DoPESetOnSensorMsgHdlr")]
        internal static extern int InternalSetOnSensorMsgHdlr(IntPtr DoPEHdl, InternalOnSensorMsgHdlr Hdlr, IntPtr Parameter);
        [DllImport(DllPath, CharSet = CharSet.Ansi, SetLastError = true, EntryPoint = "DoPESetOnIoSHaltMsgHdlr")]
        internal static extern int InternalSetOnIoSHaltMsgHdlr(IntPtr DoPEHdl, InternalOnIoSHaltMsgHdlr Hdlr, IntPtr Parameter);
        [DllImport(DllPath, CharSet = CharSet.Ansi, SetLastError = true, EntryPoint = "DoPESetOnKeyMsgHdlr")]
        internal static extern int InternalSetOnKeyMsgHdlr(IntPtr DoPEHdl, InternalOnKeyMsgHdlr Hdlr, IntPtr Parameter);
        [DllImport(DllPath, CharSet = CharSet.Ansi, SetLastError = true, EntryPoint = "DoPESetOnRuntimeErrorHdlr")]
        internal static extern int InternalSetOnRuntimeErrorHdlr(IntPtr DoPEHdl, InternalOnRuntimeErrorHdlr Hdlr, IntPtr Parameter);
        [DllImport(DllPath, CharSet = CharSet.Ansi, SetLastError = true, EntryPoint = "DoPESetOnOverflowHdlr")]
        internal static extern int InternalSetOnOverflowHdlr(IntPtr DoPEHdl, InternalOnOverflowHdlr Hdlr, IntPtr Parameter);
        [DllImport(DllPath, CharSet = CharSet.Ansi, SetLastError = true, EntryPoint = "DoPESetOnSystemMsgHdlr")]
        internal static extern int InternalSetOnSystemMsgHdlr(IntPtr DoPEHdl, InternalOnSystemMsgHdlr Hdlr, IntPtr Parameter);
        [DllImport(DllPath, CharSet = CharSet.Ansi, SetLastError = true, EntryPoint = "DoPESetOnDebugMsgHdlr")]
        internal static extern int InternalSetOnDebugMsgHdlr(IntPtr DoPEHdl, InternalOnDebugMsgHdlr Hdlr, IntPtr Parameter);
        [DllImport(DllPath, CharSet = CharSet.Ansi, SetLastError = true, EntryPoint = "DoPESetOnRmcEventHdlr")]
        internal static extern int InternalSetOnRmcEventHdlr(IntPtr DoPEHdl, InternalOnRmcEventHdlr Hdlr, IntPtr Parameter);
        [DllImport(DllPath, CharSet = CharSet.Ansi, SetLastError = true, EntryPoint = "DoPEThreadPollHdlr")]
        internal static extern int InternalThreadPollHdlr(IntPtr DoPEHdl);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPESetOnDataBlockSize")]
        internal static extern int InternalSetOnDataBlockSize(IntPtr DoPEHdl, int Refresh);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPEGetOnDataBlockSize")]
        internal static extern int InternalGetOnDataBlockSize(IntPtr DoPEHdl, ref int Refresh);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPERdPcCmdInfo")]
        internal static extern int InternalRdPcCmdInfo(IntPtr DoPEHdl, ref PcCmdInfo Info);
        /// <summary>
        /// Enum parameters are passed as their underlying types: PC_CMD_EXECUTE and PC_CMD_MODE as
        /// int, CTRL as short. Data is marshaled as a pointer to its first element. PcCmdData holds
        /// only two doubles, so the array is blittable and is pinned for the call rather than
        /// copied. The array length itself is not passed, so Count is the only size the native side
        /// sees and must not exceed Data.Length.
        /// </summary>
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPEPcCmd")]
        internal static extern int InternalPcCmd(IntPtr DoPEHdl, PC_CMD_EXECUTE ExecutionMode, CTRL MoveCtrl, PC_CMD_MODE CmdMode, double SpeedToStart, double Offset, double Scale, double OffsetCtrl, double FadeInTime, double FadeOutTime, int Cycles, int Count, [MarshalAs(UnmanagedType.LPArray)] PcCmdData[] Data, ref short Tan);
        /// <summary>
        /// Counterpart of InternalPcCmd that names a file instead: FileName goes out as a
        /// null-terminated ANSI string, Column takes the place of the Count and Data arguments, and
        /// no ExecutionMode is passed.
        /// </summary>
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPEPcCmdFromFile")]
        internal static extern int InternalPcCmdFromFile(IntPtr DoPEHdl, CTRL MoveCtrl, PC_CMD_MODE CmdMode, double SpeedToStart, double OffsetFile, double Scale, double OffsetCtrl, double FadeInTime, double FadeOutTime, int Cycles, int Column, [MarshalAs(UnmanagedType.LPStr)] string FileName, ref short Tan);
        /// <summary>
        /// InData is passed like the Data array of InternalPcCmd, with InCount as its only length.
        /// OutData is a raw pointer, so the caller must allocate memory for it, pass OutCountMax as
        /// its capacity and free it afterwards; OutCount is written back by reference.
        /// </summary>
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPECalculatePcCmd")]
        internal static extern int InternalCalculatePcCmd(IntPtr DoPEHdl, PC_CMD_EXECUTE ExecutionMode, PC_CMD_MODE CmdMode, double Offset, double Scale, double OffsetCtrl, double FadeInTime, double FadeOutTime, int Cycles, int InCount, [MarshalAs(UnmanagedType.LPArray)] PcCmdData[] InData, double SystemTime, int OutCountMax, ref int OutCount, IntPtr OutData);
        /// <summary>
        /// File-to-file form: both file names go out as null-terminated ANSI strings, and nothing
        /// but the int status comes back.
        /// </summary>
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPECalculatePcCmdFromFile")]
        internal static extern int InternalCalculatePcCmdFromFile(IntPtr DoPEHdl, PC_CMD_MODE CmdMode, double OffsetFile, double Scale, double OffsetCtrl, double FadeInTime, double FadeOutTime, int Cycles, int Column, [MarshalAs(UnmanagedType.LPStr)] string InFileName, double SystemTime, [MarshalAs(UnmanagedType.LPStr)] string OutFileName);

        /// <summary>
        /// The w entry points here use CharSet.Unicode, and the structs they fill are declared
        /// Unicode too, so ByValTStr names such as PortInfo.Name arrive as UTF-16. InternalPortInfo
        /// takes no link handle, so ports can be listed before any link is opened; RdPortInfo wraps
        /// it and passes First as 1 or 0.
        /// </summary>
        [DllImport(DllPath, CharSet = CharSet.Unicode, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPEwPortInfo")]
        internal static extern int InternalPortInfo(int Port, int First, ref PortInfo PortInfo);
        [DllImport(DllPath, CharSet = CharSet.Unicode, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPEwCurrentPortInfo")]
        internal static extern int InternalCurrentPortInfo(IntPtr DoPEHdl, ref PortInfo PortInfo);

        /// <summary>
        /// VersionInfo is filled through the reference; each of its strings comes back limited to
        /// its declared length minus the terminating null.
        /// </summary>
        [DllImport(DllPath, CharSet = CharSet.Unicode, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPEwRdVersion")]
        internal static extern int InternalRdVersion(IntPtr DoPEHdl, ref VersionInfo VersionInfo);
        /// <summary>
        /// ModulNo is an int, while most other selectors in this class are shorts; the module fills
        /// one ModuleInfo per call.
        /// </summary>
        [DllImport(DllPath, CharSet = CharSet.Unicode, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPEwRdModuleInfo")]
        internal static extern int InternalRdModuleInfo(IntPtr DoPEHdl, int ModulNo, ref ModuleInfo ModuleInfo);
        [DllImport(DllPath, CharSet = CharSet.Unicode, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPEwRdDriveInfo")]
        internal static extern int InternalRdDriveInfo(IntPtr DoPEHdl, short Connector, ref DriveInfo DriveInfo);
        [DllImport(DllPath, CharSet = CharSet.Unicode, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPEwRdLanguageInfo")]
        internal static extern int InternalRdLanguageInfo(IntPtr DoPEHdl, ref LanguageInfo LanguageInfo);
        /// <summary>
        /// Takes a raw pointer instead of ref KeyboardInfo. The caller therefore allocates the
        /// buffer, passes its address and reads the result itself, for example with
        /// Marshal.PtrToStructure.
        /// </summary>
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPERdKeyboardInfo")]
        internal static extern int InternalRdKeyboardInfo(IntPtr DoPEHdl, IntPtr Info);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPESetBit")]
        internal static extern int InternalSetBit(IntPtr DoPEHdl, short BitOutputNo, short SetB, short ResB, short FlashB);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPECalOut")]
        internal static extern int InternalCalOut(IntPtr DoPEHdl, short Cal);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPEBypass")]
        internal static extern int InternalBypass(IntPtr DoPEHdl, short Bypass);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPEBeep")]
        internal static extern int InternalBeep(IntPtr DoPEHdl, short Beep);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPERdBitInput")]
        internal static extern int InternalRdBitInput(IntPtr DoPEHdl, short Connector, ref short Value);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPEWrBitOutput")]
        internal static extern int InternalWrBitOutput(IntPtr DoPEHdl, short Connector, short Value);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPEOfflineActionBitOutput")]
        internal static extern int InternalOfflineActionBitOutput(IntPtr DoPEHdl, short BitOutputNo, short Mode, short Value);
        /// <summary>
        /// The Enable flags on these IO calls are ints, so callers pass 1 or 0, as RdPortInfo and
        /// IgnoreTcpIpNIC do for their bool arguments.
        /// </summary>
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPEIOGripEnable")]
        internal static extern int InternalIOGripEnable(IntPtr DoPEHdl, int Enable);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPEIOGripSet")]
        internal static extern int InternalIOGripSet(IntPtr DoPEHdl, int Grip, int Action);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPEIOExtEnable")]
        internal static extern int InternalIOExtEnable(IntPtr DoPEHdl, int Enable);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPEIOExtSet")]
        internal static extern int InternalIOExtSet(IntPtr DoPEHdl, int Ext, int Action);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPEIOFixedXHeadEnable")]
        internal static extern int InternalIOFixedXHeadEnable(IntPtr DoPEHdl, int Enable);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPEIOFixedXHeadSet")]
        internal static extern int InternalIOFixedXHeadSet(IntPtr DoPEHdl, int Direction);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPEIOHighPressureEnable")]
        internal static extern int InternalIOHighPressureEnable(IntPtr DoPEHdl, int Enable);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPEIOHighPressureSet")]
        internal static extern int InternalIOHighPressureSet(IntPtr DoPEHdl, int HighPressure);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPERdNumberOfKeyboards")]
        internal static extern int InternalRdNumberOfKeyboards(IntPtr DoPEHdl, ref int Number);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPESetKeyShiftState")]
        internal static extern int InternalSetKeyShiftState(IntPtr DoPEHdl, int Enable);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPERdKeyShiftState")]
        internal static extern int InternalRdKeyShiftState(IntPtr DoPEHdl, ref int Enabled);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPESetLed")]
        internal static extern int InternalSetLed(IntPtr DoPEHdl, long LedOn, long LedOff, long LedFlash, short OemLedOn, short OemLedOff, short OemLedFlash);


        /// <summary>
        /// LedMask and OemLedMask are written back through the references; the first is a long, the
        /// second a short, the same pairing as Keys and OemKeys.
        /// </summary>
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPELedMask")]
        internal static extern int InternalLedMask(IntPtr DoPEHdl, int LedCode, int State, ref long LedMask, ref short OemLedMask);

        /// <summary>
        /// Keys (long) and OemKeys (short) come back by reference. The 64 KEY codes 0 to 63 and the
        /// 16 KEY_OEM codes 64 to 79 match the bit widths of these two fields.
        /// </summary>
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPECurrentKeys")]
        internal static extern int InternalCurrentKeys(IntPtr DoPEHdl, ref long Keys, ref short OemKeys);
        /// <summary>
        /// Takes no link handle, only a key code and the two masks to test, such as those returned
        /// by InternalCurrentKeys.
        /// </summary>
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPEKeyPressed")]
        internal static extern int InternalKeyPressed(int KeyCode, long Keys, short OemKeys);
        /// <summary>
        /// Declared to return KEY directly, so the native int result is read as that enum without a
        /// cast. A value with no named member still arrives, because a C# enum can hold any value
        /// of its underlying type.
        /// </summary>
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPEKeyGet")]
        internal static extern KEY InternalKeyGet(ref long Keys, ref short OemKeys);
        /// <summary>
        /// Returns ERR directly instead of int, so callers need no cast here, unlike most externs
        /// above.
        /// </summary>
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPESetKeyboardLockState")]
        internal static extern ERR InternalSetKeyboardLockState(IntPtr DoPEHdl, int Enable);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPEGetKeyboardLockState")]
        internal static extern ERR InternalGetKeyboardLockState(IntPtr DoPEHdl, ref KEYBOARD_STATE State);

        [DllImport(DllPath, CharSet = CharSet.Ansi, SetLastError = true, EntryPoint = "DoPEOn")]
        internal static extern int InternalOn(IntPtr DoPEHdl);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPEOff")]
        internal static extern int InternalOff(IntPtr DoPEHdl);
        /// <summary>
        /// The halt family differs only in extra arguments, always placed before Tan: _A adds a
        /// deceleration Dec, W adds a Delay, and HaltW_A adds Dec then Delay. InternalSHalt takes
        /// no MoveCtrl.
        /// </summary>
        [DllImport(DllPath, CharSet = CharSet.Ansi, SetLastError = true, EntryPoint = "DoPEHalt")]
        internal static extern int InternalHalt(IntPtr DoPEHdl, short MoveCtrl, ref short Tan);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPESHalt")]
        internal static extern int InternalSHalt(IntPtr DoPEHdl, ref short Tan);
        [DllImport(DllPath, CharSet = CharSet.Ansi, SetLastError = true, EntryPoint = "DoPEHalt_A")]
        internal static extern int InternalHalt_A(IntPtr DoPEHdl, short MoveCtrl, double Dec, ref short Tan);
        [DllImport(DllPath, CharSet = CharSet.Ansi, SetLastError = true, EntryPoint = "DoPEHaltW")]
        internal static extern int InternalHaltW(IntPtr DoPEHdl, short MoveCtrl, double Delay, ref short Tan);
        [DllImport(DllPath, CharSet = CharSet.Ansi, SetLastError = true, EntryPoint = "DoPEHaltW_A")]
        internal static extern int InternalHaltW_A(IntPtr DoPEHdl, short MoveCtrl, double Dec, double Delay, ref short Tan);
        /// <summary>
        /// Enable is an int, so callers pass 1 or 0; Tan comes back as with the motion commands.
        /// </summary>
        [DllImport(DllPath, CharSet = CharSet.Ansi, SetLastError = true, EntryPoint = "DoPESetCtrl")]
        internal static extern int InternalSetCtrl(IntPtr DoPEHdl, int Enable, ref short Tan);
        /// <summary>
        /// Direction is a plain short; the _A form inserts Acc before Speed.
        /// </summary>
        [DllImport(DllPath, CharSet = CharSet.Ansi, SetLastError = true, EntryPoint = "DoPEFMove")]
        internal static extern int InternalFMove(IntPtr DoPEHdl, short Direction, short MoveCtrl, double Speed, ref short Tan);
        [DllImport(DllPath, CharSet = CharSet.Ansi, SetLastError = true, EntryPoint = "DoPEFMove_A")]
        internal static extern int InternalFMove_A(IntPtr DoPEHdl, short Direction, short MoveCtrl, double Acc, double Speed, ref short Tan);
        /// <summary>
        /// The _A form expects Acc, Speed, Dec, Destination in that order; all four are doubles, so
        /// a misordered call still compiles.
        /// </summary>
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPEPos")]
        internal static extern int InternalPos(IntPtr DoPEHdl, short MoveCtrl, double Speed, double Destination, ref short Tan);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPEPos_A")]
        internal static extern int InternalPos_A(IntPtr DoPEHdl, short MoveCtrl, double Acc, double Speed, double Dec, double Destination, ref short Tan);
        /// <summary>
        /// LimitMode and DestinationMode are shorts, while the LIMITMODE and DESTMODE enums are
        /// int-based, so callers cast, for example (short)LIMITMODE.RELATIVE.
        /// </summary>
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPEPosExt")]
        internal static extern int InternalPosExt(IntPtr DoPEHdl, short MoveCtrl, double Speed, short LimitMode, double Limit, short DestinationCtrl, double Destination, short DestinationMode, ref short Tan);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPEPosExt_A")]
        internal static extern int InternalPosExt_A(IntPtr DoPEHdl, short MoveCtrl, double Acc, double Speed, double DecLimit, short LimitMode, double Limit, short DestinationCtrl, double DecDestination, double Destination, short DestinationMode, ref short Tan);
        /// <summary>
        /// TriggerCtrl is a short channel number like MoveCtrl; the _A form adds Acc before Speed
        /// and Dec after it.
        /// </summary>
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPETrig")]
        internal static extern int InternalTrig(IntPtr DoPEHdl, short MoveCtrl, double Speed, double Limit, short TriggerCtrl, double Trigger, ref short Tan);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPETrig_A")]
        internal static extern int InternalTrig_A(IntPtr DoPEHdl, short MoveCtrl, double Acc, double Speed, double Dec, double Limit, short TriggerCtrl, double Trigger, ref short Tan);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPEXpCont")]
        internal static extern int InternalXpCont(IntPtr DoPEHdl, short MoveCtrl, double Limit, ref short Tan);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPEExt2Ctrl")]
        internal static extern int InternalExt2Ctrl(IntPtr DoPEHdl, short MoveCtrl, double OffsetCtrl, short SensorNo, double OffsetSensor, short Mode, double Scale, ref short Tan);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPEFDPoti")]
        internal static extern int InternalFDPoti(IntPtr DoPEHdl, short MoveCtrl, double MaxSpeed, short SensorNo, short DxTrigger, short Mode, double Scale, ref short Tan);
        /// <summary>
        /// Takes two halves of speed, destination and halt, then Cycles as int, then a final Speed
        /// and Destination pair; all other values are doubles.
        /// </summary>
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPECycle")]
        internal static extern int InternalCycle(IntPtr DoPEHdl, short MoveCtrl, double Speed1, double Dest1, double Halt1, double Speed2, double Dest2, double Halt2, int Cycles, double Speed, double Destination, ref short Tan);

        /// <summary>
        /// Thirty-four values precede Tan. The frequency, offset and amplitude sweeps share one
        /// shape (mode, end value, time, count), so a misordered block still compiles. The DYN_*
        /// enums are int-based while these mode parameters are shorts, so callers cast, for example
        /// (short)DYN_SWEEP.LINEAR.
        /// </summary>
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPEDynCycles")]
        internal static extern int InternalDynCycles(IntPtr DoPEHdl, short WaveForm, short Modify, short PeakCtrl, short MoveCtrl, short RelativeDestination, double SpeedToStart, double Offset, double Amplitude, double HaltAtPlusAmplitude, double HaltAtMinusAmplitude, double Frequency, int HalfCycles, double SpeedToDestination, double Destination, short SweepFrequencyMode, double SweepEndFrequency, double SweepFrequencyTime, int SweepFrequencyCount, short SweepOffsetMode, double SweepEndOffset, double SweepOffsetTime, int SweepOffsetCount, short SweepAmplitudeMode, double SweepEndAmplitude, double SweepAmplitudeTime, int SweepAmplitudeCount, short SuperpositionMode, double SuperpositionFrequency, double SuperpositionAmplitude, short BimodalCtrlMode, short BimodalCtrlSensor, double BimodalValue1, double BimodalValue2, double BimodalScale, ref short Tan);

        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPESetPeakCtrl")]
        internal static extern int InternalPeakCtrl(IntPtr DoPEHdl, short Cycles);

        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPEOffsC")]
        internal static extern int InternalOffsC(IntPtr DoPEHdl, double Speed, double PosDiff, ref short Tan);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPESpeedLimit")]
        internal static extern int InternalSpeedLimit(IntPtr DoPEHdl, short Ctrl, double Speed);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPEDefaultAcc")]
        internal static extern int InternalDefaultAcc(IntPtr DoPEHdl, short MoveCtrl, double Speed);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPEEmergencyMove")]
        internal static extern int InternalEmergencyMove(IntPtr DoPEHdl, short State);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPEEmergencyOff")]
        internal static extern int InternalEmergencyOff(IntPtr DoPEHdl, short Status);
        /// <summary>
        /// Opens one link and writes the new handle into DoPEHdl through the reference; every
        /// handle-taking extern expects that value afterwards. The buffer counts and APIVersion are
        /// plain ints, and Reserved is a raw pointer.
        /// </summary>
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPEOpenDeviceID")]
        internal static extern int InternalOpenDeviceID(int DeviceID, int RcvBuffers, int XmitBuffers, int DataBuffers, int APIVersion, IntPtr Reserved, ref IntPtr DoPEHdl);
        /// <summary>
        /// Same signature as InternalOpenDeviceID, selecting the device by function ID instead; the
        /// OpenBy enum names the two choices.
        /// </summary>
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPEOpenFunctionID")]
        internal static extern int InternalOpenFunctionID(int FunctionID, int RcvBuffers, int XmitBuffers, int DataBuffers, int APIVersion, IntPtr Reserved, ref IntPtr DoPEHdl);
        /// <summary>
        /// The handle is taken by reference, so the native call can write back into the caller's
        /// variable when it closes the link.
        /// </summary>
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPECloseLink")]
        internal static extern int InternalCloseLink(ref IntPtr DoPEHdl);
        /// <summary>
        /// Opens links without a handle argument. InfoTableValidEntries is written back by
        /// reference. OpenLinkInfo is a raw pointer, so the caller owns the memory behind it and
        /// must size it for InfoTableMaxEntries and read it itself.
        /// </summary>
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPEOpenAll")]
        internal static extern int InternalOpenAll(int RcvBuffers, int XmitBuffers, int DataBuffers, int APIVersion, IntPtr Reserved, int InfoTableMaxEntries, ref int InfoTableValidEntries, IntPtr OpenLinkInfo);
        /// <summary>
        /// Takes the count and the pointer from InternalOpenAll back, so the caller must keep that
        /// memory until this call.
        /// </summary>
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPECloseAll")]
        internal static extern int InternalCloseAll(int InfoTableValidEntries, IntPtr OpenLinkInfo);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPESetOutput")]
        internal static extern int InternalSetOutput(IntPtr DoPEHdl, short Output, double Value);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPESetOutChannelOffset")]
        internal static extern int InternalSetOutChannelOffset(IntPtr DoPEHdl, short Output, double Offset);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPEOfflineActionOutput")]
        internal static extern int InternalOfflineActionOutput(IntPtr DoPEHdl, short Output, short Mode, double Value);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPESetOpenLoopCommand")]
        internal static extern int InternalSetOpenLoopCommand(IntPtr DoPEHdl, double Command);
        /// <summary>
        /// SensorPoint and OutputPoint are raw pointers here, unlike the double arrays of
        /// Mc2OutputDef, so the caller passes addresses of memory it manages.
        /// </summary>
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPEMc2Output")]
        internal static extern int InternalMc2Output(IntPtr DoPEHdl, short Mode, short SensorNo, short Output, IntPtr SensorPoint, IntPtr OutputPoint);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPECurrentPID")]
        internal static extern int InternalCurrentPID(IntPtr DoPEHdl, short Output, int P, short I, short D);

        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPERmcEnable")]
        internal static extern int InternalRmcEnable(IntPtr DoPEHdl, long EnableKeys, long EnableLeds);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPERmcKeys")]
        internal static extern int InternalRmcKeys(IntPtr DoPEHdl, long SetKeys, long ResKeys, long ToggleKeys);
        /// <summary>
        /// Fills OnRmcEvent, the same struct the Rmc event handler receives.
        /// </summary>
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPERmcState")]
        internal static extern int InternalRmcState(IntPtr DoPEHdl, ref OnRmcEvent RmcEvent);
        /// <summary>
        /// Each sensor data kind has an Rd and Wr pair that both take the struct by reference;
        /// Connector is a short, matching the underlying type of CONNECTOR.
        /// </summary>
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPERdSensorHeaderData")]
        internal static extern int InternalRdSensorHeaderData(IntPtr DoPEHdl, short Connector, ref SensorHeaderData SenHdrData);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPEWrSensorHeaderData")]
        internal static extern int InternalWrSensorHeaderData(IntPtr DoPEHdl, short Connector, ref SensorHeaderData SenHdrData);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPERdSensorAnalogueData")]
        internal static extern int InternalRdSensorAnalogueData(IntPtr DoPEHdl, short Connector, ref SensorAnalogueData SenAnalogueData);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPEWrSensorAnalogueData")]
        internal static extern int InternalWrSensorAnalogueData(IntPtr DoPEHdl, short Connector, ref SensorAnalogueData SenAnalogueData);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPERdSensorIncData")]
        internal static extern int InternalRdSensorIncData(IntPtr DoPEHdl, short Connector, ref SensorIncData SenIncData);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPEWrSensorIncData")]
        internal static extern int InternalWrSensorIncData(IntPtr DoPEHdl, short Connector, ref SensorIncData SenIncData);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPERdSensorAbsData")]
        internal static extern int InternalRdSensorAbsData(IntPtr DoPEHdl, short Connector, ref SensorAbsData SenAbsData);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPEWrSensorAbsData")]
        internal static extern int InternalWrSensorAbsData(IntPtr DoPEHdl, short Connector, ref SensorAbsData SenAbsData);
        /// <summary>
        /// Works on a single byte SignalType with int Code and Bits, separate from the short
        /// internSignalType encoding that SensorAbsData keeps.
        /// </summary>
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPESetSsiGenericSignalType")]
        internal static extern int InternalSetSsiGenericSignalType(ref byte SignalType, int Code, int Bits);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPESsiGenericSignalTypeInfo")]
        internal static extern int InternalSsiGenericSignalTypeInfo(byte SignalType, ref int Code, ref int Bits);
        /// <summary>
        /// Connected and KeyPressed both come back as shorts through the references.
        /// </summary>
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPERdSensorConKey")]
        internal static extern int InternalRdSensorConKey(IntPtr DoPEHdl, short Connector, ref short Connected, ref short KeyPressed);
        /// <summary>
        /// EndChar1 and EndChar2 are single bytes; EndCharMode is a short, matching SERSEN_ENDCHAR.
        /// </summary>
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPESerialSensorDef")]
        internal static extern int InternalSerialSensorDef(IntPtr DoPEHdl, short SensorNo, double Timeout, short MaxLength, Byte EndChar1, Byte EndChar2, short EndCharMode);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPESetSerialSensor")]
        internal static extern int InternalSetSerialSensor(IntPtr DoPEHdl, short SensorNo, short Mode, double Value, double Speed);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPESetSerialSensorTransparent")]
        internal static extern int InternalSetSerialSensorTransparent(IntPtr DoPEHdl, short SensorNo, short Mode);
        /// <summary>
        /// Buffer goes out as a null-terminated ANSI string, and Length is passed separately, so
        /// the native side uses whatever count the caller gives.
        /// </summary>
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPEWrSensorMsg")]
        internal static extern int InternalWrSensorMsg(IntPtr DoPEHdl, short SensorNo, [MarshalAs(UnmanagedType.LPStr)] string Buffer, int Length);
        /// <summary>
        /// InternalUserScale is marshaled by value, so its Scale array must hold MAX.MC doubles;
        /// UserScale.Internal is built that way.
        /// </summary>
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPEMachineScale")]
        internal static extern int InternalMachineScale(IntPtr DoPEHdl, short MachineNo, ref InternalUserScale US);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPERdGeneralData")]
        internal static extern int InternalRdGeneralData(IntPtr DoPEHdl, ref GeneralData GeneralData);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPEWrGeneralData")]
        internal static extern int InternalWrGeneralData(IntPtr DoPEHdl, ref GeneralData GeneralData);
        /// <summary>
        /// Machine is marshaled with nested ByValArrays down to the Mc2OutputDef points. The caller
        /// must allocate every nested array at its declared length, as the Machine(short)
        /// constructor does for most of them, before reading or writing.
        /// </summary>
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPERdMachine")]
        internal static extern int InternalRdMachine(IntPtr DoPEHdl, short MachineNo, ref Machine Machine);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPEWrMachine")]
        internal static extern int InternalWrMachine(IntPtr DoPEHdl, short MachineNo, ref Machine Machine);
        /// <summary>
        /// Selects a machine and takes the same InternalUserScale as InternalMachineScale.
        /// </summary>
        [DllImport(DllPath, CharSet = CharSet.Ansi, SetLastError = true, EntryPoint = "DoPESelMachine")]
        internal static extern int InternalSelMachine(IntPtr DoPEHdl, short MachineNo, ref InternalUserScale US);
        [DllImport(DllPath, CharSet = CharSet.Ansi, SetLastError = true, EntryPoint = "DoPEInitialize")]
        internal static extern int InternalInitialize(IntPtr DoPEHdl);
        [DllImport(DllPath, CharSet = CharSet.Ansi, SetLastError = true, EntryPoint = "DoPEInitializeResetXHead")]
        internal static extern int InternalInitializeResetXHead(IntPtr DoPEHdl);
        /// <summary>
        /// The machine number comes back as a short through the reference.
        /// </summary>
        [DllImport(DllPath, CharSet = CharSet.Ansi, SetLastError = true, EntryPoint = "DoPERdMachineNumber")]
        internal static extern int InternalRdMachineNumber(IntPtr DoPEHdl, ref short MachineNo);
        /// <summary>
        /// Fills SumSenInfo for the given MachineNo; that struct is Pack=1, so its doubles follow
        /// the short fields with no padding.
        /// </summary>
        [DllImport(DllPath, CharSet = CharSet.Ansi, SetLastError = true, EntryPoint = "DoPERdSensorInfo")]
        internal static extern int InternalRdSensorInfo(IntPtr DoPEHdl, short MachineNo, ref SumSenInfo Info);
        /// <summary>
        /// Takes no link handle and is wrapped by IgnoreTcpIpNIC, which passes 1 or 0.
        /// </summary>
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPEIgnoreTcpIpNIC")]
        internal static extern int InternalIgnoreTcpIpNIC(int Enable);
        /// <summary>
        /// These two registrations take no link handle, so they apply library-wide. The data
        /// handler receives InternalOnSynchronizeData, whose Sample member is a raw pointer, and
        /// the delegate must stay referenced like the other handlers.
        /// </summary>
        [DllImport(DllPath, CharSet = CharSet.Ansi, SetLastError = true, EntryPoint = "DoPESetOnSynchronizeDataHdlr")]
        internal static extern int InternalSetOnSynchronizeDataHdlr(InternalOnSynchronizeDataHdlr Hdlr, IntPtr Parameter);
        [DllImport(DllPath, CharSet = CharSet.Ansi, SetLastError = true, EntryPoint = "DoPESetOnSynchronizeDataOverflowHdlr")]
        internal static extern int InternalSetOnSynchronizeDataOverflowHdlr(InternalOnSynchronizeDataOverflowHdlr Hdlr, IntPtr Parameter);
        /// <summary>
        /// Both handles are passed by reference.
        /// </summary>
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPESynchronizeData")]
        internal static extern int InternalSynchronizeData(ref IntPtr DoPEHdl, ref IntPtr Master);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPESynchronizeSystemMode")]
        internal static extern int InternalSynchronizeSystemMode(IntPtr DoPEHdl, short Mode, double Time);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPESynchronizeSystemStart")]
        internal static extern int InternalSynchronizeSystemStart(IntPtr DoPEHdl);

        /// <summary>
        /// BasicTare and Tare are two parallel sets with identical shapes: enable as an int, set
        /// value, set display value, and read value by reference. SumSenInfo reports both as
        /// separate fields.
        /// </summary>
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPEBasicTare")]
        internal static extern int InternalBasicTare(IntPtr DoPEHdl, short SensorNo, int Enable);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPEBasicTareSetValue")]
        internal static extern int InternalBasicTareSetValue(IntPtr DoPEHdl, short SensorNo, double Value);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPEBasicTareSetDisplay")]
        internal static extern int InternalBasicTareSetDisplay(IntPtr DoPEHdl, short SensorNo, double Value);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPEBasicTareGetValue")]
        internal static extern int InternalBasicTareGetValue(IntPtr DoPEHdl, short SensorNo, ref double Value);

        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPETare")]
        internal static extern int InternalTare(IntPtr DoPEHdl, short SensorNo, int Enable);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPETareSetValue")]
        internal static extern int InternalTareSetValue(IntPtr DoPEHdl, short SensorNo, double Value);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPETareSetDisplay")]
        internal static extern int InternalTareSetDisplay(IntPtr DoPEHdl, short SensorNo, double Value);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPETareGetValue")]
        internal static extern int InternalTareGetValue(IntPtr DoPEHdl, short SensorNo, ref double Value);

        /// <summary>
        /// Mode and the tare flag are shorts, matching REFSIG_MODE and REFSIG_TARE; Tan comes back
        /// as with the motion commands.
        /// </summary>
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPESetRefSignalMode")]
        internal static extern int InternalSetRefSignalMode(IntPtr DoPEHdl, short SensorNo, short Mode, ref short Tan);
        [DllImport(DllPath, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "DoPESetRefSignalTare")]
        internal static extern int InternalSetRefSignalTare(IntPtr DoPEHdl, short SensorNo, short Mode, double Value, ref short Tan);

        /// <summary>
        /// Returns the file version of the DoPE.dll in the process executable's directory, or an
        /// empty string when that file is missing. Both the public CheckApi and the APIVERSION
        /// property read the version this way.
        /// </summary>
        private static string GetDoPEFileVersion()
        {
            try
            {
                // GetFileName strips any directory from DllPath, so only the bare name is joined
                // with the executable's directory.
                var DoPEFileName = Path.GetFileName(DllPath);
                // MainModule.FileName is the full path of the executable that started the process,
                // not of this assembly.
                var processFileName = Process.GetCurrentProcess().MainModule.FileName;
                var processDir = Path.GetDirectoryName(processFileName);
                var fullpath = Path.Combine(processDir, DoPEFileName);
                // FileVersion is the text of the version resource; Trim removes surrounding white
                // space, which would otherwise make the exact string comparison in CheckApi fail.
                var version = FileVersionInfo.GetVersionInfo(fullpath).FileVersion;
                return version.Trim();
            }
            catch (System.IO.FileNotFoundException)
            {
                //No DoPE API found. Proceed as usually. Create an Exception later.
                return "";
            }

        }

        /// <summary>
        /// Converts the DLL file version into one int: the part before the first dot times 0x100
        /// plus the part after it, both read as hexadecimal.
        /// </summary>
        internal static int APIVERSION
        {
            get
            {
                try
                {
                    var version = GetDoPEFileVersion();
                    // For "18.26": major "18" and minor "26" parse as hex to 0x18 and 0x26, giving
                    // 0x18 × 0x100 + 0x26 = 6144 + 38 = 6182 (0x1826). A version with no dot makes
                    // IndexOf return -1, and Remove(-1) throws the exception caught below.
                    var major = version.Remove(version.IndexOf('.'));
                    var minor = version.Substring(version.IndexOf('.') + 1);
                    return Convert.ToInt32(major, 16) * 0x100 + Convert.ToInt32(minor, 16);
                }
                catch (ArgumentOutOfRangeException)
                {

                    return 0; //when the dll version string is corrupt.
                }

            }
        }

        //e.g. "18.26"
        private static string GetDoPENetVersion()
        {
            //http://stackoverflow.com/questions/64874/programmatically-find-the-net-version-of-an-assembly
            // obtain version number of this DoPENet.dll
            Assembly assemblyInfo = Assembly.GetAssembly(typeof(DoPE));
            // Takes the version of the assembly that declares DoPE, that is this wrapper, not of
            // the calling program.
            Version version = assemblyInfo.GetName().Version;

            // Uses only Major and Minor, with Minor padded to two digits: version 18.5 becomes
            // "18.05" and 18.26 becomes "18.26". CheckApi compares this text literally with the
            // DLL file version, so both must be written the same way.
            return string.Format("{0}.{1:00}", version.Major, version.Minor);
        }

        /// <summary>
        /// Starts from ERR.VERSION and returns NOERROR, clearing the lock, only when the caller's
        /// string equals this assembly's version and that equals the DLL file version. The
        /// comparison is exact ordinal string equality, so "18.26" and "18.26.0" do not match.
        /// </summary>
        private static ERR CheckApi(string DoPEVersion, string DoPENetDllVersion, string DoPEDllVersion)
        {
            var err = ERR.VERSION;
            try
            {
                if ((DoPEVersion == DoPENetDllVersion) && // 18.26 == 18.26
                    (DoPENetDllVersion == DoPEDllVersion)) // 18.26 == 18.26
                {
                    _ApiLocked = false;
                    err = ERR.NOERROR;
                }
            }
            catch (Exception)
            {
                err = ERR.INTERNAL;
            }
            return err;
        }
        #endregion internals

        #region construcors

        /// <summary>
        /// Guard for code that needs the native API: it throws DoPEException while _ApiLocked is
        /// true and returns silently once a public CheckApi has matched.
        /// </summary>
        internal static void CheckApi()
        {
            if (_ApiLocked)
            {

                throw new DoPEException
                    ("API is currently locked. Use DoPE.CheckApi(\"Version of DoPENet.dll\") to unlock it.\nFurthermore please ensure, that the DoPENet.dll and the DoPE.dll have an equal version.");
            }


        }

        /// <summary>
        /// Check, if the version of the DoPE API is suitable for this program.
        /// If not, DoPE API will be locked and must be transfered and updated to suit.
        /// </summary>
        /// <param name="DoPEVersion">Version of the DoPE</param>
        /// <returns>ERR.INTERNAL if read of version of current DLL Version from .NET failed</returns>
        public static ERR CheckApi(string DoPEVersion)
        {
            // Both version strings are read here, before the private overload's try block, so
            // exceptions thrown while reading them reach the caller instead of becoming
            // ERR.INTERNAL. A missing DoPE.dll produces a version that cannot equal
            // GetDoPENetVersion's dotted output, so the result is ERR.VERSION.
            var err = CheckApi(DoPEVersion, GetDoPENetVersion(),
                GetDoPEFileVersion());
            return err;
        }
        #endregion constructors

        #region properties

        /// <summary>
        /// Returns true if API cannot be used due to
        /// a DoPE API version conflict (NOT equal Version strings).
        /// </summary>
        public static bool ApiIsLocked
        {
            // Reads the same static flag the internal CheckApi tests; it becomes false only after
            // a successful public CheckApi.
            get { return _ApiLocked; }
        }
        #endregion properties

        #region methods

        /// <summary>
        /// Does not call the internal CheckApi, so it works while the API is locked; Port is cast
        /// to its int value and First becomes 1 or 0.
        /// </summary>
        public static ERR RdPortInfo(Port Port, bool First, ref PortInfo PortInfo)
        {
            try
            {
                // The native int status is cast straight to ERR, so a code with no ERR member
                // still comes back as that number.
                return (ERR)DoPE.InternalPortInfo((int)Port, First ? 1 : 0, ref PortInfo);
            }
            catch (Exception)
            {
                // Any managed exception, such as DllNotFoundException when DoPE.dll cannot be
                // loaded or EntryPointNotFoundException, becomes ERR.INTERNAL instead of
                // propagating.
                return ERR.INTERNAL;
            }

        }

        /// <summary>
        /// Like RdPortInfo, this needs no link handle and no unlocked API; the bool goes out as 1
        /// or 0 and exceptions become ERR.INTERNAL.
        /// </summary>
        public static ERR IgnoreTcpIpNIC(bool Enable)
        {
            try
            {
                return (ERR)DoPE.InternalIgnoreTcpIpNIC(Enable ? 1 : 0);
            }
            catch (Exception)
            {
                return ERR.INTERNAL;
            }
        }

        #endregion methods

        #region types

        /// <summary>
        /// With Pack=8 the doubles are aligned to 8 bytes. CorrNo therefore sits at offset 0, four
        /// padding bytes follow, S1Correction spans bytes 8 to 263, S2Value spans 264 to 519, and
        /// the struct is 520 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 8)]
        public struct SensorCorrectionTable
        {
            public int CorrNo;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = SENSOR_CORR_MAX, ArraySubType = UnmanagedType.R8)]
            public double[] S1Correction;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = SENSOR_CORR_MAX, ArraySubType = UnmanagedType.R8)]
            public double[] S2Value;

            /// <summary>
            /// C# structs of this language level cannot declare a parameterless constructor, so a
            /// dummy short selects this one; its value is ignored. default(SensorCorrectionTable)
            /// leaves both arrays null.
            /// </summary>
            public SensorCorrectionTable(short zero)
            {
                CorrNo = 0;
                S1Correction = new double[SENSOR_CORR_MAX];
                S2Value = new double[SENSOR_CORR_MAX];
                for (int index = 0; index < SENSOR_CORR_MAX; index++)
                {
                    S1Correction[index] = 0.0;
                    S2Value[index] = 0.0;
                }
            }
        }

        /// <summary>
        /// Same layout as SensorCorrectionTable with Load and Deformation in place of the two
        /// correction arrays; build it with the short constructor so both arrays exist.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 8)]
        public struct StiffnessCorrectionTable
        {
            public int CorrNo;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = STIFF_CORR_MAX, ArraySubType = UnmanagedType.R8)]
            public double[] Load;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = STIFF_CORR_MAX, ArraySubType = UnmanagedType.R8)]
            public double[] Deformation;

            public StiffnessCorrectionTable(short zero)
            {
                CorrNo = 0;
                Load = new double[STIFF_CORR_MAX];
                Deformation = new double[STIFF_CORR_MAX];
                for (int index = 0; index < STIFF_CORR_MAX; index++)
                {
                    Load[index] = 0.0;
                    Deformation[index] = 0.0;
                }
            }
        }

        /// <summary>
        /// Managed form of the data block: it holds the samples as an OnData array of nData
        /// entries, where InternalOnDataBlock carries them as a raw pointer. It has no layout
        /// attributes and is not passed to native code directly.
        /// </summary>
        public struct OnDataBlock
        {
            public ERR DoPError;
            public int nData;
            public OnData[] Data;
            public double Occupied;

            /// <summary>
            /// Allocates nData OnData entries, each with default values, so their nested Data
            /// arrays are still null until filled.
            /// </summary>
            public OnDataBlock(int nData)
            {
                DoPError = ERR.NOERROR;
                this.nData = nData;
                this.Data = new OnData[nData];
                Occupied = 0.0;
            }
        }

        /// <summary>
        /// Pack=8 places DoPError at 0, internReached at 4, Time at 8, Control at 16, Position at
        /// 24, DControl at 32, Destination at 40 and usTAN at 48, for 56 bytes in all. The
        /// short-based CTRL fields take 2 bytes and are padded before each following double.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 8)]
        public struct OnPosMsg
        {
            public ERR DoPError;
            internal short internReached;
            public double Time;
            public CTRL Control;
            public double Position;
            public CTRL DControl;
            public double Destination;
            public short usTAN;

            /// <summary>
            /// The native side stores the flag as a short; any nonzero value reads as true, and
            /// setting it writes exactly 1 or 0.
            /// </summary>
            public bool Reached
            {
                get { return internReached != 0; }
                set { internReached = (short)(value ? 1 : 0); }
            }
        }

        /// <summary>
        /// CheckId is an int-based enum (4 bytes) and SensorNo a short-based one (2 bytes). Pack=8
        /// pads after internAction so that Time starts at offset 8.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 8)]
        public struct OnCheckMsg
        {
            public ERR DoPError;
            internal short internAction;
            public double Time;
            public CHK_ID CheckId;
            public double Position;
            public SENSOR SensorNo;
            public short usTAN;

            /// <summary>
            /// Same short-to-bool mapping as OnPosMsg.Reached.
            /// </summary>
            public bool Action
            {
                get { return internAction != 0; }
                set { internAction = (short)(value ? 1 : 0); }
            }
        }

        /// <summary>
        /// The flag behind Paused is an int here, not a short, so the setter writes an int 1 or 0.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 8)]
        public struct PcCmdInfo
        {
            public int BufItemsFree;
            public int BufItemsUsed;
            public int BufferUnderrun;
            public double PosCtrlTime;
            internal int internPaused;

            public bool Paused
            {
                get { return internPaused != 0; }
                set { internPaused = value ? 1 : 0; }
            }
        }

        /// <summary>
        /// Pack=1 with a six-byte array gives exactly 6 bytes and no padding, so it fits inside
        /// PortInfo right after PortType.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct Mac
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6, ArraySubType = UnmanagedType.U1)]
            private byte[] MacAddress;

            /// <summary>
            /// Stores the caller's array itself, not a copy, so later changes to that array show
            /// through Address. The length is not checked here, while marshaling expects 6 bytes.
            /// </summary>
            public Mac(byte[] MacAddress)
            {
                this.MacAddress = MacAddress;
            }

            public byte[] Address
            {
                get { return MacAddress; }
                set { MacAddress = value; }
            }

            /// <summary>
            /// Accepts only a raw byte array, not another Mac, and compares it with the stored
            /// address through Helper.SequenceEqual; any other argument returns false.
            /// </summary>
            public override bool Equals(object obj)
            {
                return obj is byte[] && Helper.SequenceEqual(MacAddress, (byte[])obj);
            }

            public override int GetHashCode()
            {
                return base.GetHashCode();
            }
        }

        /// <summary>
        /// Reference-type wrapper around InternalOpenLinkInfo. Its constructors are internal, so
        /// only this assembly creates instances, and callers cannot see the handle and port data
        /// inside.
        /// </summary>
        public class OpenLinkInfo
        {
            internal InternalOpenLinkInfo Internal;

            internal OpenLinkInfo()
            {
                Internal = new InternalOpenLinkInfo();
            }

            internal OpenLinkInfo(InternalOpenLinkInfo Internal)
            {
                this.Internal = Internal;
            }

            public override int GetHashCode()
            {
                // Delegates to the wrapped struct, so two wrappers around equal struct values give
                // the same hash.
                return Internal.GetHashCode();
            }
        }

        /// <summary>
        /// Pack=1 removes all padding: MaxExcitation at 0, MinImpedance at 4, NominalValue at 6,
        /// Unit at 10, Offset at 12, NegLimit at 16, PosLimit at 18, Reference at 20, CorrReference
        /// at 24. Changing the Pack value or the order of any field moves every later offset.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct SensorAnalogueData
        {
            public float MaxExcitation;
            public short MinImpedance;
            public float NominalValue;
            public UNIT Unit;
            public float Offset;
            public short NegLimit;
            public short PosLimit;
            public float Reference;
            public double CorrReference;
            public SIG_ANALOGUE Sensortype;
            public double NominalSensitive;
            public SIGN Sign;
            public int Day;
            public int Month;
            public int Year;
            public short LinPoint;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = SEN_LIN_DATA_MAX)]
            public LinVal[] LinV;

            /// <summary>
            /// The dummy-style short parameter here is used: it sets LinPoint, and every other
            /// field starts at zero or at the first member of its enum.
            /// </summary>
            public SensorAnalogueData(short linPoint)
            {
                MaxExcitation = 0f;
                MinImpedance = 0;
                NominalValue = 0f;
                Unit = UNIT.UNIT_NO;
                Offset = 0f;
                NegLimit = 0;
                PosLimit = 0;
                Reference = 0f;
                CorrReference = 0.0;
                Sensortype = SIG_ANALOGUE.STRAINGAUGE;
                NominalSensitive = 0.0;
                Sign = SIGN.NOT_INVERTED;
                Day = 0;
                Month = 0;
                Year = 0;
                LinPoint = linPoint;
                // Allocated at SEN_LIN_DATA_MAX entries as the ByValArray requires; each LinVal
                // starts at 0.0 for both values.
                LinV = new LinVal[SEN_LIN_DATA_MAX];
            }
        }

        /// <summary>
        /// Pack=1 layout for absolute encoder data: the one-byte DelayTime is followed immediately
        /// by the 2-byte Unit. The transducer's code and bit width are packed into internSignalType
        /// and exposed through the two properties below.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct SensorAbsData
        {
            /// <summary>
            /// Bit 15 marks a generic encoding. 0x8000 does not fit a positive short, so it is
            /// written as -32768, and every generic value is negative, which keeps it apart from
            /// the small positive ABS_TYPES values.
            /// </summary>
            internal const short SSI_GENERIC = -32768;
            internal const short SSI_GRAY = 0x4000;
            internal const short SSI_BINARY = 0;
            /// <summary>
            /// Bits 8 to 12 hold the bit width minus 8, giving a range of 8 to 39 bits.
            /// </summary>
            internal const short SSI_BITS_MASK = 0x1F00;

            public float Voltage1;
            public float Voltage2;
            public float Voltage3;
            public float Current1;
            public float Current2;
            public float Current3;
            public SIG_ABS InputSignal;
            public SIG_ABS OutputSignal;
            public float MaxInputFreq;
            public float MaxOutputFreq;
            public byte DelayTime;
            public UNIT Unit;
            public double SignalPeriod;
            public float Offset;
            public double CorrFactor;
            public double NominalValue;
            internal short internSignalType;
            public float LimitFrequency;
            public SIGN Sign;
            public byte NegLimit;
            public byte PosLimit;
            public int Day;
            public int Month;
            public int Year;

            /// <summary>
            /// The five predefined types map to fixed codes: type 2 reads as BINARY, and UNDEFINED
            /// and types 1, 3, 4 and 5 read as GRAY. Any other value is decoded from the generic
            /// bits.
            /// </summary>
            public ABS_CODE TransducerCode
            {
                get
                {
                    switch ((ABS_TYPES)internSignalType)
                    {
                        case ABS_TYPES.MTS_SSI_S2Bx102:
                            return ABS_CODE.BINARY;
                        case ABS_TYPES.UNDEFINED:
                        case ABS_TYPES.ROQ_424:
                        case ABS_TYPES.POSITAL_SL_G_24:
                        case ABS_TYPES.POSITAL_SL_G_16:
                        case ABS_TYPES.ROQ_425:
                            return ABS_CODE.GRAY;
                        default:
                            // Generic encodings carry the code in bit 14 (SSI_GRAY): set means
                            // GRAY, clear means BINARY.
                            if ((internSignalType & SSI_GRAY) == 0)
                            {
                                return ABS_CODE.BINARY;
                            }
                            return ABS_CODE.GRAY;
                    }
                }
                set
                {
                    // Rebuilds a generic encoding from the current TransducerBits, so the width
                    // survives a code change. For example, predefined type 5 reads as 25 bits;
                    // setting BINARY then stores 0x8000 | 0 | (17 << 8) = 0x9100, which reads back
                    // as BINARY with 25 bits.
                    internSignalType = (short)(SSI_GENERIC | (value == ABS_CODE.GRAY ? SSI_GRAY : SSI_BINARY) | (((TransducerBits - 8) << 8) & SSI_BITS_MASK));
                }
            }

            /// <summary>
            /// Predefined types report fixed widths: UNDEFINED 32, type 4 16, types 1, 2 and 3 24,
            /// and type 5 25. Generic values are decoded from the mask bits.
            /// </summary>
            public int TransducerBits
            {
                get
                {
                    switch ((ABS_TYPES)internSignalType)
                    {
                        case ABS_TYPES.UNDEFINED:
                            return 32;
                        case ABS_TYPES.POSITAL_SL_G_16:
                            return 16;
                        case ABS_TYPES.ROQ_424:
                        case ABS_TYPES.MTS_SSI_S2Bx102:
                        case ABS_TYPES.POSITAL_SL_G_24:
                            return 24;
                        case ABS_TYPES.ROQ_425:
                            return 25;
                        default:
                            // For a stored 0xD000 (-20480 as a short): 0xD000 & 0x1F00 = 0x1000,
                            // shifted right by 8 gives 16, plus 8 gives 24 bits.
                            return ((internSignalType & SSI_BITS_MASK) >> 8) + 8;
                    }
                }
                set
                {
                    // Widths below 8 are clamped to 8. Above 39 the mask drops the high bits: 40
                    // stores (32 << 8) & 0x1F00 = 0 and reads back as 8.
                    if (value < 8)
                    {
                        value = 8;
                    }
                    // Keeps the current code while replacing the width. For example, 24 bits with
                    // GRAY gives 0x8000 | 0x4000 | (16 << 8) = 0xD000.
                    internSignalType = (short)(SSI_GENERIC | (TransducerCode == ABS_CODE.GRAY ? SSI_GRAY : SSI_BINARY) | (((value - 8) << 8) & SSI_BITS_MASK));
                }
            }

            /// <summary>
            /// Values 0 to 5 are matched exactly by the switch statements above. Because generic
            /// encodings always set bit 15 and are negative as shorts, they never collide with
            /// these.
            /// </summary>
            internal enum ABS_TYPES : short
            {
                UNDEFINED = 0,
                ROQ_424 = 1,
                MTS_SSI_S2Bx102 = 2,
                POSITAL_SL_G_24 = 3,
                POSITAL_SL_G_16 = 4,
                ROQ_425 = 5,
            }
        }

        /// <summary>
        /// Pack=1 and Unicode: Info is 41 UTF-16 characters (82 bytes) holding at most 40
        /// characters of text. VBFixedString affects only Visual Basic file I/O; the native layout
        /// comes from MarshalAs.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
        public struct GeneralData
        {
            /// <summary>
            /// MACHINES runs 1 to 8, unlike MACHINE_NUMBER, which starts at MACHINE_0.
            /// </summary>
            public MACHINES MachineNo;
            public MACHINE_NO_IO MachineNoIo;
            public short SuperPassword;
            public short UserPassword;
            internal short internLogo;
            public LANGUAGE Language;
            public int FunctionID;
            public int nRmc;
            internal short internRmcPushMode;
            public RMC_ACTIVE_MODE RmcActiveMode;
            internal short internEDMEnable;
            internal short internSupEstopEnable;
            public STOP UpStopEnable;
            public STOP DownStopEnable;
            public SYNC_OPTION SyncOption;
            public STOP SyncStopEnable;
            public short Day;
            public short Month;
            public short Year;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = INFO_TEXT_LEN)]
            [Microsoft.VisualBasic.VBFixedString(INFO_TEXT_LEN)]
            public string Info;

            /// <summary>
            /// The four flags are shorts in the native struct; each property maps any nonzero value
            /// to true and writes back exactly 1 or 0.
            /// </summary>
            public bool Logo
            {
                get { return internLogo != 0; }
                set { internLogo = (short)(value ? 1 : 0); }
            }

            public bool RmcPushMode
            {
                get { return internRmcPushMode != 0; }
                set { internRmcPushMode = (short)(value ? 1 : 0); }
            }

            public bool EDMEnable
            {
                get { return internEDMEnable != 0; }
                set { internEDMEnable = (short)(value ? 1 : 0); }
            }

            public bool SupEstopEnable
            {
                get { return internSupEstopEnable != 0; }
                set { internSupEstopEnable = (short)(value ? 1 : 0); }
            }
        }

        /// <summary>
        /// Pack=1 sensor definition stored in Machine.SDef. Three flags are private shorts
        /// reachable only through the bool properties below.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct SenDef
        {
            public CONNECTOR Connector;
            public SIGN Sign;
            private short internCtrlChannel;
            public LIMIT_CTRL_REACT LimitCtrl;
            private short internConnectedCtrl;
            private short internUseEeprom;
            public double FilterTime;
            public int SensorID;
            public short Init;
            public double NominalValue;
            public UNIT Unit;
            public double Offset;
            public double UpperLimit;
            public double LowerLimit;
            public double Scale;
            public double Correction;

            /// <summary>
            /// XmlSerializer writes only public fields and read/write properties. These three flags
            /// therefore reach the Machine XML through CtrlChannel, ConnectedCtrl and UseEeprom, as
            /// true or false rather than as shorts.
            /// </summary>
            public bool CtrlChannel
            {
                get { return internCtrlChannel != 0; }
                set { internCtrlChannel = (short)(value ? 1 : 0); }
            }

            public bool ConnectedCtrl
            {
                get { return internConnectedCtrl != 0; }
                set { internConnectedCtrl = (short)(value ? 1 : 0); }
            }

            public bool UseEeprom
            {
                get { return internUseEeprom != 0; }
                set { internUseEeprom = (short)(value ? 1 : 0); }
            }
        }

        /// <summary>
        /// Pack=1 control-channel definition used for both Machine.CSDef and CSDefHigh. Each
        /// Machine holds MAX.CTRL copies of each array, so a size change here is multiplied by 32
        /// in the native Machine layout.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct CtrlSenDef
        {
            public double Acceleration;
            public double Speed;
            public double Deviation;
            public DEVIATION_REACT DevReaction;
            public double PosP;
            public double PosI;
            public double PosD;
            public double SpeedP;
            public double SpeedI;
            public double SpeedD;
            public double SpeedFFP;
            public double PosDelay;
            public double FilterTime;
            internal short internDeadbandEnable;
            public double Deadband;
            public short PercentP;
            internal short internDitherEnable;
            public double DitherFrequency;
            public double DitherAmplitude;
            public double RmcSpeedSlow;
            public double RmcSpeedFast;
            public double DPotiSpeedSens;
            public double DPotiPosSens;

            /// <summary>
            /// The internal short flags appear in XML only through DeadbandEnable and DitherEnable,
            /// using the same nonzero-is-true rule.
            /// </summary>
            public bool DeadbandEnable
            {
                get { return internDeadbandEnable != 0; }
                set { internDeadbandEnable = (short)(value ? 1 : 0); }
            }

            public bool DitherEnable
            {
                get { return internDitherEnable != 0; }
                set { internDitherEnable = (short)(value ? 1 : 0); }
            }
        }

        /// <summary>
        /// Pack=1, so the two-byte enums and shorts pack directly against the doubles. The enable
        /// flag is an internal short exposed as PressureOutputEnabled.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct IOHighPressure
        {
            public IO_HIGH_PRESSURE_MODE Mode;
            public BIN BitDevice;
            public BIT_NUMBER BitNo;
            public double IOTime;
            internal short internPressureOutputEnabled;
            public OUT OutChaNo;
            public double OutChaLowPressure;
            public double OutChaHighPressure;
            public double OutChaRampTime;

            public bool PressureOutputEnabled
            {
                get { return internPressureOutputEnabled != 0; }
                set { internPressureOutputEnabled = (short)(value ? 1 : 0); }
            }
        }

        /// <summary>
        /// Groups the IO configuration blocks in native order. Key is a ByValArray of IO_KEY_MAX
        /// entries, so it must be allocated before the struct is marshaled.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct IOSignals
        {
            public IOGrip Grip;
            public IOExt Ext;
            public IOFixedXHead FixedXHead;
            public IOHighPressure HighPressure;
            public IOMisc Misc;
            public IOSHalt SHalt;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = IO_KEY_MAX)]
            public IOKey[] Key;
            public IOLimitPosition LimitPosition;
            public IOLimitSpeed LimitSpeed;
            public IOLimitLoad LimitLoad;

            /// <summary>
            /// The short argument is ignored; it exists only because a struct cannot declare its
            /// own parameterless constructor.
            /// </summary>
            public IOSignals(short zero)
            {
                Grip = new IOGrip();
                Ext = new IOExt();
                FixedXHead = new IOFixedXHead();
                HighPressure = new IOHighPressure();
                Misc = new IOMisc();
                SHalt = new IOSHalt();
                Key = new IOKey[IO_KEY_MAX];
                for (int index = 0; index < IO_KEY_MAX; index++)
                {
                    // A zeroed IOKey would read as KEY.HALT, whose value is 0, so every slot is
                    // set to KEY.NONE (-1) to mean "no key assigned".
                    Key[index].KeyCode = KEY.NONE;
                }
                LimitPosition = new IOLimitPosition();
                LimitSpeed = new IOLimitSpeed();
                LimitLoad = new IOLimitLoad();
            }
        }

        /// <summary>
        /// One entry of Machine.MainMenu: a test number and an internal short visibility flag
        /// exposed as Visible.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct MainMenu
        {
            public int TestNo;
            internal short internVisible;

            public bool Visible
            {
                get { return internVisible != 0; }
                set { internVisible = (short)(value ? 1 : 0); }
            }
        }

        /// <summary>
        /// Pack=1 machine setup exchanged whole with InternalRdMachine and InternalWrMachine and
        /// serialized by XmlMachineFiler under the root element name Machine.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        [XmlRoot("Machine")]
        public struct Machine
        {
            public MachineDef MDef;
            /// <summary>
            /// SizeConst fixes each native array length, but XmlSerializer ignores MarshalAs. A
            /// Machine loaded from XML must therefore still carry arrays of MAX.MC, MAX.CTRL,
            /// MAX.OC, MAX.BIT and MAX_MAIN_MENU entries before it is passed to native code.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX.MC)]
            [XmlArray]
            [XmlArrayItem(typeof(SenDef))]
            public SenDef[] SDef;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX.CTRL)]
            [XmlArray]
            [XmlArrayItem(typeof(CtrlSenDef))]
            public CtrlSenDef[] CSDef;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX.CTRL)]
            [XmlArray]
            [XmlArrayItem(typeof(CtrlSenDef))]
            public CtrlSenDef[] CSDefHigh;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX.OC)]
            [XmlArray]
            [XmlArrayItem(typeof(OutChaDef))]
            public OutChaDef[] ODef;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX.BIT)]
            [XmlArray]
            [XmlArrayItem(typeof(BitDef))]
            public BitDef[] BDef;
            public IOSignals IOSignals;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_MAIN_MENU)]
            [XmlArray]
            [XmlArrayItem(typeof(MainMenu))]
            public MainMenu[] MainMenu;

            /// <summary>
            /// Allocates every top-level array at its SizeConst length; the short argument is
            /// ignored.
            /// </summary>
            public Machine(short zero)
            {
                MDef = new MachineDef();
                SDef = new SenDef[MAX.MC];
                CSDef = new CtrlSenDef[MAX.CTRL];
                CSDefHigh = new CtrlSenDef[MAX.CTRL];
                ODef = new OutChaDef[MAX.OC];
                for (int index = 0; index < MAX.OC; index++)
                {
                    // OutChaDef is a struct whose nested Mc2OutputDef arrays default to null, so
                    // both point arrays are allocated for each of the MAX.OC channels.
                    ODef[index].Mc2Output.SensorPoint = new double[MC2OUT_MAX];
                    ODef[index].Mc2Output.OutputPoint = new double[MC2OUT_MAX];
                }
                BDef = new BitDef[MAX.BIT];
                this.IOSignals = new IOSignals(0);
                this.MainMenu = new MainMenu[MAX_MAIN_MENU];
                // Only the first menu entry starts visible; the others keep the zero flag and read
                // as hidden.
                this.MainMenu[0].Visible = true;
            }
        }

        /// <summary>
        /// Writes and reads one Machine per file as XML. The XmlSerializer is built once per filer
        /// instance and reused, because constructing one is comparatively expensive.
        /// </summary>
        public class XmlMachineFiler
        {
            private XmlSerializer SerializerObj = new XmlSerializer(typeof(Machine));

            public void SerializeObject(string filename, Machine machine)
            {
                // StreamWriter(string) creates the file or overwrites an existing one and writes
                // UTF-8.
                using (TextWriter writer = new StreamWriter(filename))
                {
                    SerializerObj.Serialize(writer, machine);
                }
            }

            public Machine DeSerializeObject(string filename)
            {
                Machine machine;
                TextReader reader = new StreamReader(filename);
                // Prohibiting DTDs and clearing the resolver means the reader processes no
                // document type definition and fetches no external resources while loading.
                // CloseInput closes the file with the XML reader, also when loading throws.
                var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null, CloseInput = true };
                using (var xmlReader = XmlReader.Create(reader, settings))
                {
                    // Array lengths come from the XML content, not from the SizeConst values, and
                    // bool properties such as SenDef.CtrlChannel restore their short fields
                    // through their setters.
                    machine = (Machine)SerializerObj.Deserialize(xmlReader);
                }
                reader.Close();
                return machine;
            }
        }

        /// <summary>
        /// Holds one scale factor per measuring channel in the InternalUserScale the native scale
        /// calls take; public code reaches it only through the indexer.
        /// </summary>
        public class UserScale
        {
            internal InternalUserScale Internal;

            public UserScale()
            {
                Internal = new InternalUserScale();
                Internal.Scale = new double[MAX.MC];
                for (int index = 0; index < MAX.MC; index++)
                {
                    // Every factor starts at 1.0, so an untouched entry leaves its channel
                    // unscaled.
                    Internal.Scale[index] = 1.0;
                }
            }

            /// <summary>
            /// Indexes by the SENSOR value cast to short, so SENSOR_S maps to 0 and SENSOR_15 to
            /// 15. SENSOR_DP is -1, outside the array, and throws IndexOutOfRangeException.
            /// </summary>
            public double this[SENSOR Sensor]
            {
                get { return Internal.Scale[(short)Sensor]; }
                set { Internal.Scale[(short)Sensor] = value; }
            }
        }

        /// <summary>
        /// Managed form of InternalOnSynchronizeData: Sample is an array of nData LinkData entries
        /// instead of a raw pointer, and DoPError stays a plain int rather than ERR.
        /// </summary>
        public struct OnSynchronizeData
        {
            public int DoPError;
            public int nData;
            public LinkData[] Sample;
            public double Occupied;

            public OnSynchronizeData(int nData)
            {
                DoPError = 0;
                this.nData = nData;
                Sample = new LinkData[nData];
                Occupied = 0.0;
            }
        }

        /// <summary>
        /// An enum's underlying type is part of every native layout that uses it: a short enum
        /// field takes 2 bytes and an int one 4. Changing ": short" to ": int", or the reverse,
        /// moves every later field of the structs that contain it.
        /// </summary>
        public enum ABS_CODE : short
        {
            BINARY = 0,
            GRAY = 1,
        }

        public enum ACTION : short
        {
            HALT = 0,
            HALT_A = 1,
            POS = 2,
            POS_A = 3,
            XPCONT = 4,
            STOP = 5,
            NOACTION = 6,
            SETOL = 7,
            SHALT = 8,
            UP = 9,
            DOWN = 10,
            DRIVE_OFF = 11,
        }

        public enum BIN : short
        {
            BIN_0 = 0,
            BIN_1 = 1,
            BIN_2 = 2,
            BIN_3 = 3,
            BIN_4 = 4,
            BIN_5 = 5,
            BIN_6 = 6,
            BIN_7 = 7,
            BIN_8 = 8,
            BIN_9 = 9,
        }

        public enum BIT_NUMBER : short
        {
            Bit_0 = 0,
            Bit_1 = 1,
            Bit_2 = 2,
            Bit_3 = 3,
            Bit_4 = 4,
            Bit_5 = 5,
            Bit_6 = 6,
            Bit_7 = 7,
            Bit_8 = 8,
            Bit_9 = 9,
            Bit_10 = 10,
            Bit_11 = 11,
            Bit_12 = 12,
            Bit_13 = 13,
            Bit_14 = 14,
            Bit_15 = 15,
        }

        public enum BOUT : short
        {
            BOUT_0 = 0,
            BOUT_1 = 1,
            BOUT_2 = 2,
            BOUT_3 = 3,
            BOUT_4 = 4,
            BOUT_5 = 5,
            BOUT_6 = 6,
            BOUT_7 = 7,
            BOUT_8 = 8,
            BOUT_9 = 9,
        }

        /// <summary>
        /// Pack=1 bit-device definition of three shorts (6 bytes); Machine holds MAX.BIT of them.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct BitDef
        {
            public CONNECTOR Connector;
            public short OutInitValue;
            public short OutWriteProtect;
        }

        /// <summary>
        /// ID0 to ID9 name single checks; ID_ALL (0xFFFF) and NOCLEAR (0x8000) lie far outside that
        /// range, and NOCLEAR's one bit is also set within ID_ALL.
        /// </summary>
        public enum CHK_ID : int
        {
            ID0 = 0,
            ID1 = 1,
            ID2 = 2,
            ID3 = 3,
            ID4 = 4,
            ID5 = 5,
            ID6 = 6,
            ID7 = 7,
            ID8 = 8,
            ID9 = 9,
            ID_ALL = 0xFFFF,
            NOCLEAR = 0x8000,
        }

        public enum CHK_MODE : int
        {
            BELOW = 0,
            ABOVE = 1,
            PERCENT_MAX = 2,
            PERCENT_MIN = 3,
            ABS_MAX = 4,
            ABS_MIN = 5,
        }

        public enum CMC_ID : int
        {
            S1PlusS2_half = 0,
            S1MinusS2 = 1,
            S1PlusS2PlusS3_third = 2,
            S1PlusS2PlusS3 = 3,
            S1PlusS2 = 4,
            StiffnessCorrection = 5,
            SensorCorrection = 6,
            ExtendedFormula = 7,
            S1PlusS2PlusS3PlusS4_quarter = 7,
            F_S1PlusS2PlusS3PlusS4 = 8,
        }

        /// <summary>
        /// Each member shares its number with the ERR member of the same name prefixed CMD_, for
        /// example PAR 1003 and ERR.CMD_PAR 1003, so OnCommandError.ErrorNumber cast to ERR keeps
        /// its name.
        /// </summary>
        public enum CMD_EERROR : short
        {
            NOERROR = 0,
            PARCORR = 1001,
            PAR = 1003,
            XMOVE = 1004,
            INITSEQ = 1005,
            NOTINIT = 1006,
            DIR = 1007,
            TMP = 1008,
            RUNTIME = 1009,
            INTERN = 1010,
            MEM = 1011,
            CST = 1012,
            NIM = 1013,
            MSGNO = 2001,
            VERSION = 2003,
            OPEN = 2004,
            MEMORY = 2005,
        }

        /// <summary>
        /// DWND and MESSAGE are separate bits, so both together are 3.
        /// </summary>
        [Flags]
        public enum CMD_MODE : int
        {
            DWND = 1,
            MESSAGE = 2,
        }

        public enum CMD_OPERATION : int
        {
            DISCARD = 0,
            START = 1,
        }

        /// <summary>
        /// The B, C and D variants of a connector are its A value plus 64, 128 and 192: X21A 21,
        /// X21B 85, X21C 149, X21D 213.
        /// </summary>
        public enum CONNECTOR : short
        {
            NON = 0,
            X1 = 1,
            X2 = 2,
            X3 = 3,
            X4 = 4,
            X5 = 5,
            X7 = 7,
            X10 = 10,
            X14 = 14,
            X21A = 21,
            X21B = 85,
            X21C = 149,
            X21D = 213,
            X22A = 22,
            X22B = 86,
            X22C = 150,
            X22D = 214,
            X23A = 23,
            X23B = 87,
            X23C = 151,
            X23D = 215,
            X24A = 24,
            X24B = 88,
            X24C = 152,
            X24D = 216,
            X25A = 25,
            X25B = 89,
            X25C = 153,
            X25D = 217,
            X26A = 26,
            X26B = 90,
            X26C = 154,
            X26D = 218,
            X27A = 27,
            X27B = 91,
            X27C = 155,
            X27D = 219,
            X28A = 28,
            X28B = 92,
            X28C = 156,
            X28D = 220,
            X36A = 36,
            X36B = 100,
            X37A = 37,
            X37B = 101,
            X38A = 38,
            X38B = 102,
            X39A = 39,
            X39B = 103,
            X40A = 40,
            X40B = 104,
            X40C = 168,
            X40D = 232,
            X61A = 61,
            X61B = 125,
            X61C = 189,
            X61D = 253,
            X62A = 62,
            X62B = 126,
            X62C = 190,
            X62D = 254,
            X63A = 63,
        }

        /// <summary>
        /// Control channel numbers 0 to 15, matching the MAX.CTRL length of the CSDef arrays; POS,
        /// LOAD and EXTENSION share values 0 to 2 with SENSOR_S, SENSOR_F and SENSOR_E.
        /// </summary>
        public enum CTRL : short
        {
            POS = 0,
            LOAD = 1,
            EXTENSION = 2,
            SENSOR_3 = 3,
            SENSOR_4 = 4,
            SENSOR_5 = 5,
            SENSOR_6 = 6,
            SENSOR_7 = 7,
            SENSOR_8 = 8,
            SENSOR_9 = 9,
            SENSOR_10 = 10,
            SENSOR_11 = 11,
            SENSOR_12 = 12,
            SENSOR_13 = 13,
            SENSOR_14 = 14,
            SENSOR_15 = 15,
        }

        /// <summary>
        /// Flag bits start at 0x0010; the low four bits carry no named flag here. E_ACTIVE is
        /// 0x8000, so a short state word with that bit set is negative until widened without sign
        /// extension.
        /// </summary>
        [Flags]
        public enum CTRL1 : int
        {
            HALT = 0x0010,
            DOWN = 0x0020,
            UP = 0x0040,
            MOVE = 0x0080,
            READY = 0x0100,
            FREE = 0x0200,
            INIT_E = 0x0400,
            SFTSET = 0x0800,
            SYNCINPUT = 0x1000,
            SYNCHWAIT = 0x2000,
            SLAVE = 0x4000,
            E_ACTIVE = 0x8000,
        }

        [Flags]
        public enum CTRL2 : int
        {
            CYCLES_ACTIVE = 0x0400,
            HIGH_PRESSURE = 0x0800,
            CALIBRATION = 0x1000,
            ERROR = 0x8000,
        }

        public enum CTRL_ON_MODE : short
        {
            NO_CONTROL = 0,
            CONTROL = 1,
        }

        public enum CTRL_STRUCTURE : short
        {
            SPINDLE = 0,
            HYDRAULIC = 1,
            OPENLOOP = 3,
            SPINDLE_SP = 6,
        }

        /// <summary>
        /// Has no StructLayout attribute, but a C# struct is sequential with default packing
        /// anyway. The eleven doubles fill offsets 0 to 87, DevReaction sits at 88, and six padding
        /// bytes follow so that DestinationWnd starts at 96.
        /// </summary>
        public struct CtrlParameter
        {
            public double PosP;
            public double PosI;
            public double PosD;
            public double SpeedP;
            public double SpeedI;
            public double SpeedD;
            public double SpeedFFP;
            public double PosDelay;
            public double Acceleration;
            public double Speed;
            public double Deviation;
            public short DevReaction;
            public double DestinationWnd;
            public double DestinationTime;
            public double UpperSoftEnd;
            public double LowerSoftEnd;
            public short SoftEndReaktion;
            public double MinAcceleration;
            public double MaxAcceleration;
            public double MinDeceleration;
            public double MaxDeceleration;
            public double MinSpeed;
            public double MaxSpeed;
            public double Deadband;
            public short PercentP;
            public double DitherFrequency;
            public double DitherAmplitude;
        }

        public enum DEBUG : int
        {
            MSG = 0,
            MSG_DATA = 1,
        }

        public enum DESTMODE : int
        {
            APPROACH = 0,
            DEST_POSITION = 1,
            DEST_MAINTAIN = 2,
        }

        public enum DEVIATION_REACT : short
        {
            STATUS = 0,
            STOP = 1,
        }

        /// <summary>
        /// Each member is one bit of a 16-bit status word, so several can be set at once and tested
        /// with a bitwise AND.
        /// </summary>
        [Flags]
        public enum DIIN1 : int
        {
            DrvIntfErr = 0x0001,
            UpStop = 0x0002,
            DownStop = 0x0004,
            CtrlEnable = 0x0008,
            MoveEnable = 0x0010,
            EDCon = 0x0020,
            EstopExt = 0x0040,
            LEDR = 0x0080,
            DrvIntfOutpErrGND = 0x0100,
            EstopRMC = 0x0200,
            EDMErr = 0x0400,
            DrvIntfWatchdogErr = 0x0800,
            IntCtrlEnableR = 0x1000,
            CMDon = 0x2000,
            DrvIntfComErr = 0x4000,
            DrvBoxOutpErrGND = 0x8000,
        }

        [Flags]
        public enum DIIN2 : int
        {
            EstopUpDown = 0x0001,
            EDCstdby = 0x0002,
            DrvIntfOutpErr = 0x0004,
            DrvBoxOutpErr = 0x0008,
            SupEstopErr = 0x0010,
            EstopRMCErr = 0x0020,
            EstopExtErr = 0x0040,
            EstopUpDownErr = 0x0080,
            EDConErr = 0x0100,
            CMDonErr = 0x0200,
            EstopAppR = 0x0400,
            BrakeOpenR = 0x0800,
            BypassR = 0x1000,
            EDCrdyR = 0x4000,
            CMDrdyR = 0x8000,
        }

        [Flags]
        public enum DIOUT : int
        {
            EstopApp = 0x0001,
            AVF = 0x0002,
            BrakeOpen = 0x0004,
            ClrUpDnStop = 0x0010,
            DrvIntfOn = 0x0020,
            DrvIntfOff = 0x0040,
            AVF_INT = 0x0080,
            CtrlBlocked = 0x0100,
            DrvIntfReset = 0x0200,
            Bypass = 0x0400,
            EDCrdy = 0x0800,
            IntCtrlEnable = 0x1000,
        }

        public enum DYN_BIMODAL : int
        {
            CTRL_OFF = 0,
            ARITHMETIC_MEAN_VALUE = 1,
            MEAN_VALUE = 2,
            MIN_VALUE = 3,
            MAX_VALUE = 4,
            AMPLITUDE_OFFSET_VAR = 5,
            AMPLITUDE_OFFSET_CONST = 6,
        }

        public enum DYN_PEAKCTRL : int
        {
            NONE = 0,
            ONE = 1,
            TWO = 2,
            FOUR = 4,
            EIGHT = 8,
            SIXTEEN = 16,
        }

        public enum DYN_SUPERPOS : int
        {
            OFF = 0,
            ON = 1,
        }

        public enum DYN_SWEEP : int
        {
            OFF = 0,
            LINEAR = 1,
            LOGARITHMIC = 2,
            LINEAR_START_END = 3,
            LOGARITHMIC_START_END = 4,
        }

        public enum DYN_WAVEFORM : int
        {
            COSINE = 0,
            TRIANGLE = 1,
            RECTANGLE = 2,
            SAW_TOOTH = 3,
            WAVEFORM_SAW_TOOTH_INV = 4,
            PULSE = 5,
        }

        /// <summary>
        /// Pack=8 sample layout: Sensor fills bytes 0 to 127 (16 doubles indexed by SENSOR 0 to
        /// 15), Command through Time follow at 128 to 159, and the three ints end at 171. Four
        /// padding bytes then put CmdFrequency at 176. The three arrays must have their SizeConst
        /// lengths.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 8)]
        public struct Data
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX.MC, ArraySubType = UnmanagedType.R8)]
            public double[] Sensor;
            public double Command;
            public double Feedback;
            public double Output;
            public double Time;
            public int Cycles;
            public int BlockCycles;
            public int BlockLine;
            public double CmdFrequency;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX.BIT, ArraySubType = UnmanagedType.I2)]
            public short[] BitIn;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX.BIT, ArraySubType = UnmanagedType.I2)]
            public short[] BitOut;
            public short BitOutErrorHigh;
            public short BitOutErrorLow;
            public short InSignals;
            public short OutSignals;
            public short CtrlState1;
            public short CtrlState2;
            public short UpperLimits;
            public short LowerLimits;
            public short ActiveCtrl;
            public short UpperSft;
            public short LowerSft;
            public short SensorConnected;
            public short SensorKeyPressed;
            public short DrvIntfStateIn1;
            public short DrvIntfStateIn2;
            public short DrvIntfStateOut;
            public short SafetyState;
            public int ModuleError;
        }

        /// <summary>
        /// Pack=1 and Unicode: the ints and doubles pack without gaps, NominalVoltage holds
        /// MAX_NOMV doubles inline, and Name is 80 UTF-16 characters at the end.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
        public struct DriveInfo
        {
            public int ID;
            public int Revision;
            public int SerNr;
            public double NominalCurrent;
            public double MinCurrent;
            public double MaxCurrent;
            public double MaxCurrentTime;
            public int NominalVoltageCount;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_NOMV, ArraySubType = UnmanagedType.R8)]
            public double[] NominalVoltage;
            public double MaxPower;
            public double FeedbackPower;
            public double MinDither;
            public double MaxDither;
            public double CurrentControllerCycle;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = DRIVEINFO_NAME_LEN)]
            [Microsoft.VisualBasic.VBFixedString(DRIVEINFO_NAME_LEN)]
            public string Name;
        }

        /// <summary>
        /// Status codes returned by the native calls and reported in message structs. The 0x4001
        /// and 0x8001 ranges sit apart from the small codes and from the CMD_ block that mirrors
        /// CMD_EERROR.
        /// </summary>
        public enum ERR : int
        {
            NOERROR = 0,
            SYNC = 2,
            TIMEOUT = 3,
            NOFNC = 4,
            VERSION = 5,
            INIT = 6,
            PARAMETER = 7,
            RTE_UNHANDLED = 9,
            CMD_PARCORR = 1001,
            CMD_PAR = 1003,
            CMD_XMOVE = 1004,
            CMD_INITSEQ = 1005,
            CMD_NOTINIT = 1006,
            CMD_DIR = 1007,
            CMD_TMP = 1008,
            CMD_RUNTIME = 1009,
            CMD_INTERN = 1010,
            CMD_MEM = 1011,
            CMD_CST = 1012,
            CMD_NIM = 1013,
            CMD_MSGNO = 2001,
            CMD_VERSION = 2003,
            CMD_OPEN = 2004,
            CMD_MEMORY = 2005,
            PARMS = 0x4001,
            ZERODIV = 0x4002,
            OVFLOW = 0x4003,
            NIN = 0x4004,
            NODATA = 0x8001,
            NOBUFFER = 0x8002,
            OFFLINE = 0x8003,
            HANDLE = 0x8004,
            MSGSIZE = 0x8005,
            NOMEM = 0x8007,
            BADPORT = 0x8008,
            OPEN = 0x800A,
            HARDWARE = 0x800B,
            NOTOPEN = 0x800C,
            PORTLIMIT = 0x800D,
            NOTIMER = 0x800E,
            NODRIVER = 0x800F,
            NOTHREAD = 0x8010,
            BADOS = 0x8011,
            THUNK = 0x8012,
            /// <summary>
            /// Reserved by this wrapper: RdPortInfo and IgnoreTcpIpNIC return it for any caught
            /// managed exception, and the private CheckApi returns it from its catch block.
            /// </summary>
            INTERNAL = int.MaxValue,
        }

        public enum EXT : int
        {
            POSITION = 0,
            SPEED_BIPOLAR = 1,
            SPEED_POSITIVE = 2,
            SPEED_NEGATIVE = 3,
            POS_UP_DOWN = 4,
            SPEED_UP_DOWN = 5,
            SPEED_UP = 6,
            SPEED_DOWN = 7,
            POS_OPENLOOP = 8,
        }

        /// <summary>
        /// One bit per input signal; 0x0020 carries no name here.
        /// </summary>
        [Flags]
        public enum IN_SIG : int
        {
            ESTOP = 0x0001,
            ESTOP_DRIVING_FREE = 0x0002,
            UPPER_LIMIT_SWITCH = 0x0004,
            LOWER_LIMIT_SWITCH = 0x0008,
            DRIVE_NOT_READY = 0x0010,
            SHALT = 0x0040,
            REFSWITCH_X_HEAD = 0x0080,
            ENABLE_LIMIT_POS = 0x0100,
            ENABLE_LIMIT_SPEED = 0x0200,
            ENABLE_LIMIT_LOAD = 0x0400,
            IO_SHALT_UPPER = 0x0800,
            IO_SHALT_LOWER = 0x1000,
            CPU_EMERGENCY_OFF = 0x2000,
            ESTOP_UP_DOWN = 0x4000,
        }

        /// <summary>
        /// The IO blocks share a Pack=1 shape of mode, BIN device and BIT_NUMBER (all shorts),
        /// followed by type-specific doubles or fields, so field order must match the native struct
        /// exactly.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct IOExt
        {
            public IO_EXT_MODE Mode;
            public BIN BitDevice;
            public BIT_NUMBER BitNo;
            public double IOTime;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct IOFixedXHead
        {
            public IO_FIXED_XHEAD_MODE Mode;
            public BIN BitDevice;
            public BIT_NUMBER BitNo;
            public double IOTime;
        }

        /// <summary>
        /// Unlike the other IO blocks, adds a SENSOR limit channel and two limit doubles after the
        /// bit fields.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct IOGrip
        {
            public IO_GRIP_MODE Mode;
            public BIN BitDevice;
            public BIT_NUMBER BitNo;
            public SENSOR LimitSensorNo;
            public double LimitMax;
            public double LimitMin;
        }

        /// <summary>
        /// Pack=1 entry of IOSignals.Key: KeyCode is int-based (4 bytes), followed by three shorts.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct IOKey
        {
            public KEY KeyCode;
            public BIN BitDevice;
            public short KeyMask;
            public short LedMask;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct IOLimitLoad
        {
            public IO_LIMIT_MODE Mode;
            public BIN BitDevice;
            public BIT_NUMBER BitNo;
            public double LoadMax;
            public double LoadMin;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct IOLimitPosition
        {
            public IO_LIMIT_MODE Mode;
            public BIN BitDevice;
            public BIT_NUMBER BitNo;
            public double PositionMax;
            public double PositionMin;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct IOLimitSpeed
        {
            public IO_LIMIT_MODE Mode;
            public BIN BitDevice;
            public BIT_NUMBER BitNo;
            public double SpeedMax;
            public double SpeedMin;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct IOMisc
        {
            public IO_MISC_BITIN_MODE BitInMode;
            public BIN BitInDevice;
            public BIT_NUMBER BitInNo;
            public IO_MISC_BITOUT_MODE BitOutMode;
            public BOUT BitOutDevice;
            public BIT_NUMBER BitOutNo;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct IOSHalt
        {
            public IO_SHALT_MODE Mode;
            public BIN BitDevice;
            public BIT_NUMBER BitNo;
        }

        /// <summary>
        /// UPPER 1 and LOWER 2 are separate bits, so BOTH 3 equals UPPER | LOWER; IO_GRIP uses the
        /// same numbering.
        /// </summary>
        public enum IO_EXT : int
        {
            UPPER = 1,
            LOWER = 2,
            BOTH = 3,
        }

        public enum IO_EXT_ACTION : int
        {
            OPEN = 1,
            CLOSE = 2,
        }

        public enum IO_EXT_MODE : short
        {
            OFF = 0,
            ENABLED = 1,
        }

        public enum IO_FIXED_XHEAD_MODE : short
        {
            OFF = 0,
            ENABLED = 1,
        }

        public enum IO_GRIP : int
        {
            UPPER = 1,
            LOWER = 2,
            BOTH = 3,
        }

        /// <summary>
        /// Actions are single bits (1, 2, 4, 8), so OPEN and CLOSE each combine bit-wise with
        /// either high-pressure bit.
        /// </summary>
        public enum IO_GRIP_ACTION : int
        {
            OPEN = 1,
            CLOSE = 2,
            HIGH_PRESSURE1 = 4,
            HIGH_PRESSURE2 = 8,
        }

        public enum IO_GRIP_MODE : short
        {
            OFF = 0,
            TANSPARENT = 1,
            LIMIT_CTRL = 2,
            LIMIT_CTRL_INVERTED = 3,
        }

        public enum IO_HIGH_PRESSURE_MODE : short
        {
            OFF = 0,
            ENABLED = 1,
        }

        public enum IO_LIMIT_MODE : short
        {
            OFF = 0,
            ENABLED = 1,
        }

        public enum IO_MISC_BITIN_MODE : short
        {
            OFF = 0,
            ON = 1,
        }

        public enum IO_MISC_BITOUT_MODE : short
        {
            OFF = 0,
            ENABLED = 1,
        }

        public enum IO_SHALT_MODE : short
        {
            OFF = 0,
            ENABLED = 1,
            ENABLED_INVERTED = 2,
        }

        [Flags]
        public enum IO_SIGNAL_IN : short
        {
            MACHINE1 = 0,
            MACHINE2 = 1,
            MACHINE3 = 2,
            MACHINE4 = 3,
            MACHINE5 = 4,
            MACHINE6 = 5,
            MACHINE7 = 6,
            MACHINE8 = 7,
        }

        [Flags]
        public enum IO_SIGNAL_IN_EXT : short
        {
            UPPER_OPENED = 1,
            LOWER_OPENED = 2,
            UPPER_CLOSED = 4,
            LOWER_CLOSED = 8,
        }

        [Flags]
        public enum IO_SIGNAL_IN_FIXED_XHEAD : short
        {
            UNLOCKED = 1,
        }

        [Flags]
        public enum IO_SIGNAL_IN_GRIP : short
        {
            CONNECTED = 1,
            UPPER_OPENED = 2,
            LOWER_OPENED = 4,
            UPPER_CLOSED = 8,
            LOWER_CLOSED = 16,
        }

        [Flags]
        public enum IO_SIGNAL_IN_HIGH_PRESSURE : short
        {
            HIGH_PRESSURE = 1,
            HIGH_PRESSURE_OK = 2,
            LOW_PRESSURE = 4,
        }

        [Flags]
        public enum IO_SIGNAL_IN_MISC : short
        {
            TEMPERATURE1 = 1,
            TEMPERATURE2 = 2,
            OIL_LEVEL = 4,
            OIL_FILTER = 8,
            POWER_FAIL = 16,
        }

        [Flags]
        public enum IO_SIGNAL_IN_SHALT : short
        {
            UPPER = 1,
            LOWER = 2,
        }

        [Flags]
        public enum IO_SIGNAL_OUT_EXT : short
        {
            UPPER_OPEN = 1,
            LOWER_OPEN = 2,
            UPPER_CLOSE = 4,
            LOWER_CLOSE = 8,
        }

        [Flags]
        public enum IO_SIGNAL_OUT_FIXED_XHEAD : short
        {
            UNLOCK = 1,
            XHEAD_UP = 2,
            DOWN = 4,
        }

        [Flags]
        public enum IO_SIGNAL_OUT_GRIP : short
        {
            OPEN_ENABLE = 1,
            UPPER_OPEN = 2,
            LOWER_OPEN = 4,
            UPPER_CLOSE = 8,
            LOWER_CLOSE = 16,
        }

        [Flags]
        public enum IO_SIGNAL_OUT_HIGH_PRESSURE : short
        {
            HIGH_PRESSURE = 1,
            HIGH_PRESSURE_OK = 2,
            LOW_PRESSURE = 4,
            LOW_PRESSURE_OK = 8,
        }

        [Flags]
        public enum IO_SIGNAL_OUT_MISC : short
        {
            CAL = 1,
            NO_SENSOR_LIMIT = 2,
        }

        /// <summary>
        /// Native-facing callback signatures: each receives the link handle, the message struct by
        /// reference and the IntPtr given at registration. The public *Hdlr delegates take an
        /// object parameter instead and no handle.
        /// </summary>
        internal delegate int InternalOnCheckMsgHdlr(IntPtr DoPEHdl, ref OnCheckMsg OnCheckMsg, IntPtr Parameter);
        internal delegate int InternalOnCommandErrorHdlr(IntPtr DoPEHdl, ref OnCommandError OnCommandError, IntPtr Parameter);

        /// <summary>
        /// Pack=8 layout of the native block: DoPError at 0, nData at 4, the Data pointer at 8, and
        /// Occupied at 16. On a 32-bit process the 4-byte pointer is followed by 4 padding bytes,
        /// so Occupied stays at 16 in both cases.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 8)]
        internal struct InternalOnDataBlock
        {
            public ERR DoPError;
            public int nData;
            public IntPtr Data;
            public double Occupied;
        }

        internal delegate int InternalOnDataBlockHdlr(IntPtr DoPEHdl, ref InternalOnDataBlock OnDataBlock, IntPtr Parameter);
        internal delegate int InternalOnDebugMsgHdlr(IntPtr DoPEHdl, ref OnDebugMsg OnDebugMsg, IntPtr Parameter);
        internal delegate int InternalOnIoSHaltMsgHdlr(IntPtr DoPEHdl, ref OnIoSHaltMsg OnIoSHaltMsg, IntPtr Parameter);
        internal delegate int InternalOnKeyMsgHdlr(IntPtr DoPEHdl, ref OnKeyMsg OnKeyMsg, IntPtr Parameter);
        internal delegate int InternalOnLPosMsgHdlr(IntPtr DoPEHdl, ref OnPosMsg OnPosMsg, IntPtr Parameter);
        /// <summary>
        /// The line state arrives by value as LineState rather than through a struct.
        /// </summary>
        internal delegate int InternalOnLineHdlr(IntPtr DoPEHdl, LineState OnLine, IntPtr Parameter);
        internal delegate int InternalOnOffsCMsgHdlr(IntPtr DoPEHdl, ref OnOffsCMsg OnOffsCMsg, IntPtr Parameter);
        /// <summary>
        /// OnMessageLost arrives as a plain int by value.
        /// </summary>
        internal delegate int InternalOnOverflowHdlr(IntPtr DoPEHdl, int OnMessageLost, IntPtr Parameter);
        internal delegate int InternalOnPosMsgHdlr(IntPtr DoPEHdl, ref OnPosMsg OnPosMsg, IntPtr Parameter);
        internal delegate int InternalOnRefSignalMsgHdlr(IntPtr DoPEHdl, ref OnRefSignalMsg OnRefSignalMsg, IntPtr Parameter);
        internal delegate int InternalOnRmcEventHdlr(IntPtr DoPEHdl, ref OnRmcEvent OnRmcEvent, IntPtr Parameter);
        internal delegate int InternalOnRuntimeErrorHdlr(IntPtr DoPEHdl, ref OnRuntimeError OnRuntimeError, IntPtr Parameter);
        internal delegate int InternalOnSensorMsgHdlr(IntPtr DoPEHdl, ref OnSensorMsg OnSensorMsg, IntPtr Parameter);
        internal delegate int InternalOnSftMsgHdlr(IntPtr DoPEHdl, ref OnSftMsg OnSftMsg, IntPtr Parameter);

        /// <summary>
        /// Same Pack=8 shape as InternalOnDataBlock, with an int status instead of ERR and a raw
        /// Sample pointer.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 8)]
        internal struct InternalOnSynchronizeData
        {
            public int DoPError;
            public int nData;
            public IntPtr Sample;
            public double Occupied;
        }

        /// <summary>
        /// These two callbacks carry no link handle, matching their handle-free registration
        /// externs.
        /// </summary>
        internal delegate int InternalOnSynchronizeDataHdlr(ref InternalOnSynchronizeData OnSynchronizeData, IntPtr Parameter);
        internal delegate int InternalOnSynchronizeDataOverflowHdlr(IntPtr Parameter);
        internal delegate int InternalOnSystemMsgHdlr(IntPtr DoPEHdl, ref OnSystemMsg OnSystemMsg, IntPtr Parameter);
        internal delegate int InternalOnTPosMsgHdlr(IntPtr DoPEHdl, ref OnPosMsg OnPosMsg, IntPtr Parameter);

        /// <summary>
        /// Pack=8 and Unicode, so the embedded PortInfo and ModuleInfo strings are UTF-16.
        /// OpenLinkInfo wraps one of these per link.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 8, CharSet = CharSet.Unicode)]
        internal struct InternalOpenLinkInfo
        {
            internal IntPtr DoPEHdl;
            internal int PortType;
            internal PortInfo PortInfo;
            internal ModuleInfo ModuleInfo;
        }

        /// <summary>
        /// A raw block of SenUsrDataLen bytes marshaled inline.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        internal struct InternalSensorUserData
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = SenUsrDataLen, ArraySubType = UnmanagedType.U1)]
            internal byte[] Data;
        }

        /// <summary>
        /// Pack=1 array of MAX.MC doubles (128 bytes); UserScale fills it with 1.0 and exposes it
        /// by SENSOR.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        internal struct InternalUserScale
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX.MC, ArraySubType = UnmanagedType.R8)]
            internal double[] Scale;
        }

        /// <summary>
        /// Key codes 0 to 63; NONE (-1) marks an unassigned key, as set in the IOSignals
        /// constructor. The same numbers appear in LED.
        /// </summary>
        public enum KEY : int
        {
            NONE = -1,
            HALT = 0,
            UP = 1,
            DOWN = 2,
            DPOTI = 3,
            F1 = 4,
            F2 = 5,
            F3 = 6,
            ON = 7,
            TEST = 8,
            UPR_GRIP_OPEN = 9,
            UPR_GRIP_CLOSE = 10,
            LWR_GRIP_OPEN = 11,
            LWR_GRIP_CLOSE = 12,
            EXTMETER_OPEN = 13,
            EXTMETER_CLOSE = 14,
            FIXED_XHEAD_UP = 15,
            FIXED_XHEAD_DOWN = 16,
            DPOTI_CONTROL = 17,
            BF1 = 18,
            BF2 = 19,
            BF3 = 20,
            HIGH_PRESSURE = 21,
            LOW_PRESSURE = 22,
            OFF = 23,
            UP_FAST = 24,
            DOWN_FAST = 25,
            TEST_STOP = 26,
            TEST_RETURN = 27,
            TEST_HALT_CONTINUE = 28,
            reserved1D = 29,
            reserved1E = 30,
            reserved1F = 31,
            reserved20 = 32,
            CTRL_SENSOR_3 = 33,
            CTRL_SENSOR_4 = 34,
            CTRL_SENSOR_5 = 35,
            CTRL_SENSOR_6 = 36,
            CTRL_SENSOR_7 = 37,
            CTRL_SENSOR_8 = 38,
            CTRL_SENSOR_9 = 39,
            CTRL_SENSOR_10 = 40,
            CTRL_SENSOR_11 = 41,
            CTRL_SENSOR_12 = 42,
            CTRL_SENSOR_13 = 43,
            CTRL_SENSOR_14 = 44,
            CTRL_SENSOR_15 = 45,
            DP = 46,
            SIGN = 47,
            NUM_0 = 48,
            NUM_1 = 49,
            NUM_2 = 50,
            NUM_3 = 51,
            NUM_4 = 52,
            NUM_5 = 53,
            NUM_6 = 54,
            NUM_7 = 55,
            NUM_8 = 56,
            NUM_9 = 57,
            CTRL_POS = 58,
            CTRL_LOAD = 59,
            CTRL_EXTENSION = 60,
            reserved3D = 61,
            LINK = 62,
            CONNECT = 63,
        }

        public enum KEYBOARD_STATE : int
        {
            IDLE = 0,
            LINKED = 1,
            LOCKED = 2,
        }

        /// <summary>
        /// OEM key codes continue after 63, numbering the 16 extra keys 64 to 79.
        /// </summary>
        public enum KEY_OEM : int
        {
            OEM0 = 64,
            OEM1 = 65,
            OEM2 = 66,
            OEM3 = 67,
            OEM4 = 68,
            OEM5 = 69,
            OEM6 = 70,
            OEM7 = 71,
            OEM8 = 72,
            OEM9 = 73,
            OEMA = 74,
            OEMB = 75,
            OEMC = 76,
            OEMD = 77,
            OEME = 78,
            OEMF = 79,
        }

        /// <summary>
        /// Pack=1 and Unicode, so Name is 15 UTF-16 characters; InternalRdKeyboardInfo takes a raw
        /// pointer, so callers marshal this struct themselves.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
        public struct KeyboardInfo
        {
            public RMC_ID RmcID;
            public int MajorVersion;
            public int MinorVersion;
            public int xMax;
            public int yMax;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = KEYBOARDINFO_NAME_LEN)]
            [Microsoft.VisualBasic.VBFixedString(KEYBOARDINFO_NAME_LEN)]
            public string Name;
        }

        public enum LANGUAGE : int
        {
            ENGLISH = 0,
            GERMAN = 1,
            USER1 = 2,
            USER2 = 3,
        }

        /// <summary>
        /// Mirrors KEY member for member, so a key and its LED share the same code.
        /// </summary>
        public enum LED : int
        {
            NONE = -1,
            HALT = 0,
            UP = 1,
            DOWN = 2,
            DPOTI = 3,
            F1 = 4,
            F2 = 5,
            F3 = 6,
            ON = 7,
            TEST = 8,
            UPR_GRIP_OPEN = 9,
            UPR_GRIP_CLOSE = 10,
            LWR_GRIP_OPEN = 11,
            LWR_GRIP_CLOSE = 12,
            EXTMETER_OPEN = 13,
            EXTMETER_CLOSE = 14,
            FIXED_XHEAD_UP = 15,
            FIXED_XHEAD_DOWN = 16,
            DPOTI_CONTROL = 17,
            BF1 = 18,
            BF2 = 19,
            BF3 = 20,
            HIGH_PRESSURE = 21,
            LOW_PRESSURE = 22,
            OFF = 23,
            UP_FAST = 24,
            DOWN_FAST = 25,
            TEST_STOP = 26,
            TEST_RETURN = 27,
            TEST_HALT_CONTINUE = 28,
            reserved1D = 29,
            reserved1E = 30,
            reserved1F = 31,
            reserved20 = 32,
            CTRL_SENSOR_3 = 33,
            CTRL_SENSOR_4 = 34,
            CTRL_SENSOR_5 = 35,
            CTRL_SENSOR_6 = 36,
            CTRL_SENSOR_7 = 37,
            CTRL_SENSOR_8 = 38,
            CTRL_SENSOR_9 = 39,
            CTRL_SENSOR_10 = 40,
            CTRL_SENSOR_11 = 41,
            CTRL_SENSOR_12 = 42,
            CTRL_SENSOR_13 = 43,
            CTRL_SENSOR_14 = 44,
            CTRL_SENSOR_15 = 45,
            DP = 46,
            SIGN = 47,
            NUM_0 = 48,
            NUM_1 = 49,
            NUM_2 = 50,
            NUM_3 = 51,
            NUM_4 = 52,
            NUM_5 = 53,
            NUM_6 = 54,
            NUM_7 = 55,
            NUM_8 = 56,
            NUM_9 = 57,
            CTRL_POS = 58,
            CTRL_LOAD = 59,
            CTRL_EXTENSION = 60,
            reserved3D = 61,
            LINK = 62,
            CONNECT = 63,
        }

        public enum LED_OEM : int
        {
            OEM0 = 64,
            OEM1 = 65,
            OEM2 = 66,
            OEM3 = 67,
            OEM4 = 68,
            OEM5 = 69,
            OEM6 = 70,
            OEM7 = 71,
            OEM8 = 72,
            OEM9 = 73,
            OEMA = 74,
            OEMB = 75,
            OEMC = 76,
            OEMD = 77,
            OEME = 78,
            OEMF = 79,
        }

        public enum LIMITMODE : int
        {
            ABSOLUTE = 0,
            RELATIVE = 1,
            NOT_ACTIVE = 2,
        }

        public enum LIMIT_CTRL_REACT : short
        {
            STATE = 0,
            DRIVE_OFF = 1,
            SHALT = 2,
        }

        public enum LIMIT_SWITCH_TYPE : short
        {
            SINGLE = 0,
            UPPER_LOWER = 1,
        }

        /// <summary>
        /// Four fixed 30-character Unicode names, one per LANGUAGE member ENGLISH, GERMAN, USER1
        /// and USER2.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
        public struct LanguageInfo
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = LANGINFO_NAME_LEN)]
            [Microsoft.VisualBasic.VBFixedString(LANGINFO_NAME_LEN)]
            public string Name0;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = LANGINFO_NAME_LEN)]
            [Microsoft.VisualBasic.VBFixedString(LANGINFO_NAME_LEN)]
            public string Name1;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = LANGINFO_NAME_LEN)]
            [Microsoft.VisualBasic.VBFixedString(LANGINFO_NAME_LEN)]
            public string Name2;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = LANGINFO_NAME_LEN)]
            [Microsoft.VisualBasic.VBFixedString(LANGINFO_NAME_LEN)]
            public string Name3;
        }

        /// <summary>
        /// One linearisation pair of two doubles (16 bytes, no padding).
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct LinVal
        {
            public double MeasValue;
            public double RefValue;
        }

        public enum LineState : int
        {
            OFFLINE = 0,
            ONLINE = 1,
            RESTART = 2,
        }

        /// <summary>
        /// Pairs a link handle with one Data sample; OnSynchronizeData holds an array of these.
        /// </summary>
        public struct LinkData
        {
            public IntPtr DoPEHdl;
            public Data Data;
        }

        /// <summary>
        /// Numbers 1 to 8, while MACHINE_NUMBER also has MACHINE_0; cast with care between them.
        /// </summary>
        public enum MACHINES : short
        {
            MACHINE1 = 1,
            MACHINE2 = 2,
            MACHINE3 = 3,
            MACHINE4 = 4,
            MACHINE5 = 5,
            MACHINE6 = 6,
            MACHINE7 = 7,
            MACHINE8 = 8,
        }

        public enum MACHINE_NO_IO : short
        {
            OFF = 0,
            IN = 1,
        }

        public enum MACHINE_NUMBER : short
        {
            MACHINE_0 = 0,
            MACHINE_1 = 1,
            MACHINE_2 = 2,
            MACHINE_3 = 3,
            MACHINE_4 = 4,
            MACHINE_5 = 5,
            MACHINE_6 = 6,
            MACHINE_7 = 7,
            MACHINE_8 = 8,
        }

        /// <summary>
        /// Short constants so they can serve both as MarshalAs SizeConst values and as array
        /// lengths; MC and CTRL are 16, which the SENSOR and CTRL enums index.
        /// </summary>
        public struct MAX
        {
            public const short MC = 16;
            public const short OC = 16;
            public const short BIT = 10;
            public const short CTRL = 16;
            public const short MACHINE = 8;
            public const short MODULE = 32;
            public const short KEYBOARDS = 4;
        }

        public enum MC2OUT_MODE : short
        {
            OFF = 0,
            TWO_POINTS = 1,
            THREE_POINTS = 2,
        }

        /// <summary>
        /// BIT_15 is written as -32768 because 0x8000 does not fit a positive short; each member is
        /// one bit, so a combination is a bitwise OR.
        /// </summary>
        [Flags]
        public enum MCBIT : short
        {
            BIT_S = 0x0001,
            BIT_F = 0x0002,
            BIT_E = 0x0004,
            BIT_D = 0x0008,
            BIT_4 = 0x0010,
            BIT_5 = 0x0020,
            BIT_6 = 0x0040,
            BIT_7 = 0x0080,
            BIT_8 = 0x0100,
            BIT_9 = 0x0200,
            BIT_10 = 0x0400,
            BIT_11 = 0x0800,
            BIT_12 = 0x1000,
            BIT_13 = 0x2000,
            BIT_14 = 0x4000,
            BIT_15 = -32768,
        }

        public enum MC_TYPE : short
        {
            ABSOLUT_MB = 0,
            ABSOLUT_OB = 1,
            INTGR = 2,
        }

        public enum MODSTAT : int
        {
            OK = 0,
            HWFAIL = 3,
            NOMODULE = 6,
            NODRIVER = 9,
            REMOTE = 10,
            SWFAIL = 0xFFFF,
        }

        public enum MOVE : int
        {
            HALT = 0,
            UP = 1,
            DOWN = 2,
        }

        /// <summary>
        /// Pack=1 and Unicode: the doubles and short enums pack without gaps, and Info is 41 UTF-16
        /// characters at the end of the struct.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
        public struct MachineDef
        {
            public double SystemTime;
            public CTRL_STRUCTURE CtrlStructure;
            public double DataTransmissionRate;
            public TEST_MODE Mode;
            public XHEAD_DIRECTION XheadDir;
            public double EncXheadRatio;
            public XHEAD_INITIAL_MODE XheadInitialMode;
            public double XheadInitialValue;
            public double BrakeOpen;
            public double BrakeClose;
            public double PistonArea;
            public double LoadMax;
            public double Load100;
            public double Stiffness;
            public CTRL_ON_MODE CtrlOnMode;
            public double FixValue;
            public double InitValue;
            public double ReturnValue;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = INFO_TEXT_LEN)]
            [Microsoft.VisualBasic.VBFixedString(INFO_TEXT_LEN)]
            public string Info;
        }

        /// <summary>
        /// Both point arrays must have MC2OUT_MAX entries when marshaled; the Machine constructor
        /// allocates them for every output channel.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct Mc2OutputDef
        {
            public MC2OUT_MODE Mode;
            public SENSOR SensorNo;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MC2OUT_MAX, ArraySubType = UnmanagedType.R8)]
            public double[] SensorPoint;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MC2OUT_MAX, ArraySubType = UnmanagedType.R8)]
            public double[] OutputPoint;
        }

        /// <summary>
        /// Pack=1 and Unicode; Status is MODSTAT, an int-based enum (4 bytes), placed just before
        /// the 80-character Name.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
        public struct ModuleInfo
        {
            public int ID;
            public int Revision;
            public int DeviceID;
            public int FunctionID;
            public int SerNr;
            public MODSTAT Status;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MODINFO_NAME_LEN)]
            [Microsoft.VisualBasic.VBFixedString(MODINFO_NAME_LEN)]
            public string Name;
        }

        public enum OFFFLINE_ACTION : int
        {
            DO_NOTHING = 0,
            USE_INIT_VALUE = 1,
            USE_VALUE = 2,
        }

        public enum OFFLINE_ACTION : short
        {
            DO_NOTHING = 0,
            USE_INIT_VALUE = 1,
            USE_VALUE = 2,
        }

        public enum OPTIMIZE : short
        {
            COSINE = 0,
            TRIANGLE = 1,
            RECTANGLE = 2,
        }

        public enum OUT : short
        {
            COMMAND = 0,
            OUT_1 = 1,
            OUT_2 = 2,
            OUT_3 = 3,
            OUT_4 = 4,
            OUT_5 = 5,
            OUT_6 = 6,
            OUT_7 = 7,
            OUT_8 = 8,
            OUT_9 = 9,
            OUT_10 = 10,
            OUT_11 = 11,
            OUT_12 = 12,
            OUT_13 = 13,
            OUT_14 = 14,
            OUT_15 = 15,
        }

        public enum OUT_SIGNAL : short
        {
            A_B = 0,
            PULSE_SIGN = 1,
            UP_DOWN = 2,
            ANALOGUE = 3,
            DC_MOTOR = 4,
            DC_LINEAR_MOTOR = 5,
        }

        [Flags]
        public enum O_SIG : int
        {
            SOFTWARE_READY = 0x0001,
            DRIVE_ENABLE = 0x0002,
            BRAKE_RELEASE = 0x0004,
            E_MOVE = 0x0008,
            BYPASS = 0x0010,
            MC_LIMIT = 0x0020,
            ON_RELAY = 0x0080,
            INTERNAL_DRIVE_ENABLE = 0x0200,
            READY_TO_MOVE = 0x0400,
            EDC_READY = 0x0800,
            DRIVE_OFF = 0x1000,
            OUT_LIMIT_POS = 0x2000,
            OUT_LIMIT_SPEED = 0x4000,
            OUT_LIMIT_LOAD = 0x8000,
        }

        /// <summary>
        /// Public callback shapes: each takes the message by reference and an object parameter,
        /// with no link handle.
        /// </summary>
        public delegate int OnCheckMsgHdlr(ref OnCheckMsg OnCheckMsg, object Parameter);

        /// <summary>
        /// Pack=8 has no effect here because the largest field is a short: the three shorts give a
        /// 6-byte struct aligned to 2.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 8)]
        public struct OnCommandError
        {
            public short CommandNumber;
            public CMD_EERROR ErrorNumber;
            public short usTAN;
        }

        public delegate int OnCommandErrorHdlr(ref OnCommandError OnCommandError, object Parameter);

        /// <summary>
        /// One sample as the native data callback delivers it; Pack=8 keeps Data's doubles aligned
        /// after the 4-byte DoPError.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 8)]
        public struct OnData
        {
            public ERR DoPError;
            public Data Data;
            public double Occupied;
        }

        public delegate int OnDataBlockHdlr(ref OnDataBlock OnDataBlock, object Parameter);
        public delegate int OnDataHdlr(ref OnData OnData, object Parameter);

        /// <summary>
        /// No CharSet is given, so Text marshals as an ANSI buffer of DEBUG_MSG_TEXT_LEN bytes;
        /// MsgType is an int-based enum.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 8)]
        public struct OnDebugMsg
        {
            public ERR DoPError;
            public DEBUG MsgType;
            public double Time;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = DEBUG_MSG_TEXT_LEN)]
            [Microsoft.VisualBasic.VBFixedString(DEBUG_MSG_TEXT_LEN)]
            public string Text;
        }

        public delegate int OnDebugMsgHdlr(ref OnDebugMsg OnDebugMsg, object Parameter);

        /// <summary>
        /// Upper is a raw short flag here, with no bool wrapper; the layout matches OnSftMsg field
        /// for field.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 8)]
        public struct OnIoSHaltMsg
        {
            public ERR DoPError;
            public short Upper;
            public double Time;
            public CTRL Control;
            public double Position;
            public short usTAN;
        }

        public delegate int OnIoSHaltMsgHdlr(ref OnIoSHaltMsg OnIoSHaltMsg, object Parameter);

        /// <summary>
        /// No StructLayout attribute: C# default sequential layout with default packing applies,
        /// and Keys is a 64-bit long as in OnRmcEvent.
        /// </summary>
        public struct OnKeyMsg
        {
            public ERR DoPError;
            public double Time;
            public long Keys;
            public long NewKeys;
            public long GoneKeys;
            public short OemKeys;
            public short NewOemKeys;
            public short GoneOemKeys;
            public short usTAN;
        }

        public delegate int OnKeyMsgHdlr(ref OnKeyMsg OnKeyMsg, object Parameter);
        public delegate int OnLPosMsgHdlr(ref OnPosMsg OnPosMsg, object Parameter);
        public delegate int OnLineHdlr(LineState OnLine, object Parameter);

        [StructLayout(LayoutKind.Sequential, Pack = 8)]
        public struct OnOffsCMsg
        {
            public ERR DoPError;
            public double Time;
            public double Offset;
            public short usTAN;
        }

        public delegate int OnOffsCMsgHdlr(ref OnOffsCMsg OnOffsCMsg, object Parameter);
        public delegate int OnOverflowHdlr(int OnMessageLost, object Parameter);
        public delegate int OnPosMsgHdlr(ref OnPosMsg OnPosMsg, object Parameter);

        [StructLayout(LayoutKind.Sequential, Pack = 8)]
        public struct OnRefSignalMsg
        {
            public ERR DoPError;
            public double Time;
            public SENSOR SensorNo;
            public double Position;
            public short usTAN;
        }

        public delegate int OnRefSignalMsgHdlr(ref OnRefSignalMsg OnRefSignalMsg, object Parameter);

        /// <summary>
        /// Six 64-bit masks, 48 bytes with no padding; InternalRmcState fills the same struct.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 8)]
        public struct OnRmcEvent
        {
            public long Keys;
            public long NewKeys;
            public long GoneKeys;
            public long Leds;
            public long NewLeds;
            public long GoneLeds;
        }

        public delegate int OnRmcEventHdlr(ref OnRmcEvent OnRmcEvent, object Parameter);

        /// <summary>
        /// ErrorNumber is short-based RTE, and Device, Bits and usTAN are shorts; Pack=8 aligns
        /// Time to offset 8.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 8)]
        public struct OnRuntimeError
        {
            public ERR DoPError;
            public RTE ErrorNumber;
            public double Time;
            public short Device;
            public short Bits;
            public short usTAN;
        }

        public delegate int OnRuntimeErrorHdlr(ref OnRuntimeError OnRuntimeError, object Parameter);

        /// <summary>
        /// Data is a byte array of SENSOR_MSG_LEN + 1 entries; Length is a separate short field,
        /// and the bytes are not decoded as a string here.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 8)]
        public struct OnSensorMsg
        {
            public ERR DoPError;
            public double Time;
            public SENSOR SensorNo;
            public short Length;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = SENSOR_MSG_LEN + 1, ArraySubType = UnmanagedType.U1)]
            public byte[] Data;
            public short usTAN;
        }

        public delegate int OnSensorMsgHdlr(ref OnSensorMsg OnSensorMsg, object Parameter);

        [StructLayout(LayoutKind.Sequential, Pack = 8)]
        public struct OnSftMsg
        {
            public ERR DoPError;
            public short Upper;
            public double Time;
            public CTRL Control;
            public double Position;
            public short usTAN;
        }

        public delegate int OnSftMsgHdlr(ref OnSftMsg OnSftMsg, object Parameter);
        public delegate int OnSynchronizeDataHdlr(ref OnSynchronizeData SynchronizeData, object Parameter);
        public delegate int OnSynchronizeDataOverflowHdlr(object Parameter);

        /// <summary>
        /// Unicode, so Text takes 880 bytes; MsgNumber is the int-based SYSTEM_MSG.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 8, CharSet = CharSet.Unicode)]
        public struct OnSystemMsg
        {
            public ERR DoPError;
            public SYSTEM_MSG MsgNumber;
            public double Time;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = SYSTEM_MSG_TEXT_LEN)]
            [Microsoft.VisualBasic.VBFixedString(SYSTEM_MSG_TEXT_LEN)]
            public string Text;
        }

        public delegate int OnSystemMsgHdlr(ref OnSystemMsg OnSystemMsg, object Parameter);
        public delegate int OnTPosMsgHdlr(ref OnPosMsg OnPosMsg, object Parameter);

        /// <summary>
        /// Names the two open paths, InternalOpenDeviceID and InternalOpenFunctionID.
        /// </summary>
        public enum OpenBy : int
        {
            DeviceId = 0,
            FunctionId = 1,
        }

        /// <summary>
        /// Pack=1 output channel definition; the nested Mc2Output brings two ByValArrays that must
        /// be allocated before marshaling.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct OutChaDef
        {
            public CONNECTOR Connector;
            public SIGN Sign;
            public double MaxValue;
            public double MinValue;
            public double InitValue;
            public double Offset;
            public Mc2OutputDef Mc2Output;
            public OUT_SIGNAL Signal;
            public double SignalFrequency;
            public double PaVoltage;
            public double PaCurrent;
            public double MaxCurrTime;
            public int CurrentP;
            public short CurrentI;
            public short CurrentD;
        }

        /// <summary>
        /// Passed as an int, the first argument of InternalPcCmd and InternalCalculatePcCmd.
        /// </summary>
        public enum PC_CMD_EXECUTE : int
        {
            LAST = 0,
            APPEND = 1,
            PAUSE = 2,
            CONTINUE = 3,
            TERMINATE = 4,
        }

        public enum PC_CMD_MODE : int
        {
            POS = 0,
            POS_LINEAR = 1,
            POS_COSINE = 2,
        }

        public enum PEAK_VALUE : int
        {
            OFF = 0,
            MIN = 1,
            MAX = 2,
        }

        /// <summary>
        /// Two doubles and nothing else, which makes arrays of it blittable and lets InternalPcCmd
        /// pin them instead of copying.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct PcCmdData
        {
            public double Time;
            public double StimulationSignal;
        }

        /// <summary>
        /// Port kinds as separate bits, 0x100 and 0x200, passed as int by RdPortInfo.
        /// </summary>
        public enum Port : int
        {
            USB = 0x100,
            LAN = 0x200,
        }

        /// <summary>
        /// Pack=8 and Unicode: Ix at 0, Name in bytes 4 to 163, PortType at 164, and the 6-byte
        /// NicMAC at 168. The struct is padded to 176 bytes because its largest field is a 4-byte
        /// int.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 8, CharSet = CharSet.Unicode)]
        public struct PortInfo
        {
            public int Ix;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = PORTNAMELEN)]
            [Microsoft.VisualBasic.VBFixedString(PORTNAMELEN)]
            public string Name;
            public int PortType;
            public Mac NicMAC;
        }

        public enum REACT : short
        {
            STATUS = 0,
            ACTION = 1,
        }

        public enum REFMARK : short
        {
            NON = 0,
            ONE = 1,
            DISTCODE = 2,
        }

        public enum REFSIG_MODE : short
        {
            NON = 0,
            ON = 1,
            ONCE = 2,
        }

        public enum REFSIG_TARE : short
        {
            NON = 0,
            TARE = 1,
        }

        public enum RMC_ACTIVE_MODE : short
        {
            MULTI = 0,
            SINGLE = 1,
        }

        public enum RMC_ID : int
        {
            IO = 6,
            i1 = 9,
            i7 = 10,
            i6 = 12,
        }

        public enum RTE : short
        {
            EMOVE_END = 104,
            CTRL_DEVIATION = 105,
            DRIVE_OFF = 201,
            E_MOVE_RQ = 202,
            UPPER_LIMIT_SWITCH = 203,
            LOWER_LIMIT_SWITCH = 204,
            STOP = 205,
            DF_KEY = 206,
            SHALT = 207,
            UPPER_LIMIT = 301,
            LOWER_LIMIT = 302,
            ERROR_UNHANDLED = 999,
        }

        /// <summary>
        /// Measuring channels 0 to 15 index the Data.Sensor and UserScale arrays; SENSOR_DP is -1
        /// and indexes neither.
        /// </summary>
        public enum SENSOR : short
        {
            SENSOR_S = 0,
            SENSOR_F = 1,
            SENSOR_E = 2,
            SENSOR_3 = 3,
            SENSOR_4 = 4,
            SENSOR_5 = 5,
            SENSOR_6 = 6,
            SENSOR_7 = 7,
            SENSOR_8 = 8,
            SENSOR_9 = 9,
            SENSOR_10 = 10,
            SENSOR_11 = 11,
            SENSOR_12 = 12,
            SENSOR_13 = 13,
            SENSOR_14 = 14,
            SENSOR_15 = 15,
            SENSOR_DP = -1,
        }

        /// <summary>
        /// NOTOK is 0, so it cannot be tested with a bitwise AND; it means that none of the other
        /// bits is set.
        /// </summary>
        [Flags]
        public enum SENSOR_STATE : short
        {
            NOTOK = 0,
            OK = 1,
            ACTIVE = 2,
            INIT = 4,
        }

        public enum SEN_CLASS : short
        {
            UNDEF = 0,
            ANALOGUE = 1,
            INC = 2,
            ABS = 3,
        }

        /// <summary>
        /// The serial sensor enums occupy separate bit ranges: PORT values 2 to 6 use bits 1 and 2,
        /// STOPBIT bit 4, SPEED bits 5 to 8, PROTOCOL bits 9 to 12, PARITY bits 13 and 14, and
        /// DATABIT bit 15. OR-ing one member of each therefore keeps the fields apart.
        /// </summary>
        public enum SERSEN_DATABIT : short
        {
            SEVEN = 0,
            EIGHT = -32768,
        }

        public enum SERSEN_ENDCHAR : short
        {
            NO = 0,
            ONE = 1,
            ONE_OR_TWO = 2,
            ONE_AND_TWO = 3,
            ONE_PLUS1 = 4,
        }

        public enum SERSEN_PARITY : short
        {
            NO = 0,
            ODD = 0x2000,
            EVEN = 0x4000,
        }

        public enum SERSEN_PORT : short
        {
            DEBUG = 0,
            COM1 = 2,
            COM2 = 4,
            COM3 = 6,
        }

        public enum SERSEN_PROTOCOL : short
        {
            NOPROTOCOL = 0,
            DOLIPROTOCOL = 0x0200,
            EUROTHERM = 0x0400,
            GRADO = 0x0600,
            AI_808 = 0x0800,
            MODBUS_EUROTHERM = 0x0A00,
            MODBUS_GRADO = 0x0C00,
            MODBUS_SHIMANDEN = 0x0E00,
            MODBUS_AZBIL = 0x1000,
        }

        public enum SERSEN_SET_PROTOCOL : short
        {
            PROTOCOL = 0,
            TRANSPARENT = 1,
        }

        public enum SERSEN_SET_VALUE : short
        {
            COMMAND = 0,
            FEEDBACK = 1,
        }

        public enum SERSEN_SIGN : short
        {
            POSITIVE = 0,
            NEGATIVE = 1,
        }

        /// <summary>
        /// Rates step by 32 from 0, so the index of a rate shifted left by 5 gives its value, for
        /// example BAUD_9600 = 7 × 32 = 224.
        /// </summary>
        public enum SERSEN_SPEED : short
        {
            BAUD_110 = 0,
            BAUD_150 = 32,
            BAUD_300 = 64,
            BAUD_600 = 96,
            BAUD_1200 = 128,
            BAUD_2400 = 160,
            BAUD_4800 = 192,
            BAUD_9600 = 224,
            BAUD_19200 = 256,
            BAUD_38400 = 288,
            BAUD_57600 = 320,
            BAUD_115200 = 352,
            BAUD_230400 = 384,
            BAUD_460800 = 416,
            BAUD_921600 = 448,
        }

        public enum SERSEN_STOPBIT : short
        {
            ONE = 0,
            TWO = 16,
        }

        public enum SETTIME_MODE : short
        {
            IMMEDIATE = 0,
            MOVE_START = 1,
            FIRST_CYCLE = 2,
        }

        public enum SIGN : short
        {
            NOT_INVERTED = 0,
            INVERTED = 1,
        }

        public enum SIG_ABS : short
        {
            TTL = 0,
            LINE = 1,
        }

        public enum SIG_ANALOGUE : short
        {
            STRAINGAUGE = 0,
            LVDT = 1,
            DC = 2,
        }

        public enum SIG_INC : short
        {
            TTL = 0,
            LINE = 1,
            SINE11uA = 2,
            SINE1V = 3,
        }

        public enum SSI_CODE : int
        {
            BINARY = 0,
            GRAY = 1,
        }

        public enum SSM : short
        {
            DISCARD = 0,
            SYNCMOVE = 1,
            SYSTEMTIME = 2,
        }

        public enum STOP : short
        {
            DISABLE = 0,
            DRIVE_OFF = 1,
            SHALT = 2,
        }

        public enum SYNC_OPTION : short
        {
            Disabled = 0,
            Master = 1,
            Slave = 2,
        }

        /// <summary>
        /// Codes are grouped by hundreds in line with the name prefixes: SYSEEP_ 101xx, INIT_
        /// 102xx, SEN_ 103xx, OC_ 104xx, BIN and BOUT 105xx and 106xx, IO_ 107xx to 108xx, and
        /// LANGUAGE_ 109xx.
        /// </summary>
        public enum SYSTEM_MSG : int
        {
            NOERROR = 0,
            UNKNOWN = 10000,
            POWERAMP_ERROR = 10001,
            DRIVE_ERROR = 10002,
            DRIVE_NOTREADY = 10003,
            DRIVE_RELEASE = 10004,
            UPPER_SENLIMIT = 10005,
            LOWER_SENLIMIT = 10006,
            LIMITSWITCH = 10007,
            DEVIATION = 10008,
            NODIGIPOTI = 10009,
            NORMC = 10010,
            EMERGENCY_OFF = 10011,
            NOMEMORY = 10012,
            SYSEEP_CRC = 10100,
            SYSEEP_NOBLOCK = 10101,
            SYSEEP_BLOCKLENGTH = 10102,
            SYSEEP_NOMEMORY = 10103,
            SYSEEP_BIOSNOFUNC = 10104,
            SYSEEP_BIOSNODEVICE = 10105,
            SYSEEP_BIOSPARA = 10106,
            SYSEEP_BIOSREAD = 10107,
            SYSEEP_BIOSWRITE = 10108,
            SYSEEP_BIOSREENT = 10109,
            USB_DISK_MISSING = 10110,
            USB_DISK_FULL = 10111,
            INIT_ENDDEV = 10200,
            INIT_ENDINI = 10201,
            INIT_SYSTIME = 10202,
            INIT_DATA_TRANSMISSION_RATE = 10204,
            INIT_MAINBOARD = 10207,
            INIT_MODULE_ERROR = 10208,
            INIT_CTRL = 10209,
            INIT_SYSTIME_USB = 10210,
            INIT_SYSTIME_SENSORS = 10211,
            SEN_EEP_NOTFOUND = 10300,
            SEN_EEP_BCC = 10301,
            SEN_EEP_CLASS = 10302,
            SEN_NOTFOUND = 10303,
            SEN_INITBYTE = 10304,
            SEN_INIT = 10305,
            SEN_PARA = 10306,
            SEN_CORR = 10307,
            SEN_MCINTEGR = 10308,
            SEN_CTRLINTEGR = 10309,
            SEN_LIMIT = 10310,
            SEN_NOMINALACC = 10311,
            SEN_NOMINALSPEED = 10312,
            SEN_POS_CTRL = 10313,
            SEN_SPEED_CTRL = 10314,
            SEN_BIOS = 10315,
            SEN_OFFSET = 10316,
            SEN_SCALE = 10317,
            SEN_DITHER_FREQ = 10318,
            SEN_DITHER_AMPL = 10319,
            DITHER_INIT = 10320,
            OC_EEP_NOTFOUND = 10400,
            OC_EEP_BCC = 10401,
            OC_EEP_CLASS = 10402,
            OC_INIT = 10403,
            OC_VOLTAGE = 10404,
            OC_CURRENT = 10405,
            OC_POWER = 10406,
            OC_PARA = 10407,
            OC_MAX_CURR_TIME = 10408,
            OC_CURRENT_CTRL = 10412,
            OC_MC2OUTPUT = 10413,
            OC_MC2OUTPUT_MODE = 10414,
            BIN_INIT = 10500,
            BOUT_INIT = 10600,
            IO_GRIP_MODE = 10710,
            IO_GRIP_BIT = 10711,
            IO_GRIP_OC = 10713,
            IO_GRIP_LIMIT = 10714,
            IO_EXT_MODE = 10730,
            IO_EXT_BIT = 10731,
            IO_FIXED_XHEAD_MODE = 10740,
            IO_FIXED_XHEAD_BIT = 10741,
            IO_HIGH_PRESSURE_MODE = 10750,
            IO_HIGH_PRESSURE_BIT = 10751,
            IO_HIGH_PRESSURE_OC = 10753,
            IO_MISC_MODE = 10780,
            IO_MISC_BIT = 10781,
            IO_MISC_TEMPERATURE1 = 10790,
            IO_MISC_TEMPERATURE2 = 10791,
            IO_MISC_OIL_LEVEL = 10792,
            IO_MISC_OIL_FILTER = 10793,
            IO_MISC_POWER_FAIL = 10794,
            IO_LIMIT_POS_MODE = 10820,
            IO_LIMIT_POS_BIT = 10821,
            IO_LIMIT_SPEED_MODE = 10830,
            IO_LIMIT_SPEED_BIT = 10831,
            IO_LIMIT_LOAD_MODE = 10840,
            IO_LIMIT_LOAD_BIT = 10841,
            IO_SHALT_MODE = 10850,
            IO_SHALT_BIT = 10851,
            LANGUAGE_READ = 10900,
            LANGUAGE_VERSION = 10901,
            LANGUAGE_SYNTAX = 10902,
        }

        /// <summary>
        /// Pack=1 gives PartNo at 0, Version at 2, SerNo at 3, Class at 7 and DatVersion at 9, for
        /// 10 bytes in all; the int sits at an odd offset because there is no padding.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct SensorHeaderData
        {
            public short PartNo;
            public byte Version;
            public int SerNo;
            public SEN_CLASS Class;
            public byte DatVersion;
        }

        /// <summary>
        /// Pack=1 incremental sensor data; the three SIG_INC fields and the REFMARK field are
        /// shorts, and the date fields at the end are ints.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct SensorIncData
        {
            public float Voltage1;
            public float Voltage2;
            public float Voltage3;
            public float Current1;
            public float Current2;
            public float Current3;
            public SIG_INC InputSignal;
            public SIG_INC OutputSignal;
            public short InterpolationFactor;
            public float MaxInputFreq;
            public float MaxOutputFreq;
            public TRANSDUCER TransducerType;
            public UNIT Unit;
            public double SignalPeriod;
            public double CorrFactor;
            public double MeasuringRange;
            public SIG_INC SignalType;
            public REFMARK ReferenceMark;
            public double FirstDistance;
            public double NominalDistance;
            public double Delta;
            public float LimitFrequency;
            public SIGN Sign;
            public byte NegLimit;
            public byte PosLimit;
            public int Day;
            public int Month;
            public int Year;
        }

        /// <summary>
        /// Pack=1 summary per sensor; SensorState is a short flag set, and BasicTare and Tare are
        /// reported separately, matching the two tare extern sets.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct SumSenInfo
        {
            public CONNECTOR Connector;
            public double NominalValue;
            public UNIT Unit;
            public double Offset;
            public double UpperLimit;
            public double LowerLimit;
            public SENSOR_STATE SensorState;
            public MC_TYPE McType;
            public double UpperSoftLimit;
            public double LowerSoftLimit;
            public REACT SoftLimitReaction;
            public double BasicTare;
            public double Tare;
            public double UserScale;
            public double McFilterTime;
            public double CtrlFilterTime;
            public double HwDelayTime;
            public double McDelayTime;
            public double McDelayTimeCorr;
        }

        public enum TEST_MODE : short
        {
            CONTROL = 0,
            NO_CONTROL = 1,
        }

        public enum TEST_NUMBER : short
        {
            PC_CONTROL = 10000,
            TENSION_COMPRESSION = 10001,
            TEAR = 10002,
            METAL_TENSION = 10003,
            CONCRETE_PRESSURE = 10004,
            CONCRETE_BENDING = 10005,
            CONCRETE_BRASILIAN = 10006,
            CONCRETE_CIRCEL_BENDING = 10007,
            CYCLES = 10008,
            EXTERNAL_COMMAND = 10009,
            CREEP = 10010,
            BLOCK_COMMAND = 10011,
            ADJUSTING = 10012,
            CALIBRATION = 10013,
            CLOSED_LOOP_SETUP = 10014,
            DRIVE_SETUP = 10015,
            PROTOCOL_SETUP = 10016,
            USER_SETUP = 10017,
        }

        public enum TRANSDUCER : short
        {
            LINEAR = 0,
            ROTARY = 1,
        }

        /// <summary>
        /// Unit codes are stored as shorts in the sensor structs; UNIT_NO is 0, so a zeroed struct
        /// reads as having no unit.
        /// </summary>
        public enum UNIT : short
        {
            UNIT_NO = 0,
            UNIT_DEGREE = 1,
            UNIT_DEGREE_SEC = 2,
            UNIT_DEGREE_SEC2 = 3,
            UNIT_METER = 4,
            UNIT_METER_SEC = 5,
            UNIT_METER_SEC2 = 6,
            UNIT_NEWTON = 7,
            UNIT_PASCAL = 8,
            UNIT_DEGREE_CELSIUS = 9,
            UNIT_VOLT = 10,
            UNIT_AMPERE = 11,
            UNIT_OHM = 12,
            UNIT_SEC = 13,
            UNIT_HERTZ = 14,
            UNIT_WATT = 15,
            UNIT_INC_REV = 16,
        }

        /// <summary>
        /// Pack=1 and Unicode: eight back-to-back fixed strings with no numeric fields, so each
        /// length constant directly shifts all later strings.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
        public struct VersionInfo
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = PEINTERFACE_LEN)]
            [Microsoft.VisualBasic.VBFixedString(PEINTERFACE_LEN)]
            public string PeInterface;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = APPLICATION_LEN)]
            [Microsoft.VisualBasic.VBFixedString(APPLICATION_LEN)]
            public string Application;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = SUBSY_LEN)]
            [Microsoft.VisualBasic.VBFixedString(SUBSY_LEN)]
            public string Subsy;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = BIOS_LEN)]
            [Microsoft.VisualBasic.VBFixedString(BIOS_LEN)]
            public string Bios;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = HWCTRL_LEN)]
            [Microsoft.VisualBasic.VBFixedString(HWCTRL_LEN)]
            public string HwCtrl;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = PEINTERFACEPC_LEN)]
            [Microsoft.VisualBasic.VBFixedString(PEINTERFACEPC_LEN)]
            public string PeInterfacePC;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = DPXVER_LEN)]
            [Microsoft.VisualBasic.VBFixedString(DPXVER_LEN)]
            public string DpxVer;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = SERIALNUMBER_LEN)]
            [Microsoft.VisualBasic.VBFixedString(SERIALNUMBER_LEN)]
            public string SerialNumber;
        }

        public enum XHEAD_DIRECTION : short
        {
            DOWN = 0,
            UP = 1,
        }

        public enum XHEAD_INITIAL_MODE : short
        {
            AUTOMATIC = 0,
            XHEAD_INITIAL_MODE_MANUAL = 1,
        }

        #endregion types
    }
}
