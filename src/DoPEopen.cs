/*
 * Opens and closes the links to DoPE modules through the native driver. It converts between
 * managed Edc lists and unmanaged arrays of InternalOpenLinkInfo records. OpenAll gives the driver
 * a buffer with room for InfoTableMaxEntries records, turns the valid entries into Edc objects,
 * and then frees the buffer. CloseAll drops entries that share a handle and passes the rest to the
 * driver as a packed array. When the close succeeds, it clears the link info of every Edc it was
 * given.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Alvotro.DoPE
{   
    internal class DoPEopen
    {
        /// <summary>
        /// Reads InfoTableValidEntries records back to back, stepping by the marshalled size. For
        /// example, with 40-byte records the third one starts at offset 80. The buffer stays owned
        /// by the caller.
        /// </summary>
        private List<Edc> ToList(IntPtr pOpenLinkInfoList, int InfoTableValidEntries)
        {
            int SizeofInternalOpenLinkInfo = Marshal.SizeOf(typeof(DoPE.InternalOpenLinkInfo));
            List<Edc> list = new List<Edc>(InfoTableValidEntries);
            DoPE.InternalOpenLinkInfo myInternalOpenLinkInfo;
            IntPtr p = pOpenLinkInfoList;
            for (int i = 0; i < InfoTableValidEntries; i++)
            {
                myInternalOpenLinkInfo = (DoPE.InternalOpenLinkInfo)Marshal.PtrToStructure(p, typeof(DoPE.InternalOpenLinkInfo));
                list.Add(new Edc(new DoPE.OpenLinkInfo(myInternalOpenLinkInfo)));
                p = new IntPtr(p.ToInt64() + SizeofInternalOpenLinkInfo);
            }
            return list;
        }

        private IntPtr ToPointer(EdcList ListEdc)
        {
            int SizeofInternalOpenLinkInfo = Marshal.SizeOf(typeof(DoPE.InternalOpenLinkInfo));

            // The caller must release the returned buffer with FreeHGlobal, as CloseAll does.
            IntPtr plist = Marshal.AllocHGlobal(SizeofInternalOpenLinkInfo * ListEdc.Count);

            IntPtr p = plist;
            for (int i = 0; i < ListEdc.Count; i++)
            {
                Marshal.StructureToPtr(ListEdc[i]._OpenLinkInfo.Internal, p, true /* Second parameter of type bool known as fDeleteOld */);
                p = new IntPtr(p.ToInt64() + SizeofInternalOpenLinkInfo);
            }

            return plist;
        }

        /// <summary>
        /// Keeps the first Edc for each DoPEHdl in list order, so the handles A, B, A become A, B.
        /// </summary>
        private EdcList DeleteEdcCopies(EdcList EdcList)
        {
            System.Collections.Hashtable ht = new System.Collections.Hashtable(); 
            EdcList UniqueEdc = new EdcList();
            foreach (Edc edc in EdcList)
            {
                if (!ht.ContainsKey(edc.DoPEHdl))
                {
                    ht.Add(edc.DoPEHdl, edc);
                    UniqueEdc.Add(edc);
                }
            }
            return UniqueEdc;
        }

        internal DoPE.ERR OpenAll(int RcvBuffers, int XmitBuffers, int DataBuffers, IntPtr Reserved, int InfoTableMaxEntries, out List<Edc> EdcList)
        {
            int InfoTableValidEntries = 0;
            
            int SizeofInternalOpenLinkInfo = Marshal.SizeOf(typeof(DoPE.InternalOpenLinkInfo));
            IntPtr pOpenLinkInfoList = Marshal.AllocHGlobal(SizeofInternalOpenLinkInfo * InfoTableMaxEntries);

            DoPE.ERR ret = (DoPE.ERR)DoPE.InternalOpenAll(RcvBuffers, XmitBuffers, DataBuffers, DoPE.APIVERSION, Reserved, InfoTableMaxEntries, ref InfoTableValidEntries, pOpenLinkInfoList);

            // The records are read whatever the driver returned; only the valid-entry count limits
            // them.
            EdcList = this.ToList(pOpenLinkInfoList, InfoTableValidEntries);

            Marshal.FreeHGlobal(pOpenLinkInfoList);

            return ret;
        }
        internal DoPE.ERR CloseAll(EdcList EdcList)
        {
            EdcList UniqueEdc = DeleteEdcCopies(EdcList);
            IntPtr ptr = ToPointer(UniqueEdc);
            DoPE.ERR ret = (DoPE.ERR)DoPE.InternalCloseAll(UniqueEdc.Count, ptr);
            Marshal.FreeHGlobal(ptr);
            // The loop walks the original list, so duplicates dropped before the call are also
            // cleared.
            if (ret == DoPE.ERR.NOERROR)
            {
                foreach (Edc edc in EdcList)   
                {
                    edc._OpenLinkInfo.Internal.DoPEHdl = IntPtr.Zero;
                    edc._OpenLinkInfo = null;
                }
            }
            return ret;
        }
        
 
    }
}
