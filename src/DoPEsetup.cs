using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Alvotro.DoPE
{
    /// <summary>
    /// Die Objekte dieser Klasse haben nur von innerhalb der Bibliothek auf sie zugreifen.
    /// </summary>
    [CLSCompliant(true)]
    public class DoPEsetup
    {
        private Edc Edc;

        /// <remarks>Zur Vermeidung von Kollisionen der Byte-ausrichtung
        /// </remarks>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        internal struct internalReInitializeData
        {
            /// <summary>
            /// Pack = 1 and SizeConst 32768 give the driver a plain 32768-byte block.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = DoPE.ReInitializeDataLen, ArraySubType = UnmanagedType.U1)]
            internal byte[] Data;
            /// <summary>
            /// The argument is ignored. Only this constructor allocates Data; the default struct
            /// leaves it null.
            /// </summary>
            public internalReInitializeData(int i)
            {
                this.Data = new byte[DoPE.ReInitializeDataLen];
            }
        }


        [DllImport("DoPE.dll", EntryPoint = "DoPEReInitializeEnable", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        internal static extern int InternalDoPEReInitializeEnable(IntPtr DoPEHdl, int Enable, ref internalReInitializeData Data); 
      
        [DllImport("DoPE.dll", EntryPoint = "DoPEReInitialize", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        internal static extern int InternalDoPEReInitialize(IntPtr DoPEHdl, ref internalReInitializeData Data);
        

        internal DoPEsetup(Edc myEdc)
        {
            this.Edc = myEdc;
        }
        /// <summary>
        /// Skaliert die Maschinen extern Aufrufend eine Benutzerskalierung
        /// </summary>
        public DoPE.ERR MachineScale(DoPE.MACHINE_NUMBER MachineNo, DoPE.UserScale US)
        {
            try
            {
                // A null scale is replaced by a default UserScale, so the driver always receives a
                // structure.
                if (US == null)
                {
                    US=new DoPE.UserScale();
                }
                // Passing the Internal field by ref lets the driver write back into a UserScale
                // supplied by the caller.
                return (DoPE.ERR)DoPE.InternalMachineScale(Edc.DoPEHdl, (short)MachineNo, ref US.Internal);
            }
            catch (Exception)
            {
                return DoPE.ERR.INTERNAL;
            }
        }


        /// <summary>
        /// Liest die allgemeinen Daten
        /// </summary>
        public DoPE.ERR RdGeneralData(ref DoPE.GeneralData GeneralData)
        {
            try
            {
                return (DoPE.ERR)DoPE.InternalRdGeneralData(Edc.DoPEHdl, ref GeneralData);
            }
            catch (Exception)
            {
                return DoPE.ERR.INTERNAL;
            }
        }

        /// <summary>
        /// Schreibt die allgemeinen Daten
        /// </summary>
        public DoPE.ERR WrGeneralData(ref DoPE.GeneralData GeneralData)
        {
            try
            {
                return (DoPE.ERR)DoPE.InternalWrGeneralData(Edc.DoPEHdl, ref GeneralData);
            }
            catch (Exception)
            {
                return DoPE.ERR.INTERNAL;
            }
        }

        /// <summary>
        /// Liest die Maschinen Daten 
        /// </summary>
        public DoPE.ERR RdMachine(DoPE.MACHINE_NUMBER MachineNo,ref DoPE.Machine Machine)
        {
            try
            {
               return (DoPE.ERR)DoPE.InternalRdMachine(Edc.DoPEHdl, (short)MachineNo, ref Machine);
            }
            catch (Exception)
            {
                return DoPE.ERR.INTERNAL;
            }
        }
        
        /// <summary>
        /// Schreibt die Maschinen Daten 
        /// </summary>
        public DoPE.ERR WrMachine(DoPE.MACHINE_NUMBER MachineNo, DoPE.Machine Machine)
        {
            try
            {
                // Machine is a by-value copy, so driver changes to it are not seen by the caller.
                return (DoPE.ERR)DoPE.InternalWrMachine(Edc.DoPEHdl, (short)MachineNo, ref Machine);
            }
            catch (Exception)
            {
                return DoPE.ERR.INTERNAL;
            }
        }

        /// <summary>
        /// Wählt eine Maschine aus 
        /// </summary>
        public DoPE.ERR SelMachine(DoPE.MACHINE_NUMBER MachineNo, DoPE.UserScale US)
        {
            try
            {
                if (US == null)
                {
                    US = new DoPE.UserScale();
                }
                // A null scale is replaced here as well, and a supplied one can be updated by the
                // driver.
                return (DoPE.ERR)DoPE.InternalSelMachine(Edc.DoPEHdl, (short)MachineNo, ref US.Internal);
            }
            catch (Exception)
            {
                return DoPE.ERR.INTERNAL;
            }
        }

        /// <summary>
        /// Initialisiert die Datenstruktur der Maschine 
        /// </summary>
        public DoPE.ERR Initialize()
        {
            try
            {   
                return (DoPE.ERR)DoPE.InternalInitialize(Edc.DoPEHdl);
            }
            catch (Exception)
            {
                return DoPE.ERR.INTERNAL;
            }
        }

        /// <summary>
        /// Initialisiert die Datenstruktur der Maschine mit X-Head Reset
        /// </summary>
        public DoPE.ERR InitializeResetXHead()
        {
            try
            {
                return (DoPE.ERR)DoPE.InternalInitializeResetXHead(Edc.DoPEHdl);
            }
            catch (Exception)
            {
                return DoPE.ERR.INTERNAL;
            }
        }

        /// <summary>
        /// Liest die aktuelle Maschinennummer aus dem Speicher des Moduls
        /// </summary>
        public DoPE.ERR RdMachineNumber(ref DoPE.MACHINE_NUMBER MachineNo)
        {
            try
            {
                short _MachineNo=0;
                DoPE.ERR ret= (DoPE.ERR)DoPE.InternalRdMachineNumber(Edc.DoPEHdl, ref _MachineNo);
                    // The conversion happens even on error. MachineNo then holds whatever the
                    // driver left there, or 0 if it wrote nothing.
                    MachineNo=(DoPE.MACHINE_NUMBER)_MachineNo;
                return ret;
            }
            catch (Exception)
            {
                return DoPE.ERR.INTERNAL;
            }
        }

        /// <summary>
        /// Ließt interne Informationen eine Sensorbox ein 
        /// </summary>
        public DoPE.ERR RdSensorInfo(DoPE.SENSOR SensorNo,ref DoPE.SumSenInfo Info)
        {
            try
            {
                return (DoPE.ERR)DoPE.InternalRdSensorInfo(Edc.DoPEHdl, (short)SensorNo, ref Info);
            }
            catch (Exception)
            {
                return DoPE.ERR.INTERNAL;
            }
        }

        /// <summary>
        /// Aktiviert die Re-Initialisierungsrotuine mit Anwendung der internen Datenstruktur 
        /// <see cref="ReInitialize"/>
        /// </summary>
        public DoPE.ERR ReInitializeEnable(bool Enable, ref byte[] ReInitData)
        {
            try
            {
                // A fresh zeroed 32768-byte buffer is used on every call for the driver to fill.
                internalReInitializeData myinternalReInitializeData=new internalReInitializeData(0);

                // The bool is mapped to 1 or 0 for the native int.
                DoPE.ERR ret=(DoPE.ERR)InternalDoPEReInitializeEnable(Edc.DoPEHdl, Enable ? 1 : 0, ref  myinternalReInitializeData);

                // All 32768 bytes are copied into the caller's array. A shorter or null array is
                // first replaced by one of 32768 bytes, so the data reaches the caller.
                if (ReInitData == null || ReInitData.Length < myinternalReInitializeData.Data.Length)
                {
                    ReInitData = new byte[myinternalReInitializeData.Data.Length];
                }
                myinternalReInitializeData.Data.CopyTo(ReInitData, 0);

                return ret;
            }
            catch (Exception)
            {
                return DoPE.ERR.INTERNAL;
            }
        }

        /// <summary>
        /// Gibt die internen Datenstruktur wieder, und initialisiert die Maschine erneut 
        /// Die Aktivierung muss mit der Funktionen <see cref="ReInitializeEnable"/> durchgeführt werden
        /// </summary>
        public DoPE.ERR ReInitialize(ref byte[] ReInitData)
        {
            try
            {
                if (ReInitData == null)
               {
                    return DoPE.ERR.PARAMETER;
                }

                internalReInitializeData myinternalReInitializeData = new internalReInitializeData(0);
                // Up to 32768 bytes are accepted, and shorter input is zero-padded. Longer input
                // throws and returns ERR.INTERNAL before the driver is called. The bytes from
                // ReInitializeEnable are meant to be passed back here unchanged.
                ReInitData.CopyTo(myinternalReInitializeData.Data,0);
                return (DoPE.ERR)InternalDoPEReInitialize(Edc.DoPEHdl, ref myinternalReInitializeData);
            }
            catch (Exception)
            {
                return DoPE.ERR.INTERNAL;
            }
        }
   }
}
