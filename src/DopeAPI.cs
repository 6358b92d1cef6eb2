using System;
using static Alvotro.DoPE.DoPE;
namespace Alvotro.DoPE
{
    /// <summary>
    /// Common base for this library's exceptions. ErrorMessage returns the same text as Message.
    /// </summary>
    [Serializable()]
    public class ExceptionBase : Exception
    {

        // Properties
        public string ErrorMessage => this.Message;



        // Constructor
        public ExceptionBase(string errorMessage, Exception innerException) : base(errorMessage, innerException)
        {
        }

        // Overloaded constructor
        public ExceptionBase(string errorMessage) 
            : base(errorMessage)
        {
        }
    }
    /// <summary>
    /// Carries an ERR code alongside the message. Only the three-argument constructor sets a
    /// specific code. ToString is overridden to return just the message, so it omits the stack
    /// trace, the inner exception and DoPEError.
    /// </summary>
    [CLSCompliant(true)]
    public class DoPEException : ExceptionBase
    {

        // Properties
        public ERR DoPEError => Error;
        /// <summary>
        /// Defaults to ERR.INTERNAL. Exceptions built with either shorter constructor therefore
        /// report INTERNAL through DoPEError.
        /// </summary>
        private ERR Error = ERR.INTERNAL;

        // Constructor
        public DoPEException(string errorMessage, ERR error, Exception innerException) : base(errorMessage, innerException)
        {
            // This is the only assignment after initialisation, so DoPEError is fixed once the
            // exception is constructed.
            Error = error;
        }

        // Overloaded constructor
        public DoPEException(string errorMessage, ERR error)
            : this(errorMessage, error, null)
        {
        }

        // Overloaded constructor
        public DoPEException(string errorMessage, Exception innerException) 
            : base(errorMessage, innerException)
        {
        }

        // Overloaded constructor
        public DoPEException(string errorMessage)
            : base(errorMessage)
        {
        }

        // Override ToString
        public override string ToString() => this.ErrorMessage;
    }



    /// <summary>Inline loop mode functions</summary>
    [CLSCompliant(true)]
    public class DoPEilc
    {
        /// <summary>
        /// Shared connection. Its DoPEHdl is read on every call rather than cached, so a handle
        /// changed on Edc takes effect at the next call. A null Edc makes every method here throw
        /// internally and return ERR.INTERNAL.
        /// </summary>
        private Edc Edc;



        // Constructor
        internal DoPEilc(Edc myEdc)
        {
            // The constructor is internal, so only this assembly creates these wrappers and binds
            // them to an Edc.
            this.Edc = myEdc;
        }

        /** <summary>Read inline command dynamic info</summary>
        @param Info[out] inline command dynamic info
        @returns 0 on success, <0 on error
        @bug No known bugs.
        ***/
        public ERR RdPcCmdInfo(ref PcCmdInfo Info)
        {
            // Every wrapper in these classes turns the native int into ERR and any thrown
            // exception into ERR.INTERNAL. Callers see failures only as return values, never as
            // exceptions.
            try
            {
                return (ERR)InternalRdPcCmdInfo(Edc.DoPEHdl, ref Info);
            }
            catch (Exception ex)
            {
                // ERR.INTERNAL here covers both a native internal error and a managed exception,
                // and the caller cannot tell them apart.
                return ERR.INTERNAL;
            }
        }

        /** <summary>Simple movement functions for inline command mode</summary>
         * Defines the filename and activates the calculated movement. 
	     * @param ExecutionMode Execution mode (final or preview)
	     * @param MoveCtrl Active control that executes inline command
	     * @param CmdMode Inline command mode
	     * @param SpeedToStart Maximal speed to start the movement
	     * @param Offset Offset of the Y-axis for the inline command (in mm for the active control)
	     * @param Scale Scale of the version (in mm for the active control)
	     * @param OffsetCtrl Offset of the others control axis (in mm for the slave control)
	     * @param FadeInTime Time for fade-in (in ms)
		 * @param FadeOutTime Time for fade-out (in ms)
         * @param Cycles Number of none exponential cycles
	     * @param Count Number of data blocks
	     * @param Data[] Fields of data block
	     * @param Tan[out] Return of the job number
         * @returns 0 on success, <0 on error
         * @see DoPE::InternalPcCmd()
         * @bug No known bugs.
        ***/
        public ERR PcCmd(PC_CMD_EXECUTE ExecutionMode, CTRL MoveCtrl, PC_CMD_MODE CmdMode, double SpeedToStart, double Offset, double Scale, double OffsetCtrl, double FadeInTime, double FadeOutTime, int Cycles, int Count, PcCmdData[] Data, ref short Tan)
        {
            try
            {
                // Count is passed separately from Data and is not checked against Data.Length
                // here. Tan receives the job number.
                return (ERR)InternalPcCmd(Edc.DoPEHdl, ExecutionMode, MoveCtrl, CmdMode, SpeedToStart, Offset, Scale, OffsetCtrl, FadeInTime, FadeOutTime, Cycles, Count, Data, ref Tan);
            }
            catch (Exception ex)
            {
                return ERR.INTERNAL;
            }
        }

        /** <summary>Simple movement functions for inline command mode</summary>
         * Defines the filename and activates the calculated movement. 
	     * @param MoveCtrl Active control that executes inline command
	     * @param CmdMode Inline command mode
	     * @param SpeedToStart Maximal speed to start the movement
	     * @param OffsetFile Offset of the Y-axis for the inline command (in mm for the active control)
		 * @param Scale Scale of the version (in mm for the active control)
	     * @param OffsetCtrl Offset of the others control axis (in mm for the slave control)
	     * @param FadeInTime Time for fade-in (in ms)
		 * @param FadeOutTime Time for fade-out (in ms)
		 * @param Cycles Number of none exponential cycles
	     * @param Column Column of the FileName we read data
	     * @param FileName inline command file name
	     * @param Tan[out] Return of the job number
         * @returns 0 on success, <0 on error
         * @see DoPE::InternalPcCmdFromFile()
         * @bug No known bugs.
        ***/
        public ERR PcCmdFromFile(CTRL MoveCtrl, PC_CMD_MODE CmdMode, double SpeedToStart, double OffsetFile, double Scale, double OffsetCtrl, double FadeInTime, double FadeOutTime, int Cycles, int Column, string FileName, ref short Tan)
        {
            try
            {
                // FileName and Column are forwarded without any check in managed code.
                return (ERR)InternalPcCmdFromFile(Edc.DoPEHdl, MoveCtrl, CmdMode, SpeedToStart, OffsetFile, Scale, OffsetCtrl, FadeInTime, FadeOutTime, Cycles, Column, FileName, ref Tan);
            }
            catch (Exception ex)
            {
                return ERR.INTERNAL;
            }
        }

        /** <summary>Computes Inline Command</summary>
         ** NOTE: Make sure you have disabled the TxPDO communication!
	     * @param ExecutionMode Execution mode (final or preview)
	     * @param CmdMode Inline command Mode
	     * @param Offset Offset of the Y-axis for the inline command (in mm for the active control)
	     * @param Scale Scale of the version (in mm for the active control)
	     * @param OffsetCtrl Offset of the others control axis (in mm for the slave control)
	     * @param FadeInTime Time for fade-in (in ms)
		 * @param FadeOutTime Time for fade-out (in ms)
         * @param Cycles Number of none exponential cycles
	     * @param InCount Max. number of data blocks given by InData
	     * @param InData[] Fields of data block
	     * @param SystemTime System Time
	     * @param OutCountMax Max. number of data blocks given by OutData
	     * @param OutCount[ref] Return of number of data blocks for the defined segment of the procedure/A
	     * @param OutData[out] Return of data block for the output file
         * @returns 0 on success, <0 on error
         * @see DoPE::InternalCalculatePcCmd()
         * @bug No known bugs.
        ***/
        public ERR CalculatePcCmd(PC_CMD_EXECUTE ExecutionMode, PC_CMD_MODE CmdMode, double Offset, double Scale, double OffsetCtrl, double FadeInTime, double FadeOutTime, int Cycles, int InCount, PcCmdData[] InData, double SystemTime, int OutCountMax, ref int OutCount, ref PcCmdData[] OutData)
        {
            IntPtr pOutData = IntPtr.Zero;
            try
            {
                // A zero capacity is rejected before any unmanaged memory is taken, so the native
                // call never gets an empty output block and OutData stays untouched.
                if (OutCountMax == 0) return ERR.PARAMETER;

                // Size is the marshaled size of one PcCmdData, which can differ from its managed
                // size. It is the stride between records in the native buffer.
                int Size = System.Runtime.InteropServices.Marshal.SizeOf(typeof(PcCmdData));
                // One unmanaged block holds OutCountMax records back to back. For example, if Size
                // were 40 bytes and OutCountMax 50, the block is 2000 bytes and record i starts at
                // byte i * 40.
                pOutData = System.Runtime.InteropServices.Marshal.AllocHGlobal(Size * OutCountMax);

                // OutCountMax tells the native call how many records the block can hold. OutCount
                // comes back as the number it actually wrote.
                ERR Err = (ERR)InternalCalculatePcCmd(Edc.DoPEHdl, ExecutionMode, CmdMode, Offset, Scale, OffsetCtrl, FadeInTime, FadeOutTime, Cycles, InCount, InData, SystemTime, OutCountMax, ref OutCount, pOutData);

                // Source walks the block while pOutData keeps the start address that FreeHGlobal
                // needs.
                IntPtr Source = pOutData;
                // Records are copied whatever Err holds, using the OutCount the native call left.
                // OutData is never reallocated here, so the caller must pass an array with at
                // least OutCount elements. A shorter or null array makes the copy throw, and the
                // method then returns ERR.INTERNAL instead of Err.
                for (int i = 0; i < OutCount; i++)
                {

                    // PtrToStructure builds a new managed PcCmdData from the bytes at Source. Each
                    // OutData element is therefore a copy that stays valid after the block is
                    // freed.
                    OutData[i] = (PcCmdData)System.Runtime.InteropServices.Marshal.PtrToStructure(Source, typeof(PcCmdData));

                    // ToInt64 keeps the address arithmetic right in both 32-bit and 64-bit
                    // processes. The step must equal Size so every read starts on a record
                    // boundary.
                    Source = new IntPtr(Source.ToInt64() + Size);

                }

                // The native result is returned even though records were already copied, so
                // callers must check it before using OutData.
                return Err;
            }
            catch (Exception ex)
            {
                // Any exception lands here as ERR.INTERNAL, including a too-short OutData or an
                // OutOfMemoryException from AllocHGlobal.
                return ERR.INTERNAL;
            }
            finally
            {
                // The block can only be released after the loop, because every PtrToStructure
                // above reads from it. It is released after a throw as well; zero is skipped.
                System.Runtime.InteropServices.Marshal.FreeHGlobal(pOutData);
            }
        }

        /** <summary>Defines the filename and activates the movement. </summary>
         * Create move command CMD_FILE.IP with the same file name to start the movement. 
	     * @param CmdMode Inline command mode
	     * @param OffsetFile Offset of the Y-axis for the inline command (in mm for the active control)
	     * @param Scale Scale of the version (in mm for the active control)
	     * @param OffsetCtrl Offset of the others control axis (in mm for the slave control)
	     * @param FadeInTime Time for fade-in (in ms)
		 * @param FadeOutTime Time for fade-out (in ms)
		 * @param Cycles Number of none exponential cycles
         * @param Column Column of the FileName we read data
         * @param InFileName Name of config file 
	     * @param SystemTime System Time
	     * @param OutFileName Name of file to be computed 
         * @returns 0 on success, <0 on error
         * @see DoPE::InternalCalculatePcCmdFromFile()
         * @bug No known bugs.
        ***/
        public ERR CalculatePcCmdFromFile(PC_CMD_MODE CmdMode, double OffsetFile, double Scale, double OffsetCtrl, double FadeInTime, double FadeOutTime, int Cycles, int Column, string InFileName, double SystemTime, string OutFileName)
        {
            try
            {
                // Unlike CalculatePcCmd, the result goes to OutFileName rather than into memory,
                // so no buffer handling is needed. Neither file name is checked here.
                return (ERR)InternalCalculatePcCmdFromFile(Edc.DoPEHdl, CmdMode, OffsetFile, Scale, OffsetCtrl, FadeInTime, FadeOutTime, Cycles, Column, InFileName, SystemTime, OutFileName);
            }
            catch (Exception ex)
            {
                return ERR.INTERNAL;
            }
        }

    }



    /// <summary>General info functions</summary>
    [CLSCompliant(true)]
    public class DoPEinfo
    {
        /// <summary>
        /// Same connection object as the other wrappers. DoPEHdl is read at each call.
        /// </summary>
        private Edc Edc;



        // Constructor
        internal DoPEinfo(Edc myEdc)
        {
            this.Edc = myEdc;
        }

        /** <summary>Reads DoPE version information</summary>
	      * @param VersionInfo[out] Version information
	      * @returns 0 on success, <0 on error
	      * @bug No known bugs.
	     ***/
        public ERR RdVersion(ref VersionInfo VersionInfo)
        {
            try
            {
                // VersionInfo is passed by reference, and the caller's struct receives the result.
                return (ERR)InternalRdVersion(Edc.DoPEHdl, ref VersionInfo);
            }
            catch (Exception ex)
            {
                return ERR.INTERNAL;
            }
        }

        /** <summary>Reads module (kernel) information</summary>
         * @param ModulNo Module number, starting at 0
	     * @param ModuleInfo[out] Version information
	     * @returns 0 on success, <0 on error
	     * @bug No known bugs.
	    ***/
        public ERR RdModuleInfo(int ModulNo, ref ModuleInfo ModuleInfo)
        {
            try
            {
                // ModulNo is not range-checked here. The module list starts at 0.
                return (ERR)InternalRdModuleInfo(Edc.DoPEHdl, ModulNo, ref ModuleInfo);
            }
            catch (Exception ex)
            {
                return ERR.INTERNAL;
            }
        }

        /** <summary>Read drive unit information</summary>
         * @param Connector Drive connector
	     * @param DriveInfo[out] Drive unit information
	     * @returns 0 on success, <0 on error
	     * @bug No known bugs.
	    ***/
        public ERR RdDriveInfo(CONNECTOR Connector, ref DriveInfo DriveInfo)
        {
            try
            {
                // The CONNECTOR value is narrowed to short for the native call.
                return (ERR)InternalRdDriveInfo(Edc.DoPEHdl, (short)Connector, ref DriveInfo);
            }
            catch (Exception ex)
            {
                return ERR.INTERNAL;
            }
        }

        /** <summary>Get language information of the user interface</summary>
	      * @param LanguageInfo[out] Language information
	      * @returns 0 on success, <0 on error
	      * @bug No known bugs.
	     ***/
        public ERR RdLanguageInfo(ref LanguageInfo LanguageInfo)
        {
            try
            {
                return (ERR)InternalRdLanguageInfo(Edc.DoPEHdl, ref LanguageInfo);
            }
            catch (Exception ex)
            {
                return ERR.INTERNAL;
            }
        }

        /** <summary>Reads information to serve the internal keyboards</summary>
	     * @param Info Pointer to an info field of max 4 keyboards (4 x KeyboardInfo[4])
	     * @returns 0 on success, <0 on error
	     * @bug No known bugs.
	    ***/
        public ERR RdKeyboardInfo(ref KeyboardInfo[] Info)
        {
            IntPtr pInfo = IntPtr.Zero;
            try
            {
                // Marshaled size of one KeyboardInfo, used as the stride through the native
                // buffer.
                int Size = System.Runtime.InteropServices.Marshal.SizeOf(typeof(KeyboardInfo));
                // Room for exactly four records, matching the fixed loop count below. For example,
                // a 16-byte record gives a 64-byte buffer.
                pInfo = System.Runtime.InteropServices.Marshal.AllocHGlobal(Size * MAX.KEYBOARDS);

                // The native call gets only a raw pointer and no length, so the four-record size
                // is the whole contract between the two sides.
                ERR Err = (ERR)InternalRdKeyboardInfo(Edc.DoPEHdl, pInfo);

                // Source advances through the records while pInfo keeps the start address for
                // FreeHGlobal.
                IntPtr Source = pInfo;
                // All four entries are copied whatever Err holds and however many keyboards are
                // connected. Info must have at least four elements, otherwise the copy throws and
                // ERR.INTERNAL is returned.
                for (int i = 0; i < MAX.KEYBOARDS; i++)
                {

                    // Each element is a fresh managed copy, so Info stays usable after the buffer
                    // is freed.
                    Info[i] = (KeyboardInfo)System.Runtime.InteropServices.Marshal.PtrToStructure(Source, typeof(KeyboardInfo));

                    Source = new IntPtr(Source.ToInt64() + Size);

                }

                return Err;
            }
            catch (Exception ex)
            {
                // A null Info, or one shorter than four elements, also ends here.
                return ERR.INTERNAL;
            }
            finally
            {
                // The free comes after the loop because the reads above use this memory. It is
                // released after a throw as well; zero is skipped.
                System.Runtime.InteropServices.Marshal.FreeHGlobal(pInfo);
            }
        }

    }

    /// <summary>Standard and OEM I/O functions. Input and output ports</summary>
    [CLSCompliant(true)]
    public class DoPEio
    {
        /// <summary>
        /// Same connection object as the other wrappers. DoPEHdl is read at each call.
        /// </summary>
        private Edc Edc;



        // Constructor
        internal DoPEio(Edc myEdc)
        {
            this.Edc = myEdc;
        }

        /** <summary>Sets, resets and flashes a standard or OEM output bits</summary>
         * @param BitOutput Output connector
	     * @param SetB[in] Bit field for output (Bit = 0 -> no change)
	     * @param ResB[in] Bit field for output (Bit = 0 -> no change)
	     * @param FlashB[in] Bit field for output (Bit = 0 -> no change)
	     * @returns 0 on success, <0 on error
	     * @bug Returns ERR.VALUE in case of an invalid connector.
	    ***/
        public ERR SetBit(BOUT BitOutput, short SetB, short ResB, short FlashB)
        {
            try
            {
                // BitOutput is narrowed to short. The three masks are forwarded unchanged as
                // 16-bit fields in a single call.
                return (ERR)InternalSetBit(Edc.DoPEHdl, (short)BitOutput, SetB, ResB, FlashB);
            }
            catch (Exception ex)
            {
                return ERR.INTERNAL;
            }
        }

        /** <summary>Switches external output bits to static mode</summary>
		 * @param cal true: Switches to static mode; false: Allows again dynamic allocation
		 * @returns 0 on success, <0 on error
		 * @bug No known bugs.
		***/
        public ERR CalOut(bool cal)
        {
            try
            {
                // The flag is sent as short: true is 1, false is 0.
                return (ERR)InternalCalOut(Edc.DoPEHdl, (short)(cal ? 1 : 0));
            }
            catch (Exception ex)
            {
                return ERR.INTERNAL;
            }
        }

        /** <summary>Prevents the execution of the SPS program</summary>
         * This is necessary if following values shall be added to the SPS output field:
         * Add to SPS Output 8-15 the touch key tone
         * Add to SPS Output 16-23 the current and voltage output
         * Add to SPS Output 31-32 the emergency command (DpjLib.BOUT.EMG_PF)
		 * @param bypass true: No execution of the SPS program; false: Execution of the SPS program
		 * @returns 0 on success, <0 on error
		 * @bug No known bugs.
		***/
        public ERR Bypass(bool bypass)
        {
            try
            {
                // true is sent as 1, meaning the SPS program is not executed.
                return (ERR)InternalBypass(Edc.DoPEHdl, (short)(bypass ? 1 : 0));
            }
            catch (Exception ex)
            {
                return ERR.INTERNAL;
            }
        }

        /** <summary>Enables the touch key tone</summary>
		 * This only is available when using the internal keyboard. The external output DpjLib.BOUT.TOUCH_KEY_TONE
		 * cannot be used, when the internal keyboard is active.
		 * The internal touch key tone has a higher priority by default.
		 * @param beep true: The next key press will generate a touch key tone; false: No touch key tone is generated, but the key remains active for the SPS program
		 * @returns 0 on success, <0 on error
		 * @bug No known bugs.
		***/
        public ERR Beep(bool beep)
        {
            try
            {
                // true is sent as 1.
                return (ERR)InternalBeep(Edc.DoPEHdl, (short)(beep ? 1 : 0));
            }
            catch (Exception ex)
            {
                return ERR.INTERNAL;
            }
        }

        /** <summary>Reads an input bitfield</summary>
		 * @param Connector Input connector
		 * @param Value[out] Input bit field
		 * @returns 0 on success, <0 on error
		 * @bug No known bugs.
		***/
        public ERR RdBitInput(CONNECTOR Connector, ref short Value)
        {
            try
            {
                // Value receives the input bits as a 16-bit field.
                return (ERR)InternalRdBitInput(Edc.DoPEHdl, (short)Connector, ref Value);
            }
            catch (Exception ex)
            {
                return ERR.INTERNAL;
            }
        }

        /** <summary>Writes an output bitfield</summary>
		 * @param Connector Output connector
		 * @param Value[out] Output bits
		 * @returns 0 on success, <0 on error
		 * @bug No known bugs.
		***/
        public ERR WrBitOutput(CONNECTOR Connector, short Value)
        {
            try
            {
                // The connector is narrowed to short. Value is written as given.
                return (ERR)InternalWrBitOutput(Edc.DoPEHdl, (short)Connector, Value);
            }
            catch (Exception ex)
            {
                return ERR.INTERNAL;
            }
        }

        /** <summary>Prevents setting, resetting and flashing the output bits</summary>
		 * NOTE: This only blocks the assignment of the output bit by DoPE. An already active SPS output bit will be
		 * released by using DoPE DoPE.SetBit or DoPE.CalOut. Even DoPE.ResetBitOutput has no effect on the last SPS output bit 
		 * configuration (only the manually set bits will be released). A output bit assigned by DoPE
		 * cannot be used anymore in SPS after calling this method. Every next SPS cycle unlocks this bit again.
		 * When using the mode DpjLib.OFFFLINE_ACTION.ASSIGN_NONE (disabled assignment), this function must be called in every cycle!
		 * @param BitOutput Output connector
		 * @param Mode Mode for the output driver
		 * @param Value Only used in DpjLib.OFFFLINE_ACTION.ASSIGN_MANUAL
		 * @returns 0 on success, <0 on error
		 * @bug No known bugs.
		***/
        public ERR OfflineActionBitOutput(BOUT BitOutput, OFFFLINE_ACTION Mode, short Value)
        {
            try
            {
                // BitOutput and Mode are narrowed to short. Value is forwarded in every mode,
                // although only ASSIGN_MANUAL uses it.
                return (ERR)InternalOfflineActionBitOutput(Edc.DoPEHdl, (short)BitOutput, (short)Mode, Value);
            }
            catch (Exception ex)
            {
                return ERR.INTERNAL;
            }
        }

    }



    /// <summary>I/O signals functions</summary>
    [CLSCompliant(true)]
    public class DoPEiosignal
    {
        /// <summary>
        /// Same connection object as the other wrappers. DoPEHdl is read at each call.
        /// </summary>
        private Edc Edc;



        // Constructor
        internal DoPEiosignal(Edc myEdc)
        {
            this.Edc = myEdc;
        }

        /** <summary>Enables or disables internal signal handling for the jawGrip</summary>
	     * @param Enable Enable or disable internal signal handling for the jawGrip
	     * @returns 0 on success, <0 on error
	     * @bug No known bugs.
	    ***/
        public ERR IOGripEnable(bool Enable)
        {
            try
            {
                // Flags in this class are sent as int 1 or 0, not as short like those in DoPEio.
                return (ERR)InternalIOGripEnable(Edc.DoPEHdl, Enable ? 1 : 0);
            }
            catch (Exception ex)
            {
                return ERR.INTERNAL;
            }
        }

        /** <summary>Sets a signal internally for the JawGrip. No SPS signal memorizing.</summary>
         * @param Grip Signal
	     * @param Action Signal action
	     * @returns 0 on success, <0 on error
	     * @bug No known bugs.
	    ***/
        public ERR IOGripSet(IO_GRIP Grip, IO_GRIP_ACTION Action)
        {
            try
            {
                // Both enums are cast to int, whereas the movement calls narrow to short.
                return (ERR)InternalIOGripSet(Edc.DoPEHdl, (int)Grip, (int)Action);
            }
            catch (Exception ex)
            {
                return ERR.INTERNAL;
            }
        }

        /** <summary>Enables or disables internal signal handling for the ext 3 pedal</summary>
         *@param Enable Enable or disable internal signal handling for the ext 3 pedal
	     *@returns 0 on success, <0 on error
	     *@bug No known bugs.
	    ***/
        public ERR IOExtEnable(bool Enable)
        {
            try
            {
                // Enable is sent as int 1 or 0.
                return (ERR)InternalIOExtEnable(Edc.DoPEHdl, Enable ? 1 : 0);
            }
            catch (Exception ex)
            {
                return ERR.INTERNAL;
            }
        }

        /** <summary>Sets a signal internally for EXT 3 pedal. No SPS signal memorizing.</summary>
	     * @param Ext Signal
	     * @param Action Signal action
         * @returns 0 on success, <0 on error
         * @bug No known bugs.
        ***/
        public ERR IOExtSet(IO_EXT Ext, IO_EXT_ACTION Action)
        {
            try
            {
                // Both enums are cast to int.
                return (ERR)InternalIOExtSet(Edc.DoPEHdl, (int)Ext, (int)Action);
            }
            catch (Exception ex)
            {
                return ERR.INTERNAL;
            }
        }

        /** <summary>Enables or disables internal signal handling for the fixed X head</summary>
         * @param Enable Enable or disable internal signal handling for the fixed X head
	     * @returns 0 on success, <0 on error
	     * @bug No known bugs.
	    ***/
        public ERR IOFixedXHeadEnable(bool Enable)
        {
            try
            {
                // Enable is sent as int 1 or 0.
                return (ERR)InternalIOFixedXHeadEnable(Edc.DoPEHdl, Enable ? 1 : 0);
            }
            catch (Exception ex)
            {
                return ERR.INTERNAL;
            }
        }

        /** <summary>Sets a signal internally for Fixed X head. No SPS signal memorizing.</summary>
         * @param Direction Direction for signal
         * @returns 0 on success, <0 on error
         * @bug No known bugs.
        ***/
        public ERR IOFixedXHeadSet(MOVE Direction)
        {
            try
            {
                // The MOVE value is cast to int, not short as in FMove.
                return (ERR)InternalIOFixedXHeadSet(Edc.DoPEHdl, (int)Direction);
            }
            catch (Exception ex)
            {
                return ERR.INTERNAL;
            }
        }

        /** <summary>Enables or disables internal signal handling for the high pressure</summary>
         * @param Enable Enable or disable internal signal handling for the high pressure
	     * @returns 0 on success, <0 on error
	     * @bug No known bugs.
	    ***/
        public ERR IOHighPressureEnable(bool Enable)
        {
            try
            {
                // Enable is sent as int 1 or 0.
                return (ERR)InternalIOHighPressureEnable(Edc.DoPEHdl, Enable ? 1 : 0);
            }
            catch (Exception ex)
            {
                return ERR.INTERNAL;
            }
        }

        /** <summary>Sets a signal internally high pressure. No SPS signal memorizing.</summary>
         * @param HighPressure Signal to switch on high pressure signal
         * @returns 0 on success, <0 on error
         * @bug No known bugs.
        ***/
        public ERR IOHighPressureSet(bool HighPressure)
        {
            try
            {
                // true switches high pressure on and is sent as 1.
                return (ERR)InternalIOHighPressureSet(Edc.DoPEHdl, HighPressure ? 1 : 0);
            }
            catch (Exception ex)
            {
                return ERR.INTERNAL;
            }
        }
    }



    /// <summary>External keyboard functions</summary>
    [CLSCompliant(true)]
    public class DoPEkey
    {
        /// <summary>
        /// Same connection object as the other wrappers. DoPEHdl is read at each call.
        /// </summary>
        private Edc Edc;



        // Constructor
        internal DoPEkey(Edc myEdc)
        {
            this.Edc = myEdc;
        }

        /** <summary>Reads the number of external keyboards</summary>
	     * @param Number Number of connected external keyboards after DoPE-Initialization (max. 4)
	     * @returns 0 on success, <0 on error
	     * @bug No known bugs.
	    ***/
        public ERR RdNumberOfKeyboards(ref int Number)
        {
            try
            {
                // Number receives the count of external keyboards.
                return (ERR)InternalRdNumberOfKeyboards(Edc.DoPEHdl, ref Number);
            }
            catch (Exception ex)
            {
                return ERR.INTERNAL;
            }
        }

        /** <summary>Activates special key functions as short cut keys</summary>
         * NOTES: 
		 * In ISO version there are key coded shortcuts for opening procedures, editing manual values and movements
		 * for direct ManCmd moves. The method DpjLib.DoPE.SetKeyShiftState applies the ISO-standard: Perform moves
		 * directly without entering manual values for the movement.
		 * @param Enable true: Activate special keys; false: Work with special keys like the internal keyboard
		 * @returns 0 on success, <0 on error
		 * @bug No known bugs.
		***/
        public ERR SetKeyShiftState(bool Enable)
        {
            try
            {
                // Enable is sent as int 1 or 0.
                return (ERR)InternalSetKeyShiftState(Edc.DoPEHdl, Enable ? 1 : 0);
            }
            catch (Exception ex)
            {
                return ERR.INTERNAL;
            }
        }

        /** <summary>Gets the status (Enable / Disable) of special key functions as short cut keys</summary>
		 * NOTES: 
		 * In ISO version there are key coded shortcuts for opening procedures, editing manual values and movements
		 * for direct ManCmd moves. The method DpjLib.DoPE.SetKeyShiftState applies the ISO-standard: Perform moves
		 * directly without entering manual values for the movement.
		 * @param Enabled true: Application already applies ISO standard; false: Work with special keys like the internal keyboard
		 * @returns 0 on success, <0 on error
		 * @bug No known bugs.
		***/
        public ERR RdKeyShiftState(ref bool Enabled)
        {
            try
            {
                int Value = 0;
                // Value starts at 0, so if the native call leaves it unwritten it reads as
                // disabled.
                ERR Result = (ERR)InternalRdKeyShiftState(Edc.DoPEHdl, ref Value);
                // Any nonzero value counts as enabled, not only 1.
                Enabled = Value != 0;
                // Enabled is assigned before Result is returned, so it is set even when Result
                // reports an error.
                return Result;
            }
            catch (Exception ex)
            {
                return ERR.INTERNAL;
            }
        }

        /** <summary>Sets key labels / states</summary>
		 * @param LedOn Mask for leds to set on 
		 * @param LedOff Mask for leds to set off
		 * @param LedFlash Mask for leds to set flashing
		 * @param OemLedOn OEM value
		 * @param OemLedOff OEM value
		 * @param OemLedFlash OEM value
		 * @returns 0 on success, <0 on error
		 * @bug No known bugs.
		***/
        public ERR SetLed(long LedOn, long LedOff, long LedFlash, short OemLedOn, short OemLedOff, short OemLedFlash)
        {
            try
            {
                // The LED masks are 64-bit, while the OEM masks are 16-bit.
                return (ERR)InternalSetLed(Edc.DoPEHdl, LedOn, LedOff, LedFlash, OemLedOn, OemLedOff, OemLedFlash);
            }
            catch (Exception ex)
            {
                return ERR.INTERNAL;
            }
        }

        /** <summary>Gets key label / state</summary>
		 * @param LedCode LED to get state for
		 * @param State new state (DpjLib.LED_MODE)
		 * @param LedMask[int] Mask if LedCode is not an OEM number
		 * @param OemLedMask[int] Mask if LedCode is an OEM number
		 * @returns 0 on success, <0 on error
		 * @bug Seems to be not implemented in DoPE.
		***/
        public ERR LedMask(LED LedCode, int State, ref long LedMask, ref short OemLedMask)
        {
            try
            {
                // LedCode is cast to int. Both masks are passed by reference so the native side
                // can return them.
                return (ERR)InternalLedMask(Edc.DoPEHdl, (int)LedCode, State, ref LedMask, ref OemLedMask);
            }
            catch (Exception ex)
            {
                return ERR.INTERNAL;
            }
        }

        /** <summary>Gets a copy of external keyboard current key group state</summary>
         * This function returns the state of all of the keys (NOT any keys that might have been buffered).
		 * @param Keys[out] Bit field with the status of all keyboard keys (coded KEY)
		 * @param OemKeys[out] This bitfield includes the status of the new OEM keys
		 * @returns 0 on success, <0 on error
		 * @bug No known bugs.
		***/
        public ERR CurrentKeys(ref long Keys, ref short OemKeys)
        {
            try
            {
                // Keys and OemKeys receive the current state of all keys, not buffered key
                // presses.
                return (ERR)InternalCurrentKeys(Edc.DoPEHdl, ref Keys, ref OemKeys);
            }
            catch (Exception ex)
            {
                return ERR.INTERNAL;
            }
        }

        /** <summary>Checks if the given key is selected</summary>
		 * NOTE: Beep on key press must be enabled with DpjLib.DoPE.Beep
		 * @param KeyCode The key code to check
		 * @param Keys Bit field with the status of all existing internal keyboard keys coded in DpjLib.KEY
		 * @param OemKeys This bitfield includes the status of all existing internal OEM keys
		 * @returns True on success, false on error
		 * @bug No known bugs.
		***/
        public bool KeyPressed(KEY KeyCode, long Keys, short OemKeys)
        {
            try
            {
                // No handle is used. The test works only on the Keys and OemKeys values passed in,
                // so fill them first, for example with CurrentKeys. Any nonzero native result
                // counts as pressed.
                return InternalKeyPressed((int)KeyCode, Keys, OemKeys) != 0;
            }
            catch (Exception ex)
            {
                // An exception gives false, which looks the same to the caller as a key that is
                // not pressed.
                return false;
            }
        }

        /** <summary>Reads external keyboard key code</summary>
         * Receives the external keyboard key code, only key code or only OEM key code. Both cases: Reset to 0.
		 * In the case if a key is both, key code and OEM key code, the key code has priority!
		 * NOTE: Beep on key press must be enabled with DpjLib.DoPE.Beep
		 * @param Keys[out] External keyboard key code
		 * @param OemKeys[out] External keyboard OEM key code
		 * @returns External keyboard key code (KEY)
		 * @bug No known bugs.
		***/
        public KEY KeyGet(ref long Keys, ref short OemKeys)
        {
            try
            {
                // Neither a handle nor a cast is involved: the native call returns KEY directly
                // and writes Keys and OemKeys.
                return InternalKeyGet(ref Keys, ref OemKeys);
            }
            catch (Exception ex)
            {
                // On an exception the caller gets KEY.NONE, which cannot be told apart from a
                // KEY.NONE returned by the native call.
                return KEY.NONE;
            }
        }

        /** <summary>Sets external keyboards to standard or lock mode</summary>
         * With keyboard lock function, the function DpjLib.NLVOpenCmd opens a small window, indicating that the keyboard is locked (case 7). 
		 * @param Enable true: Keyboard lock; false: Standard mode
		 * @returns ERR
		 * @bug No known bugs.
		***/
        public ERR SetKeyboardLockState(bool Enable)
        {
            try
            {
                // Here the native result is already an ERR, so no cast is needed. Enable is sent
                // as int 1 or 0.
                return InternalSetKeyboardLockState(Edc.DoPEHdl, Enable ? 1 : 0);
            }
            catch (Exception ex)
            {
                return ERR.INTERNAL;
            }
        }

        /** <summary>Get the keyboard lock/standard mode</summary>
		 * With keyboard lock function, the function DpjLib.NLVOpenCmd opens a small window, indicating that the keyboard is locked (case 7). 
		 * @param State (DpjLib.KEYBOARD_STATE)
		 * @returns DpjLib.ERR
		 * @bug No known bugs.
		***/
        public ERR GetKeyboardLockState(ref KEYBOARD_STATE State)
        {
            try
            {
                // As with the setter, the native call returns ERR directly. State receives the
                // mode.
                return InternalGetKeyboardLockState(Edc.DoPEHdl, ref State);
            }
            catch (Exception ex)
            {
                return ERR.INTERNAL;
            }
        }

    }


    /// <summary>Movement functions</summary>
    [CLSCompliant(true)]
    public class DoPEmove
    {
        /// <summary>
        /// Same connection object as the other wrappers. DoPEHdl is read at each call.
        /// </summary>
        private Edc Edc;



        // Constructor
        internal DoPEmove(Edc myEdc)
        {
            this.Edc = myEdc;
        }

        /** <summary>Enables drive units</summary>
	     * The drives have to be enabled before starting any movements. 
	     * When system is ready, movements can be activated until the communication will be switched inactive or
	     * the drives have error.
         * @returns 0 on success, <0 on error
         * @bug No known bugs.
        ***/
        public ERR On()
        {
            try
            {
                // No control or job number is involved: the command applies to the whole
                // connection.
                return (ERR)InternalOn(Edc.DoPEHdl);
            }
            catch (Exception ex)
            {
                return ERR.INTERNAL;
            }
        }

        /** <summary>Switches off the drive by a fast stop</summary>
         * Stops the movement. All drives switch off immediately.
	     * Remaining blocks in Buffer will be deleted.
	     * If movement will be stored in procedure the command will stop the movement and switch off the drive without 
	     * a finish message M92 and the further execution of the procedure. 
         * @returns 0 on success, <0 on error
         * @bug No known bugs.
        ***/
        public ERR Off()
        {
            try
            {
                // Unlike the halt calls, Off returns no job number.
                return (ERR)InternalOff(Edc.DoPEHdl);
            }
            catch (Exception ex)
            {
                return ERR.INTERNAL;
            }
        }

        /** <summary>Stops the actual move</summary>
	     * @param MoveCtrl Active control that executes halt movement
	     * @param Tan[out] Return of the job number
         * @returns 0 on success, <0 on error
         * @bug No known bugs.
        ***/
        public ERR Halt(CTRL MoveCtrl, ref short Tan)
        {
            try
            {
                // MoveCtrl is narrowed to short. Tan receives the job number of the halt.
                return (ERR)InternalHalt(Edc.DoPEHdl, (short)MoveCtrl, ref Tan);
            }
            catch (Exception ex)
            {
                return ERR.INTERNAL;
            }
        }

        /** <summary>Stops the movement of all caused controls</summary>
	     * @param Tan[out] Return of the job number
         * @returns 0 on success, <0 on error
         * @bug No known bugs.
        ***/
        public ERR SHalt(ref short Tan)
        {
            try
            {
                // No control argument: the halt covers all moving controls.
                return (ERR)InternalSHalt(Edc.DoPEHdl, ref Tan);
            }
            catch (Exception ex)
            {
                return ERR.INTERNAL;
            }
        }

        /** <summary>Stops the movement (with reset acceleration value)</summary>
	     * @param MoveCtrl Active control that executes halt movement
	     * @param Dec Deceleration "a" in mm/s²
	     * @param Tan[out] Return of the job number
         * @returns 0 on success, <0 on error
         * @bug No known bugs.
        ***/
        public ERR Halt_A(CTRL MoveCtrl, double Dec, ref short Tan)
        {
            try
            {
                // Dec is forwarded without a range check.
                return (ERR)InternalHalt_A(Edc.DoPEHdl, (short)MoveCtrl, Dec, ref Tan);
            }
            catch (Exception ex)
            {
                return ERR.INTERNAL;
            }
        }

        /** <summary>Stops the movement (with time delay)</summary>
	     * @param MoveCtrl Active control that executes halt movement
	     * @param Delay Time delay in ms until the movement will stop
	     * @param Tan[out] Return of the job number
         * @returns 0 on success, <0 on error
         * @bug No known bugs.
        ***/
        public ERR HaltW(CTRL MoveCtrl, double Delay, ref short Tan)
        {
            try
            {
                // Delay is in milliseconds and forwarded as given.
                return (ERR)InternalHaltW(Edc.DoPEHdl, (short)MoveCtrl, Delay, ref Tan);
            }
            catch (Exception ex)
            {
                return ERR.INTERNAL;
            }
        }

        /** <summary>Stops the movement (with time delay and reset acceleration value)</summary>
	     * @param MoveCtrl Active control that executes halt movement
	     * @param Dec Deceleration "a" in mm/s²
	     * @param Delay Time delay in ms until the movement will stop
	     * @param Tan[out] Return of the job number
         * @returns 0 on success, <0 on error
         * @bug No known bugs.
        ***/
        public ERR HaltW_A(CTRL MoveCtrl, double Dec, double Delay, ref short Tan)
        {
            try
            {
                // Dec comes before Delay. Both are double, so swapping them would still compile,
                // and the order must match the native call.
                return (ERR)InternalHaltW_A(Edc.DoPEHdl, (short)MoveCtrl, Dec, Delay, ref Tan);
            }
            catch (Exception ex)
            {
                return ERR.INTERNAL;
            }
        }

        /** <summary>Switches on or off the control loop</summary>
	     * Feedback system have to be available to switch on.
	     * @param Enable true: Switches control loop on; false: Switches control loop off
	     * @param Tan[out] Return of the job number
         * @returns 0 on success, <0 on error
         * @bug No known bugs.
        ***/
        public ERR SetCtrl(bool Enable, ref short Tan)
        {
            try
            {
                // Enable is sent as int 1 or 0, not as short like EmergencyMove.
                return (ERR)InternalSetCtrl(Edc.DoPEHdl, Enable ? 1 : 0, ref Tan);
            }
            catch (Exception ex)
            {
                return ERR.INTERNAL;
            }
        }

        /** <summary>Starts the unrestricted move in a direction</summary>
	     * Switches the motor loop on. Starts the unrestricted move in a direction.
	     * @param Direction DpjLib.MOVE.MANDREL_FWD or DpjLib.MOVE.MANDREL_REV
	     * @param MoveCtrl Active control that executes FMove movement
	     * @param Speed Maximum expected speed in mm/s for movement 
	     * @param Tan[out] Return of the job number
		 * @returns 0 on success, <0 on error
		 * @bug No known bugs.
		***/
        public ERR FMove(MOVE Direction, CTRL MoveCtrl, double Speed, ref short Tan)
        {
            try
            {
                // Direction and MoveCtrl are narrowed to short. Speed is forwarded without a range
                // check.
                return (ERR)InternalFMove(Edc.DoPEHdl, (short)Direction, (short)MoveCtrl, Speed, ref Tan);
            }
            catch (Exception ex)
            {
                return ERR.INTERNAL;
            }
        }

        /** <summary>Starts the unrestricted move in a direction (with parameter for acceleration)</summary>
		 * Switches the motor loop on. Starts the unrestricted move in a direction.
         * @param Direction DpjLib.MOVE.MANDREL_FWD or DpjLib.MOVE.MANDREL_REV
	     * @param MoveCtrl Active control that executes FMove movement
	     * @param Acc Max acceleration "a" in mm/s²
	     * @param Speed Maximum expected speed in mm/s for movement 
	     * @param Tan[out] Return of the job number
		 * @returns 0 on success, <0 on error
		 * @bug No known bugs.
		***/
        public ERR FMove_A(MOVE Direction, CTRL MoveCtrl, double Acc, double Speed, ref short Tan)
        {
            try
            {
                // Acc comes before Speed. Both are double, so the compiler cannot catch a swap.
                return (ERR)InternalFMove_A(Edc.DoPEHdl, (short)Direction, (short)MoveCtrl, Acc, Speed, ref Tan);
            }
            catch (Exception ex)
            {
                return ERR.INTERNAL;
            }
        }

        /** <summary>Moves with max. speed to a destination position (without parameter for acceleration)</summary>
		 * @param MoveCtrl Active control that executes Pos movement
		 * @param Speed Maximum expected speed in mm/s for movement 
		 * @param Destination Destination
		 * @param Tan[out] Return of the job number
		 * @returns 0 on success, <0 on error
		 * @bug No known bugs.
		***/
        public ERR Pos(CTRL MoveCtrl, double Speed, double Destination, ref short Tan)
        {
            try
            {
                // Speed comes before Destination. Both are double, so a transposed call compiles
                // silently.
                return (ERR)InternalPos(Edc.DoPEHdl, (short)MoveCtrl, Speed, Destination, ref Tan);
            }
            catch (Exception ex)
            {
                return ERR.INTERNAL;
            }
        }

        /** <summary>Moves with max. speed, max. acceleration and max. deceleration to a destination position</summary>
		 * @param MoveCtrl Active control that executes Pos movement
		 * @param Acc Max acceleration "a" in mm/s²
		 * @param Speed Maximum expected speed in mm/s for movement 
		 * @param Dec Deceleration "a" in mm/s²
		 * @param Destination Destination
		 * @param Tan[out] Return of the job number
		 * @returns 0 on success, <0 on error
		 * @bug No known bugs.
		***/
        public ERR Pos_A(CTRL MoveCtrl, double Acc, double Speed, double Dec, double Destination, ref short Tan)
        {
            try
            {
                // Four doubles in a row (Acc, Speed, Dec, Destination) must stay in this order. A
                // swap compiles without error.
                return (ERR)InternalPos_A(Edc.DoPEHdl, (short)MoveCtrl, Acc, Speed, Dec, Destination, ref Tan);
            }
            catch (Exception ex)
            {
                return ERR.INTERNAL;
            }
        }

        /** <summary>Extended movement to a specific destination (without reset acceleration)</summary>
		 * @param MoveCtrl Active control that executes Pos movement
		 * @param Speed Max speed in mm/s for movement 
		 * @param LimitMode Mode for limitation
		 * @param Limit Limit in mm or N, depending on the mode
		 * @param DestinationCtrl Controlloop that checks the limitation for PosExt movement
		 * @param Destination Destination for PosExt movement
		 * @param DestinationMode Mode for destination checking
		 * @param Tan[out] Return of the job number
		 * @returns 0 on success, <0 on error
		 * @bug No known bugs.
		***/
        public ERR PosExt(CTRL MoveCtrl, double Speed, LIMITMODE LimitMode, double Limit, CTRL DestinationCtrl, double Destination, DESTMODE DestinationMode, ref short Tan)
        {
            try
            {
                // LimitMode, DestinationCtrl and DestinationMode are narrowed to short. Limit and
                // Destination get their units from the two modes.
                return (ERR)InternalPosExt(Edc.DoPEHdl, (short)MoveCtrl, Speed, (short)LimitMode, Limit, (short)DestinationCtrl, Destination, (short)DestinationMode, ref Tan);
            }
            catch (Exception ex)
            {
                return ERR.INTERNAL;
            }
        }

        /** <summary>Extended movement to a specific destination (with reset acceleration and deceleration)</summary>
		 * @param MoveCtrl Active control that executes Pos movement
		 * @param Acc Max acceleration "a" in mm/s²
		 * @param Speed Max speed in mm/s for movement 
		 * @param DecLimit Deceleration limit "a" in mm/s²
		 * @param LimitMode Mode for limitation
		 * @param Limit Limit in mm or N, depending on the mode
		 * @param DestinationCtrl Controlloop that checks the limitation for PosExt movement
		 * @param DecDestination Deceleration destination "a" in mm/s²
		 * @param Destination Destination for PosExt movement
		 * @param DestinationMode Mode for destination checking
		 * @param Tan[out] Return of the job number
		 * @returns 0 on success, <0 on error
		 * @bug No known bugs.
		***/
        public ERR PosExt_A(CTRL MoveCtrl, double Acc, double Speed, double DecLimit, LIMITMODE LimitMode, double Limit, CTRL DestinationCtrl, double DecDestination, double Destination, DESTMODE DestinationMode, ref short Tan)
        {
            try
            {
                // DecLimit sits before LimitMode and DecDestination before Destination. With this
                // many adjacent doubles, the order must follow the native call exactly.
                return (ERR)InternalPosExt_A(Edc.DoPEHdl, (short)MoveCtrl, Acc, Speed, DecLimit, (short)LimitMode, Limit, (short)DestinationCtrl, DecDestination, Destination, (short)DestinationMode, ref Tan);
            }
            catch (Exception ex)
            {
                return ERR.INTERNAL;
            }
        }

        /** <summary>Moves with max speed until a limit will be exceeded to a destination position (without reset acceleration) 
         * After reaching limit with trigger movement will start</summary>
		 * @param MoveCtrl Active control that executes Trig movement
		 * @param Speed Maximum expected speed in mm/s for movement 
		 * @param Limit Deceleration limit in mm
		 * @param TriggerCtrl Controlloop that checks the limitation for Trig movement
		 * @param Trigger Trigger limit for Trig movement
		 * @param Tan[out] Return of the job number
		 * @returns 0 on success, <0 on error
		 * @bug No known bugs.
		***/
        public ERR Trig(CTRL MoveCtrl, double Speed, double Limit, CTRL TriggerCtrl, double Trigger, ref short Tan)
        {
            try
            {
                // TriggerCtrl is narrowed to short. Limit and Trigger are forwarded as given.
                return (ERR)InternalTrig(Edc.DoPEHdl, (short)MoveCtrl, Speed, Limit, (short)TriggerCtrl, Trigger, ref Tan);
            }
            catch (Exception ex)
            {
                return ERR.INTERNAL;
            }
        }

        /** <summary>Moves with reset acceleration and deceleration until a limit will be exceeded to a destination position</summary>
		 * After reaching limit with trigger movement will start
		 * @param MoveCtrl Active control that executes Trig movement
		 * @param Acc Max acceleration "a" in mm/s²
		 * @param Speed Maximum expected speed in mm/s for movement 
		 * @param Dec Deceleration "a" in mm/s²
		 * @param Limit Deceleration limit in mm
		 * @param TriggerCtrl Controlloop that checks the limitation for Trig movement
		 * @param Trigger Trigger limit for Trig movement
		 * @param Tan[out] Return of the job number
		 * @returns 0 on success, <0 on error
		 * @bug No known bugs.
		***/
        public ERR Trig_A(CTRL MoveCtrl, double Acc, double Speed, double Dec, double Limit, CTRL TriggerCtrl, double Trigger, ref short Tan)
        {
            try
            {
                // Acc, Speed, Dec and Limit are adjacent doubles, so their order matters and
                // cannot be checked by the compiler.
                return (ERR)InternalTrig_A(Edc.DoPEHdl, (short)MoveCtrl, Acc, Speed, Dec, Limit, (short)TriggerCtrl, Trigger, ref Tan);
            }
            catch (Exception ex)
            {
                return ERR.INTERNAL;
            }
        }

        /** <summary>Moves the mandrel controlled by the X-piston position</summary>
		 * @param MoveCtrl Active control that executes Xpiston movement is normally MOVE_MANDREL
		 * @param Limit Maximum deviation of mandrel position from expected position in mm
		 * @param Tan[out] Return of the job number
		 * @returns 0 on success, <0 on error
		 * @bug No known bugs.
		***/
        public ERR XpCont(CTRL MoveCtrl, double Limit, ref short Tan)
        {
            try
            {
                // Limit is the allowed deviation in mm and is forwarded as given.
                return (ERR)InternalXpCont(Edc.DoPEHdl, (short)MoveCtrl, Limit, ref Tan);
            }
            catch (Exception ex)
            {
                return ERR.INTERNAL;
            }
        }

        /** <summary>Extern sensor controlled movement</summary>
		 * @param MoveCtrl Active control that executes Ext2Ctrl movement
		 * @param OffsetCtrl Offset of controlled movement (Slave) in mm
		 * @param SensorNo Selected sensor
		 * @param OffsetSensor Sensor shift in mm
		 * @param Mode Mode for extern sensor controlled movement
		 * @param Scale Scale of the sensor voltage in mm per V (in mm)
		 * @param Tan[out] Return of the job number
		 * @returns 0 on success, <0 on error
		 * @bug No known bugs.
		***/
        public ERR Ext2Ctrl(CTRL MoveCtrl, double OffsetCtrl, SENSOR SensorNo, double OffsetSensor, EXT Mode, double Scale, ref short Tan)
        {
            try
            {
                // SensorNo and Mode are narrowed to short. Scale is in mm per volt.
                return (ERR)InternalExt2Ctrl(Edc.DoPEHdl, (short)MoveCtrl, OffsetCtrl, (short)SensorNo, OffsetSensor, (short)Mode, Scale, ref Tan);
            }
            catch (Exception ex)
            {
                return ERR.INTERNAL;
            }
        }

        /** <summary>Starts the Force or Displacement controlled FDPoti</summary>
		 * @param MoveCtrl Active control that executes FDPoti movement
		 * @param MaxSpeed Maximal speed
		 * @param Sensor Potentiometer sensor
		 * @param DxTrigger Position triggers blocking
		 * @param Mode Mode for FDPoti
		 * @param Scale Scale factor
		 * @param Tan[out] Return of the job number
		 * @returns 0 on success, <0 on error
		 * @bug No known bugs.
		***/
        public ERR FDPoti(CTRL MoveCtrl, double MaxSpeed, SENSOR Sensor, short DxTrigger, EXT Mode, double Scale, ref short Tan)
        {
            try
            {
                // DxTrigger is already a short and goes over unchanged.
                return (ERR)InternalFDPoti(Edc.DoPEHdl, (short)MoveCtrl, MaxSpeed, (short)Sensor, DxTrigger, (short)Mode, Scale, ref Tan);
            }
            catch (Exception ex)
            {
                return ERR.INTERNAL;
            }
        }

        /** <summary>Cycles between two alternating movements to and fro (pendulum movement)</summary>
		 * @param MoveCtrl Master Control Loop that does the movement
		 * @param Speed1 Maximum speed value for the first movement 
		 * @param Dest1 Amplitude position in mm for the first movement
		 * @param Halt1 Breaking time in (ms) for the first movement
		 * @param Speed2 Maximum speed value for the second movement 
		 * @param Dest2 Amplitude position in mm for the second movement
		 * @param Halt2 Breaking time in (ms) for the second movement
		 * @param Cycles Number of total cycles
		 * @param Speed Maximum speed in mm/s for movement 
		 * @param Destination Destination position in mm for last movement 
		 * @param Tan[out] Return of the job number
		 * @returns 0 on success, <0 on error
		 * @bug No known bugs.
		***/
        public ERR Cycle(CTRL MoveCtrl, double Speed1, double Dest1, double Halt1, double Speed2, double Dest2, double Halt2, int Cycles, double Speed, double Destination, ref short Tan)
        {
            try
            {
                // Cycles is passed as int. Halt1 and Halt2 are in milliseconds.
                return (ERR)InternalCycle(Edc.DoPEHdl, (short)MoveCtrl, Speed1, Dest1, Halt1, Speed2, Dest2, Halt2, Cycles, Speed, Destination, ref Tan);
            }
            catch (Exception ex)
            {
                return ERR.INTERNAL;
            }
        }

        /** <summary>Dynamic cycles</summary>
		 * Cycles between two alternating movements to and fro (pendulum movement) referring to (frequency, positioning, amplitude)
		 * @param WaveForm Dynamic mode
		 * @param Modify Modification Mode
		 * @param PeakCtrl Peak control mode
		 * @param MoveCtrl Master control 
		 * @param RelativeDestination The set value controlled Offset is available (e.g. for automotive use)
		 * @param SpeedToStart Maximum speed (default: TipSpeed)
		 * @param Offset Position of the mandrel
		 * @param Amplitude Amplitude in mm for dynamic mode (and steps to change amplitude)
		 * @param HaltAtPlusAmplitude Breaking time in (ms) (default: HaltAmplitudePlus)
		 * @param HaltAtMinusAmplitude Breaking time in (ms) (default: HaltAmplitudeMinus)
		 * @param Frequency Mandrel frequency in Hz for dynamic mode
		 * @param HalfCycles Number of half cycles (a half cycle is a movement from one amplitude to the other one)
		 * @param SpeedToDestination Maximum speed to move to destination (default: TipSpeed)
		 * @param Destination Destination position in mm for last movement
		 * @param SweepFrequencyMode Sweep mode for Frequency
		 * @param SweepEndFrequency Value that will be reached at the end of the sweep
		 * @param SweepFrequencyTime Time in which the value shall change (in ms)
		 * @param SweepFrequencyCount End of sweep after indicated number of cycles
		 * @param SweepOffsetMode Sweep mode for Offset
		 * @param SweepEndOffset Value that will be reached at the end of the sweep
		 * @param SweepOffsetTime Time in which the value shall change (in ms)
		 * @param SweepOffsetCount End of sweep after indicated number of cycles
		 * @param SweepAmplitudeMode Sweep mode for Amplitude
		 * @param SweepEndAmplitude Value that will be reached at the end of the sweep
		 * @param SweepAmplitudeTime Time in which the value shall change (in ms)
		 * @param SweepAmplitudeCount End of sweep after indicated number of cycles
		 * @param SuperpositionMode Superposition mode  
		 * @param SuperpositionFrequency Mandrel frequency in Hz for superposition
		 * @param SuperpositionAmplitude Amplitude in mm for superposition
		 * @param BimodalCtrlMode Set point source in Bimodal mode
		 * @param BimodalCtrlSensor Bimodal control sensor selection
		 * @param BimodalValue1 Bimodal value 1 for control sensor
		 * @param BimodalValue2 Bimodal value 2 for control sensor
		 * @param BimodalScale Scale of the sensor voltage in mm per V (in mm)
		 * @param Tan[out] Return of the job number
		 * @returns 0 on success, <0 on error
		 * @bug No known bugs.
		***/
        public ERR DynCycles(DYN_WAVEFORM WaveForm, bool Modify, DYN_PEAKCTRL PeakCtrl, CTRL MoveCtrl, bool RelativeDestination, double SpeedToStart, double Offset, double Amplitude, double HaltAtPlusAmplitude, double HaltAtMinusAmplitude, double Frequency, int HalfCycles, double SpeedToDestination, double Destination, DYN_SWEEP SweepFrequencyMode, double SweepEndFrequency, double SweepFrequencyTime, int SweepFrequencyCount, DYN_SWEEP SweepOffsetMode, double SweepEndOffset, double SweepOffsetTime, int SweepOffsetCount, DYN_SWEEP SweepAmplitudeMode, double SweepEndAmplitude, double SweepAmplitudeTime, int SweepAmplitudeCount, DYN_SUPERPOS SuperpositionMode, double SuperpositionFrequency, double SuperpositionAmplitude, DYN_BIMODAL BimodalCtrlMode, SENSOR BimodalCtrlSensor, double BimodalValue1, double BimodalValue2, double BimodalScale, ref short Tan)
        {
            try
            {
                // The arguments map in order onto the native call. The bools become short 1 or 0,
                // the enums are narrowed to short, and the int counts pass unchanged. Many doubles
                // are adjacent, so a misplaced argument compiles without error.
                return (ERR)InternalDynCycles(Edc.DoPEHdl, (short)WaveForm, (short)(Modify ? 1 : 0), (short)PeakCtrl, (short)MoveCtrl, (short)(RelativeDestination ? 1 : 0), SpeedToStart, Offset, Amplitude, HaltAtPlusAmplitude, HaltAtMinusAmplitude, Frequency, HalfCycles, SpeedToDestination, Destination, (short)SweepFrequencyMode, SweepEndFrequency, SweepFrequencyTime, SweepFrequencyCount, (short)SweepOffsetMode, SweepEndOffset, SweepOffsetTime, SweepOffsetCount, (short)SweepAmplitudeMode, SweepEndAmplitude, SweepAmplitudeTime, SweepAmplitudeCount, (short)SuperpositionMode, SuperpositionFrequency, SuperpositionAmplitude, (short)BimodalCtrlMode, (short)BimodalCtrlSensor, BimodalValue1, BimodalValue2, BimodalScale, ref Tan);
            }
            catch (Exception ex)
            {
                return ERR.INTERNAL;
            }
        }

        /** <summary>Sets the peak counter of the current DynCycles</summary>
		 * NOTE: Function must be called while a DynCycles command is still active. 
		 * The job number of the DynCycles command remains unchanged. No feedback command is generated when the command is completed 
		 * (only after the end of the DynCycles mode if the peak counter was not completed have been finished).
		 * @param Cycles New peak counter value
         * @returns 0 on success, <0 on error
		 * @bug No known bugs.
		***/
        public ERR PeakCtrl(short Cycles)
        {
            try
            {
                // Cycles is a short, so the peak counter can be set to at most 32767. The
                // DynCycles job number stays the same.
                return (ERR)InternalPeakCtrl(Edc.DoPEHdl, Cycles);
            }
            catch (Exception ex)
            {
                return ERR.INTERNAL;
            }
        }

        /** <summary>Positions a control to calibrate offset through entering a position difference.</summary>
		 * The velocity is entered as: Offset difference divided by 10 seconds.
		 * @param Speed Max speed in mm/s for movement 
		 * @param PosDiff Position difference in mm. Normal range of values: -50.0 < OffsetDifference < 50.0 mm
		 * @param Tan[out] Return of the job number
		 * @returns 0 on success, <0 on error
		 * @bug No known bugs.
		***/
        public ERR OffsC(double Speed, double PosDiff, ref short Tan)
        {
            try
            {
                // No control argument is given. Speed and PosDiff are forwarded without checking
                // the stated range.
                return (ERR)InternalOffsC(Edc.DoPEHdl, Speed, PosDiff, ref Tan);
            }
            catch (Exception ex)
            {
                return ERR.INTERNAL;
            }
        }

        /** <summary>Limits the speed value</summary>
		 * @param MoveCtrl Master control that is limited
		 * @param Speed Speed in mm/s max speed limit of master and slave
		 * @returns 0 on success, <0 on error
		 * @bug No known bugs.
		***/
        public ERR SpeedLimit(CTRL MoveCtrl, double Speed)
        {
            try
            {
                // The limit applies to both master and slave of MoveCtrl.
                return (ERR)InternalSpeedLimit(Edc.DoPEHdl, (short)MoveCtrl, Speed);
            }
            catch (Exception ex)
            {
                return ERR.INTERNAL;
            }
        }

        /** <summary>Sets default acceleration parameter</summary>
		 * @param MoveCtrl Master control to change acceleration value
		 * @param Acc Default acceleration in mm/s²
		 * @returns 0 on success, <0 on error
		 * @bug No known bugs.
		***/
        public ERR DefaultAcc(CTRL MoveCtrl, double Acc)
        {
            try
            {
                // Acc becomes the default for MoveCtrl and is forwarded without a check.
                return (ERR)InternalDefaultAcc(Edc.DoPEHdl, (short)MoveCtrl, Acc);
            }
            catch (Exception ex)
            {
                return ERR.INTERNAL;
            }
        }

        /** <summary>Activates or deactivates the emergency move</summary>
		 * The current Control mode has to be Broken XY (XPsp). The synchron speed factor must be 0. The output must be switched off with DpjLib.DOPE.ON
		 * @param Activate true: Activates emergency move; false: Deactivates emergency move
		 * @returns 0 on success, <0 on error
		 * @bug No known bugs.
		***/
        public ERR EmergencyMove(bool Activate)
        {
            try
            {
                // true is sent as short 1.
                return (ERR)InternalEmergencyMove(Edc.DoPEHdl, (short)(Activate ? 1 : 0));
            }
            catch (Exception ex)
            {
                return ERR.INTERNAL;
            }
        }

        /** <summary>Switches drive units off even under emergency stop condition</summary>
		 * With IS07509/2, this function is only allowed when the emergency stop switch has been operated (no output of machine signal 8.
		 * emergency stop and no range of motion limitation. 
		 * @param Activate true: Drive units off --> active axes cannot be moved manually; false: Emergency REV unit on
		 * @returns 0 on success, <0 on error
		 * @bug No known bugs.
		***/
        public ERR EmergencyOff(bool Activate)
        { 
            try
            {
                // true is sent as short 1, which switches the drive units off.
                return (ERR)InternalEmergencyOff(Edc.DoPEHdl, (short)(Activate ? 1 : 0));
            }
            catch (Exception ex)
            {
                return ERR.INTERNAL;
            }
        }

    }
}//Namespace
