using System;

using System.Security.Permissions;
using System.Runtime.ConstrainedExecution;
using System.Runtime.Versioning;
using static Alvotro.DoPE.DoPE;

namespace Alvotro.DoPE
{
    /// <summary>
    /// Represents all functions of the DoPE.API giving access to a physical device
    /// as parent object that can hold further information, such as DoPE datastructures.  
    /// </summary>
    [CLSCompliant(true)]
    public class Edc : IDisposable
    {
        // contains all information about the open connection, such as
        // port-information, module information and handle to DoPE.API
        internal OpenLinkInfo _OpenLinkInfo;
       
        /// Has Dispose already been called? 
        private bool _Disposed = false;
        
        // Provides convenient access to all DoPE functions (proxy design pattern)
        
        public DoPEblock Block;
        public DoPEcheck Check;
        public DoPEcmc Cmc;
        public DoPEcorr Corr;
        public DoPEctrl Ctrl;
        public DoPEdata Data;
        public DoPEdebug Debug;
        public DoPEdisplay Display;
        /// <summary>
        /// Proxy object to access the DoPE.API error handler. 
        /// </summary>
        public DoPEeh Eh;
        /// <summary>
        /// Proxy object with methods to access the DoPE.API ILC functions
        /// </summary>
        public DoPEilc Ilc;
        public DoPEinfo Info;
        public DoPEio Io;
        public DoPEiosignal IoSignal;
        public DoPEkey Key;
        public DoPEmove Move;
        public DoPEoutput Output;
        public DoPErmc Rmc;
        public DoPEsensor Sensor;
        public DoPEsersen SerSen;
        public DoPEsetup Setup;
        public DoPEsyn Syn;
        public DoPEtare Tare;


        /// <summary>
        /// Creates an EDC object and an open DoPE link witch is used to communicate with
        /// a physically connected device. 
        /// </summary>
        internal Edc(OpenLinkInfo OpenLinkInfo)
        {
            // Init must follow the assignment, because the proxies are given this Edc and read the
            // link handle through it.
            CheckApi();
            _OpenLinkInfo = OpenLinkInfo;
            Init();
        }


        /// <summary>
        /// Constructor intended for developers integrating DoPE.API to other frameworks: 
        /// Creates an offline EDC object which doesn't communicate with
        /// a physically connected device. Instead the EDC object represents offline behavior 
        /// and can be used for example for simulation and testing. 
        /// </summary>
        public Edc()
        {
            // Unlike the other constructors, this one skips CheckApi and opens no link. DoPEHdl
            // stays zero, so IsConnected returns false and Dispose closes nothing.
            _OpenLinkInfo = new OpenLinkInfo();
            _OpenLinkInfo.Internal.PortInfo.Name = "Offline";
            _OpenLinkInfo.Internal.ModuleInfo.Name = "Offline";
            _OpenLinkInfo.Internal.DoPEHdl = IntPtr.Zero;
            Init();
        }


        /// <summary>
        /// Creates an EDC object and calls the QuickOpen function of the DoPE.API which is using reasonable defaults.
        /// </summary>
        public Edc(OpenBy OpenMode, int Id)
            : this(OpenMode, Id, DoPE.RcvBuffers, DoPE.XmitBuffers, DoPE.DataBuffers, null)
        {
        }


        /// <summary>
        /// Creates an EDC object and calls a Open method of the DoPE.API depending on OpenBy reseult.
        /// </summary>
        public Edc(OpenBy OpenMode, int Id, int RcvBuffers, int XmitBuffers, int DataBuffers, object Reserved)
        {
            CheckApi();
            _OpenLinkInfo = new OpenLinkInfo();
            // The handle starts at zero and is written by the open call through the ref into
            // _OpenLinkInfo, which is where the DoPEHdl property reads it.
            _OpenLinkInfo.Internal.DoPEHdl = IntPtr.Zero;

            // Call the selected function
            ERR ret;
            // Only DeviceId and FunctionId are supported. Any other mode throws DoPEException
            // before any native call is made.
            switch (OpenMode)
            {
                case(OpenBy.DeviceId):
                    ret = (ERR)InternalOpenDeviceID(Id, RcvBuffers, XmitBuffers, DataBuffers,
                        DoPE.APIVERSION, IntPtr.Zero, ref _OpenLinkInfo.Internal.DoPEHdl);
                    break;
                case(OpenBy.FunctionId):
                    ret = (ERR)InternalOpenFunctionID(Id, RcvBuffers, XmitBuffers, DataBuffers,
                        DoPE.APIVERSION, IntPtr.Zero, ref _OpenLinkInfo.Internal.DoPEHdl);
                    break;
                default:    // not implemented
                    string msg = string.Format("Cannot open EDC by {0}. OpenBy \"{0}\" is not implemented!", OpenMode);
                    throw new DoPEException(msg);
            }

            // If the function returns an error the object is not initialized!     
            if (ret == ERR.NOERROR)
            {
                // Success is decided by the open call alone. Init runs after the port and module
                // queries whatever they return.
                ret = (ERR)InternalCurrentPortInfo(DoPEHdl, ref _OpenLinkInfo.Internal.PortInfo);
                ret = (ERR)InternalRdModuleInfo(DoPEHdl, 0, ref _OpenLinkInfo.Internal.ModuleInfo);
                Init();
            }
            else
            {
                // When the open fails, the exception carries the native error code, and no proxy
                // objects are created.
                string msg = string.Format("Cannot open EDC by {0}.", OpenMode);
                throw new DoPEException(msg, ret);
            }
        }


        /// <summary>
        /// Initializes all proxy object to access the DoPE API functions.
        /// </summary>
        private void Init()
        {
            // Every proxy receives this Edc as its owner.
            Block = new DoPEblock(this);
            Check = new DoPEcheck(this);
            Cmc = new DoPEcmc(this);
            Corr = new DoPEcorr(this);
            Ctrl = new DoPEctrl(this);
            Data = new DoPEdata(this);
            Debug = new DoPEdebug(this);
            Display = new DoPEdisplay(this);
            Eh = new DoPEeh(this);
            Info = new DoPEinfo(this);
            Ilc = new DoPEilc(this);
            Io = new DoPEio(this);
            IoSignal = new DoPEiosignal(this);
            Key = new DoPEkey(this);
            Move = new DoPEmove(this);
            Output = new DoPEoutput(this);
            Rmc = new DoPErmc(this);
            Sensor = new DoPEsensor(this);
            SerSen = new DoPEsersen(this);
            Setup = new DoPEsetup(this);
            Syn = new DoPEsyn(this);
            Tare = new DoPEtare(this);
        }



        /// <summary>
        /// Default destructor.
        /// </summary>
        ~Edc()
        {
            // call the virtual Dispose method  
            // set Disposing to false
            Dispose(false);
        }

        #region IDisposable implementation

        /// <summary>
        /// Explitly release all references still hold to DoPE structures. Retrieve this
        /// EDC and try to close it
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
        /// Takes care of closing the DoPE.API link
        /// </summary>
        // This Dispose(Boolean) method is used internally and is designed to 
        // be called by both a public parameterless Dispose() method and a
        // protected overridden Finalize() method. If disposing equals true, the method has been 
        // called directly or indirectly by a user's code. Managed and unmanaged resources 
        // can be disposed. If disposing equals false, the method has been 
        // called by the runtime from inside the finalizer and you should not reference 
        // other objects, only unmanaged resources can be disposed.
        protected virtual void Dispose(bool disposing)  
        {
            // Guards against closing the link twice.
            if (!_Disposed)
            {
                ERR ret = ERR.NOERROR;

                // _OpenLinkInfo=null means the link was already closed
                if (_OpenLinkInfo != null && _OpenLinkInfo.Internal.DoPEHdl != IntPtr.Zero)
                {
                    // Releases all still hold references managed by the error handler
                    // Every DoPE function that uses this error handler code block
                    // is no longer allowed to access any managed object
                    if (Eh != null)
                    {
                        // The error handler releases its managed references before the link handle
                        // is closed.
                        Eh.Dispose();
                    }

                    ret = (ERR)InternalCloseLink(ref _OpenLinkInfo.Internal.DoPEHdl);
                    // was the close link function call succesful, do we have 
                    // to clean the handle pointer?
                    if (ret == ERR.NOERROR)
                    {
                        // After a successful close, DoPEHdl returns zero, IsConnected returns
                        // false, and PortInfo and ModuleInfo throw NullReferenceException because
                        // _OpenLinkInfo is null.
                        _OpenLinkInfo.Internal.DoPEHdl = IntPtr.Zero;
                        _OpenLinkInfo = null;
                    }
                    else if (disposing)
                    {
                        // _Disposed stays false and GC.SuppressFinalize is not reached, so a later
                        // Dispose call or the finalizer tries the close again. The finalizer throws
                        // nothing, since an exception there would end the process.
                        throw (new DoPEException("Edc: Dispose failed!", ret));
                    }
                }
                // Also reached when no link was ever open, as with an offline Edc.
                _Disposed = true;
            }
        }

        #endregion IDisposable implementation

        #region Public read-/writeable properties

        /// <summary>
        /// Returns the DoPE.API communication link
        /// </summary>
        public nint DoPEHdl
        {
            get
            {
                // A closed link reports a zero handle.
                if (_OpenLinkInfo == null)
                {
                    return IntPtr.Zero;
                }
                return this._OpenLinkInfo.Internal.DoPEHdl;
            }
        }


        /// <summary>
        /// Return DoPEHdl as integer 32 which can be passed to the
        /// the unmanaged DoPE DLL. 
        /// </summary>
        public int DoPEDllHdl
        {
            get
            {
                if (_OpenLinkInfo == null)
                {
                    return 0;
                }
                // IntPtr.ToInt32 throws OverflowException in a 64-bit process when the handle
                // value does not fit in 32 bits.
                return DoPEHdl.ToInt32();
            }
        }


        /// <summary>
        /// Port information is retrieved from DoPE.API internally which 
        /// provides port information by referencing pointer onto structure 
        /// containing information about the port on which this EDC communicates. 
        /// This is just a wrapper class.
        /// </summary>
        public PortInfo PortInfo
        {
            get
            {
                // Throws NullReferenceException once the link has been closed, because
                // _OpenLinkInfo is then null.
                return _OpenLinkInfo.Internal.PortInfo;
            }
        }


        /// <summary>
        /// Module information is filled internally by the DoPE.API and 
        /// provides information by referencing pointer onto structure containing
        /// information about the device this EDC is linked to. 
        /// This is just a wrapper class.
        /// </summary>
        public ModuleInfo ModuleInfo
        {
            get
            {
                return this._OpenLinkInfo.Internal.ModuleInfo;
            }
        }
        #endregion Public read-/writeable properties

        #region Stability Tests 
        public bool IsConnected()
        {
            // False for an offline Edc and after a successful Dispose.
            return (DoPEHdl != IntPtr.Zero);
        }


        /// <summary>
        /// Retrieves if resources are released.
        /// </summary>
        public bool IsDisposed()
        {
            // True after Dispose even when there was never a link to close.
            return this._Disposed;
        }
        #endregion Stability Tests


        #region Overriden Object.GetHashCode

        /// <summary>
        /// Overriden Object.GetHashCode: returns the base class implementation.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        #endregion Overriden Object.GetHashCode
    }
}
