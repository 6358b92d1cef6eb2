using System;
using System.Runtime.InteropServices;
using static Alvotro.DoPE.DoPE;


namespace Alvotro.DoPE
{
    [CLSCompliant(true)]
    public class DoPEsyn_internal
    {
        private bool _Disposed;

        public object DoPEOnSynchronizeDataParameter = new object();

        /// <summary>
        /// This field keeps the delegate reachable for as long as this object lives, so the garbage
        /// collector cannot collect it while the native side may still call through the function
        /// pointer.
        /// </summary>
        [MarshalAs(UnmanagedType.FunctionPtr)]
        private InternalOnSynchronizeDataHdlr InternalOnSynchronizeDataCallback = null;
        public event OnSynchronizeDataHdlr DoPEOnSynchronizeDataHdlr;

        public object DoPEOnSynchronizeDataOverflowParameter = new object();

        [MarshalAs(UnmanagedType.FunctionPtr)]
        private InternalOnSynchronizeDataOverflowHdlr InternalOnSynchronizeDataOverflowCallback = null;
        public event OnSynchronizeDataOverflowHdlr DoPEOnSynchronizeDataOverflowHdlr;


        public DoPEsyn_internal()
        {
            // The delegates are stored in fields before they are registered, so the instance
            // handed to the DLL is the same one the fields keep alive.
            InternalOnSynchronizeDataCallback = DoPEOnSynchronizeDataCallbackFired;
            InternalOnSynchronizeDataOverflowCallback = DoPEOnSynchronizeDataOverflowCallbackFired;
            // pass a method of this class to the DLL, which DoPE can use as a callback
            InternalSetOnSynchronizeDataHdlr(InternalOnSynchronizeDataCallback, IntPtr.Zero);
            // pass a method of this class to the DLL, which DoPE can use as a callback
            InternalSetOnSynchronizeDataOverflowHdlr(InternalOnSynchronizeDataOverflowCallback, IntPtr.Zero);
        }

        ~DoPEsyn_internal()
        {
            // call the virtual Dispose method
            Dispose(false);
        }

        /// <summary>
        /// Explitly release all references still hold to the synchronization event listeners.
        /// </summary>
        internal void Dispose()
        {
            Dispose(true);
            // Take yourself off the Finalization queue 
            // to prevent finalization code for this object
            // from executing a second time.
            GC.SuppressFinalize(this);
        }


        protected virtual void Dispose(bool disposing)
        {
            // Repeated Dispose calls do nothing. Only the managed subscribers are detached, so
            // later native callbacks find no subscriber and return 0.
            if (!_Disposed)
            {
                UnsubscribeAllEventListeners();
                _Disposed = true;
            }
        }


        private void UnsubscribeAllEventListeners()
        {
            this.DoPEOnSynchronizeDataHdlr = null;
            this.DoPEOnSynchronizeDataOverflowHdlr = null;
        }


        /// <summary>
        /// Keeps the list order: Handles[i] is the handle of ListEdc[i]. An empty list gives an
        /// empty array.
        /// </summary>
        private nint[] CopyHandlesIntoArray(EdcList ListEdc)
        {
            nint[] Handles = new nint[ListEdc.Count];
            for (int i = 0; i < ListEdc.Count; i++)
            {
                Handles[i] = ListEdc[i].DoPEHdl;
            }
            return Handles;
        }


        /// <summary>
        /// Linear search that returns the first EDC with the given handle, or null when none
        /// matches.
        /// </summary>
        private Edc GetEdcMatchingToHandle(EdcList ListEdc, IntPtr DoPEHdl)
        {
            foreach (Edc edc in ListEdc)
            {
                if (edc.DoPEHdl == DoPEHdl)
                {
                    return edc;
                }
            }
            return null;
        }


        /// <summary>
        /// Copies the native sample array into managed LinkData structs before calling the
        /// subscriber. Returns the subscriber's result, or 0 when nobody is subscribed.
        /// </summary>
        private int DoPEOnSynchronizeDataCallbackFired(ref InternalOnSynchronizeData internalData, IntPtr Parameter)
        {		
		OnSynchronizeDataHdlr OnSynchronizeDataHandler = DoPEOnSynchronizeDataHdlr;
		if (OnSynchronizeDataHandler != null)
		{
			OnSynchronizeData onSynchronizeData = new OnSynchronizeData();
			
			onSynchronizeData.DoPError = internalData.DoPError;
			
			onSynchronizeData.nData = internalData.nData;
            // When nData is 0, the array is empty and the copy loop does not run.
            onSynchronizeData.Sample = new LinkData[internalData.nData];
			
			onSynchronizeData.Occupied = internalData.Occupied;
			
			// marshal the unmanaged array into a managed array
            Int32 DataSize = Marshal.SizeOf(typeof(LinkData));
            IntPtr curr = internalData.Sample;
            for (int i = 0; i < internalData.nData; i++)
            {
                onSynchronizeData.Sample[i] = (LinkData)Marshal.PtrToStructure(curr, typeof(LinkData));
                // The pointer steps by the marshaled struct size. For example, with a size of 24
                // bytes, element 2 is read at Sample + 48.
                curr = new IntPtr((long)curr + DataSize);
            }
          
			return OnSynchronizeDataHandler(ref onSynchronizeData, DoPEOnSynchronizeDataParameter);
		}
		return 0;
        }
        
        
        /// <summary>
        /// Returns the subscriber's result, or 0 when nobody is subscribed.
        /// </summary>
        private int DoPEOnSynchronizeDataOverflowCallbackFired(IntPtr Parameter)
        {		
		OnSynchronizeDataOverflowHdlr OnSynchronizeDataOverflowHandler = DoPEOnSynchronizeDataOverflowHdlr;
		if (OnSynchronizeDataOverflowHandler != null)
		{

			return OnSynchronizeDataOverflowHandler(DoPEOnSynchronizeDataOverflowParameter);
		}
		return 0;
        }
        
        /// <summary>
        /// Waits for all given EDCs to send influence coefficients which are indicated by the 'ep' byte of the coeffficient packets. All EDCs are synchronized 
        /// after that. So sampling is done at the same time. 
        /// </summary>
        /// <param name="ListEdc">An EDC list that includes two or more EDCs</param>
        public ERR SynchronizeData(EdcList ListEdc, out Edc MasterEdc)
        {
            ERR R = ERR.NOERROR;
            MasterEdc = null;
            if (ListEdc == null)
            {
                R = ERR.PARAMETER;
            }
            else
            {
                try
                {
                    IntPtr FirstEdc = IntPtr.Zero;
                    nint[] Handles = CopyHandlesIntoArray(ListEdc);
                    // Pinning keeps the array from moving while the native call receives a
                    // reference to its first element.
                    GCHandle Pin = GCHandle.Alloc(Handles, GCHandleType.Pinned);
                    try
                    {
                        // An empty list makes Handles[0] throw IndexOutOfRangeException, which the
                        // catch below turns into ERR.INTERNAL after the pin is freed.
                        R = (ERR)InternalSynchronizeData(ref Handles[0], ref FirstEdc);
                        // MasterEdc stays null when the handle returned by the DLL matches no EDC in
                        // the list.
                        MasterEdc = GetEdcMatchingToHandle(ListEdc, FirstEdc);
                    }
                    finally
                    {
                        Pin.Free();
                    }
                }
                catch (Exception)
                {
                    R = ERR.INTERNAL;
                }
            }
            return R;
        }
    }
}
