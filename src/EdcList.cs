using System;
using System.Collections;
using System.Collections.Generic;
using static Alvotro.DoPE.DoPE;

namespace Alvotro.DoPE
{
    /// <summary>
    /// Holds a collection of EDCs.
    /// </summary>
    [CLSCompliant(true)]
    public class EdcList : IDisposable, IEnumerable<Edc>
    {
        // the list that holds the EDCs
        private readonly List<Edc> _ListEdc;

        // Has Dispose already been called? 
        private bool _Disposed = false;

        internal DoPEopen Open;

        /// <summary>
        /// Proxy object to access the Syn API which allows sychronized sampling
        /// when using multiple EDCs.
        /// </summary>
        public DoPEsyn_internal Syn;

        /// <summary>
        /// Proxy object to access the DoPE.API Setup methods. 
        /// </summary>
        public DoPEsetup Setup;

        /// <summary>
        /// Creates an empty list of EDCs.
        /// </summary>
        public EdcList()
        {           
            // This list opens nothing and creates neither Open nor Syn, so Dispose closes no
            // devices and Syn stays null.
            CheckApi();
            _ListEdc = new List<Edc>();
        }

        /// <summary>
        /// Opens all connected devices using reasonable defaults using a maximum number of EDCs specified.
        /// Fills in a new list passed by reference.
        /// </summary>
        public EdcList(int MaximumNumberOfEdcs)
            : this(DoPE.RcvBuffers, DoPE.XmitBuffers, DoPE.DataBuffers, MaximumNumberOfEdcs)
        {
        }

        /// <summary>
        /// Opens all connected devices using reasonable defaults using a maximum number of EDCs specified.
        /// Fills in a new list passed by reference.
        /// </summary>
        public EdcList(int RcvBuffers, int XmitBuffers, int DataBuffers, int MaximumNumberOfEdcs)
        {
            CheckApi();
            Open = new DoPEopen();
            // Creating Syn registers the native synchronization callbacks, and this happens before
            // any device is opened.
            Syn = new DoPEsyn_internal();
            IntPtr Reserved = IntPtr.Zero;
            // OpenAll creates the list through its out parameter. A readonly field may be assigned
            // this way only inside a constructor.
            ERR Err = Open.OpenAll(RcvBuffers, XmitBuffers, DataBuffers, Reserved, MaximumNumberOfEdcs, out _ListEdc);
            if (Err != ERR.NOERROR)
            {
                // defect occured: Throw a DoPEException
                throw new DoPEException("Cannot open EDC-devices", Err);
            }
        }

        /// <summary>
        /// Destructor. Called by garbage collector (GC) only to clean up
        /// everything that went wrong in developer code. Never call on your own!
        /// Always call Dispose (coupling not possible because Dispose pattern is complex).
        /// </summary>
        ~EdcList()
        {
            // Calls the virtual Dispose function.
            // By calling Dispose(false) we signalize the 
            // Dispose function, that it has been dropped by the GC
            Dispose(false);
        }

        #region IDisposable implementation

        /// <summary>
        /// Explitly release all references still hold to DoPE structures. Retrieve all
        /// EDCs handled within this list and try to close them.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Take yourself off the Finalization queue 
            // to prevent finalization code for this object
            // from executing a second time.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Closes all connected EDc as an entire list.
        /// </summary>
        /// <param name="disposing">Called by GC dispose pattern to clean up if programmer didn't!</param>
        protected virtual void Dispose(bool disposing) 
        {
            if (!_Disposed)
            {
                // Devices are closed only on an explicit Dispose. The finalizer path skips
                // CloseAll because the EDC objects may already have been finalized. Syn is
                // detached on both paths.
                if (disposing)
                {
                    Open?.CloseAll(this);
                }

                Syn?.Dispose();

                _Disposed = true;
            }
        }
        #endregion IDisposable implementation

        #region Stability tests
        /// <summary>
        /// Stability test, test if an EDC is inside the container
        /// </summary>
        internal bool Contains(Edc Edc)
        {
            return _ListEdc.Contains(Edc);
        }

        #endregion Stability tests

        #region Control of the list
        /// <summary>
        /// Checks if the interior of the container is disposed and cannot be used anymore
        /// </summary>
        public bool IsDisposed()
        {
            return _Disposed;
        }

        /// <summary>
        /// Adds EDC to the list, if EDC already in the list do nothing.
        /// </summary>
        public void Add(Edc Edc)
        {
            // Duplicates are rejected using List.Contains, which is a linear search with Equals.
            if (_ListEdc.Contains(Edc))
            {
                return;
            }
            _ListEdc.Add(Edc);
        }

        /// <summary>
        /// Removes an EDC from the list, if EDC not in the list do nothing.
        /// </summary>
        public void Remove(Edc edc)
        {
            // Removing an EDC that is not in the list does nothing.
            if (!_ListEdc.Contains(edc))
            {
                return;
            }
            _ListEdc.Remove(edc);
        }

        /// <summary>
        /// Indexer to access every EDC.
        /// </summary>
        public Edc this[int Index]
        {
            get
            {
                return _ListEdc[Index];
            }
            set
            {
                // Unlike Add, the setter does not check for duplicates.
                _ListEdc[Index] = value;
            }
        }

        /// <summary>
        /// Number of managed EDCs.
        /// </summary>
        public int Count
        {
            get
            {
                return _ListEdc.Count;
            }
        }


        public IEnumerator<Edc> GetEnumerator()
        {
            // The enumerator walks the live list rather than a copy. Unlike List's own enumerator,
            // it does not detect changes made during enumeration.
            return new EdcListEnumerator(_ListEdc);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return new EdcListEnumerator(_ListEdc);
        }
        #endregion Control of the list
    }

    /// <summary>
    /// Starts before the first element. Current throws InvalidOperationException until MoveNext has
    /// returned true, and again after the end.
    /// </summary>
    public class EdcListEnumerator : IEnumerator<Edc>
    {
        private List<Edc> _ListEdc;
        private int _Position = -1;

        public EdcListEnumerator(List<Edc> ListEdc)
        {
            this._ListEdc = ListEdc;
        }

        // IDisposable
        public void Dispose()
        {

        }

        public Edc Current
        {
            get
            {
                if (_Position < 0 || _Position >= _ListEdc.Count)
                {
                    throw new InvalidOperationException();
                }
                return _ListEdc[_Position];
            }
        }

        object IEnumerator.Current
        {
            get
            {
                if (_Position < 0 || _Position >= _ListEdc.Count)
                {
                    throw new InvalidOperationException();
                }
                return _ListEdc[_Position];
            }
        }

        public bool MoveNext()
        {
            _Position++;
            // Keeps incrementing past the end. Every call after the last element returns false.
            return (_Position < _ListEdc.Count);
        }

        public void Reset()
        {
            _Position = -1;
        }
    }
}
