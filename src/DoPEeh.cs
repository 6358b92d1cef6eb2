/*
 * Bridges callbacks from native code for one handle to ordinary .NET events. The constructor
 * creates one private delegate per message kind, each bound to a trampoline method in this class,
 * and registers all of them with the native layer under the handle that Edc supplies. When native
 * code fires a callback, the trampoline reads the current subscriber list for that kind and
 * invokes it with the matching public Parameter object, returning 0 when nobody listens.
 * Subscriptions are added and removed with compare-and-swap loops, so subscribing threads and
 * callback threads share the backing fields without locks. Disposal drops every subscriber and
 * registers null delegates in place of the trampolines.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace Alvotro.DoPE
{
    /// <summary>
    /// Only code in this assembly can create or dispose an instance, because the constructor and
    /// the parameterless Dispose are internal. Outside callers see the events, the Parameter
    /// objects and the three native wrappers at the end.
    /// </summary>
    [CLSCompliant(true)]
    public class DoPEeh
    {
        /// <summary>
        /// Supplies DoPEHdl for every native call. It is assigned once in the constructor and read
        /// again by SetHandlers during disposal, so the handle it holds must still be valid at that
        /// point.
        /// </summary>
        private Edc Edc;

        /// <summary>
        /// Becomes true after the first complete teardown, so any later call to Dispose(bool) does
        /// nothing.
        /// </summary>
        private bool _Disposed;

        /// <summary>
        /// Holds the delegate handed to native code for line-state callbacks. Storing it in a field
        /// keeps it reachable while this object lives. A delegate referenced only by native code
        /// could be collected, which would leave native code holding a function pointer to nothing.
        /// </summary>
        [MarshalAs(UnmanagedType.FunctionPtr)]
        private DoPE.InternalOnLineHdlr InternalOnLineCallback;
		/// <summary>
		/// Subscriber list behind OnLineHdlr; null means nobody is subscribed. OnLineCallbackFired
		/// reads it once per callback.
		/// </summary>
		private DoPE.OnLineHdlr _OnLineHdlr;
        /// <summary>
        /// Explicit accessors update _OnLineHdlr through compare-and-swap loops, so a list is never
        /// changed in place while a trampoline may be invoking it.
        /// </summary>
        public event DoPE.OnLineHdlr OnLineHdlr
		{
			add
			{
				// Snapshot of the current list. Each pass of the loop retries from whatever value
				// the previous swap reported.
				DoPE.OnLineHdlr OnLineHandler = _OnLineHdlr;
				DoPE.OnLineHdlr previous;
				
				do
				{
					// The exit test casts both sides to object so it compares references. Delegate
					// == compares targets and methods, so it could end the loop when another
					// thread had stored an equal but different list.
					previous = OnLineHandler;
					
					// Combine builds a new list and leaves previous untouched, so a trampoline
					// already invoking previous is unaffected. Combining with a null value returns
					// previous, so adding null changes nothing.
					DoPE.OnLineHdlr combined = (DoPE.OnLineHdlr) Delegate.Combine(previous, value);
					// The swap stores combined only if the field still holds previous, and it
					// returns the value it found. Example: two threads add A and B to an empty
					// list. If A's swap wins, B's swap returns A, B's loop repeats with previous =
					// A and stores A+B.
					OnLineHandler = Interlocked.CompareExchange(ref _OnLineHdlr, combined, previous);
				}
				while ((object) OnLineHandler != (object) previous);
			}
			remove
			{
				// Removal follows the same snapshot and retry pattern as add.
				DoPE.OnLineHdlr OnLineHandler = _OnLineHdlr;
				DoPE.OnLineHdlr previous;
				
				do
				{
					previous = OnLineHandler;
					
					// Remove takes out the last occurrence of value, so removing A from A+B+A
					// leaves A+B. If value is absent, the same list comes back and the swap
					// rewrites it unchanged. Removing the only handler yields null.
					DoPE.OnLineHdlr remaining = (DoPE.OnLineHdlr) Delegate.Remove(previous, value);
					// If another thread changed the field since the snapshot, the swap fails and
					// returns the newer list, and the removal is redone on that list.
					OnLineHandler = Interlocked.CompareExchange(ref _OnLineHdlr, remaining, previous);
				}
				while ((object) OnLineHandler != (object) previous);
			}
		}

        /// <summary>
        /// Bound to OnDataBlockCallbackFired, the only trampoline that converts its native payload
        /// instead of passing it straight through.
        /// </summary>
        [MarshalAs(UnmanagedType.FunctionPtr)]
        private DoPE.InternalOnDataBlockHdlr InternalOnDataBlockCallback;
        private DoPE.OnDataBlockHdlr _OnDataBlockHdlr;
        /// <summary>
        /// Same add and remove rules as OnLineHdlr, applied to _OnDataBlockHdlr.
        /// </summary>
        public event DoPE.OnDataBlockHdlr OnDataBlockHdlr
		{
			add
			{
				DoPE.OnDataBlockHdlr OnDataBlockHandler = _OnDataBlockHdlr;
				DoPE.OnDataBlockHdlr previous;
				
                do
				{
					previous = OnDataBlockHandler;
					
                    DoPE.OnDataBlockHdlr combined = (DoPE.OnDataBlockHdlr) Delegate.Combine(previous, value);
					// The swap fails whenever a concurrent add or remove got in first; the loop
					// then retries with the value it found.
					OnDataBlockHandler = Interlocked.CompareExchange(ref _OnDataBlockHdlr, combined, previous);
				}
				while ((object) OnDataBlockHandler != (object) previous);
			}
			remove
			{
				DoPE.OnDataBlockHdlr OnDataBlockHandler = _OnDataBlockHdlr;
				DoPE.OnDataBlockHdlr previous;
				
                do
				{
					previous = OnDataBlockHandler;
					
                    DoPE.OnDataBlockHdlr remaining = (DoPE.OnDataBlockHdlr) Delegate.Remove(previous, value);
					OnDataBlockHandler = Interlocked.CompareExchange(ref _OnDataBlockHdlr, remaining, previous);
				}
				while ((object) OnDataBlockHandler != (object) previous);
			}
		}

        /// <summary>
        /// Bound to OnCommandErrorCallbackFired, which passes the native DoPE.OnCommandError
        /// structure by ref to subscribers.
        /// </summary>
        [MarshalAs(UnmanagedType.FunctionPtr)]
        private DoPE.InternalOnCommandErrorHdlr InternalOnCommandErrorCallback;
        private DoPE.OnCommandErrorHdlr _OnCommandErrorHdlr;
        /// <summary>
        /// Subscribers attach here. Every event in this class uses the same lock-free accessor
        /// pattern, each on its own backing field.
        /// </summary>
        public event DoPE.OnCommandErrorHdlr OnCommandErrorHdlr
		{
			add
			{
				DoPE.OnCommandErrorHdlr OnCommandErrorHandler = _OnCommandErrorHdlr;
				DoPE.OnCommandErrorHdlr previous;
				
                do
				{
					previous = OnCommandErrorHandler;
					
                    DoPE.OnCommandErrorHdlr combined = (DoPE.OnCommandErrorHdlr) Delegate.Combine(previous, value);
					OnCommandErrorHandler = Interlocked.CompareExchange(ref _OnCommandErrorHdlr, combined, previous);
				}
				while ((object) OnCommandErrorHandler != (object) previous);
			}
			remove
			{
				DoPE.OnCommandErrorHdlr OnCommandErrorHandler = _OnCommandErrorHdlr;
				DoPE.OnCommandErrorHdlr previous;
				
                do
				{
					previous = OnCommandErrorHandler;
					
                    DoPE.OnCommandErrorHdlr remaining = (DoPE.OnCommandErrorHdlr) Delegate.Remove(previous, value);
					OnCommandErrorHandler = Interlocked.CompareExchange(ref _OnCommandErrorHdlr, remaining, previous);
				}
				while ((object) OnCommandErrorHandler != (object) previous);
			}
		}

        /// <summary>
        /// Bound to OnPosMsgCallbackFired. Its payload type, DoPE.OnPosMsg, is shared with the two
        /// position events that follow.
        /// </summary>
        [MarshalAs(UnmanagedType.FunctionPtr)]
        private DoPE.InternalOnPosMsgHdlr InternalOnPosMsgCallback;
        private DoPE.OnPosMsgHdlr _OnPosMsgHdlr;
        public event DoPE.OnPosMsgHdlr OnPosMsgHdlr
		{
			add
			{
				DoPE.OnPosMsgHdlr OnPosMsgHandler = _OnPosMsgHdlr;
				DoPE.OnPosMsgHdlr previous;
				
                do
				{
					previous = OnPosMsgHandler;
					
                    DoPE.OnPosMsgHdlr combined = (DoPE.OnPosMsgHdlr) Delegate.Combine(previous, value);
					OnPosMsgHandler = Interlocked.CompareExchange(ref _OnPosMsgHdlr, combined, previous);
				}
				while ((object) OnPosMsgHandler != (object) previous);
			}
			remove
			{
				DoPE.OnPosMsgHdlr OnPosMsgHandler = _OnPosMsgHdlr;
				DoPE.OnPosMsgHdlr previous;
				
                do
				{
					previous = OnPosMsgHandler;
					
                    DoPE.OnPosMsgHdlr remaining = (DoPE.OnPosMsgHdlr) Delegate.Remove(previous, value);
					OnPosMsgHandler = Interlocked.CompareExchange(ref _OnPosMsgHdlr, remaining, previous);
				}
				while ((object) OnPosMsgHandler != (object) previous);
			}
		}

        /// <summary>
        /// Bound to OnTPosMsgCallbackFired. The payload is a DoPE.OnPosMsg as for OnPosMsgHdlr, but
        /// it goes to a separate subscriber list and Parameter object.
        /// </summary>
        [MarshalAs(UnmanagedType.FunctionPtr)]
        private DoPE.InternalOnTPosMsgHdlr InternalOnTPosMsgCallback;
        private DoPE.OnTPosMsgHdlr _OnTPosMsgHdlr;
        public event DoPE.OnTPosMsgHdlr OnTPosMsgHdlr
		{
			add
			{
				DoPE.OnTPosMsgHdlr OnTPosMsgHandler = _OnTPosMsgHdlr;
				DoPE.OnTPosMsgHdlr previous;
				
                do
				{
					previous = OnTPosMsgHandler;
					
                    DoPE.OnTPosMsgHdlr combined = (DoPE.OnTPosMsgHdlr) Delegate.Combine(previous, value);
					OnTPosMsgHandler = Interlocked.CompareExchange(ref _OnTPosMsgHdlr, combined, previous);
				}
				while ((object) OnTPosMsgHandler != (object) previous);
			}
			remove
			{
				DoPE.OnTPosMsgHdlr OnTPosMsgHandler = _OnTPosMsgHdlr;
				DoPE.OnTPosMsgHdlr previous;
				
                do
				{
					previous = OnTPosMsgHandler;
					
                    DoPE.OnTPosMsgHdlr remaining = (DoPE.OnTPosMsgHdlr) Delegate.Remove(previous, value);
					OnTPosMsgHandler = Interlocked.CompareExchange(ref _OnTPosMsgHdlr, remaining, previous);
				}
				while ((object) OnTPosMsgHandler != (object) previous);
			}
		}

        /// <summary>
        /// Bound to OnLPosMsgCallbackFired, the third user of the DoPE.OnPosMsg payload, again with
        /// its own list and Parameter.
        /// </summary>
        [MarshalAs(UnmanagedType.FunctionPtr)]
        private DoPE.InternalOnLPosMsgHdlr InternalOnLPosMsgCallback;
        private DoPE.OnLPosMsgHdlr _OnLPosMsgHdlr;
        public event DoPE.OnLPosMsgHdlr OnLPosMsgHdlr
		{
			add
			{
				DoPE.OnLPosMsgHdlr OnLPosMsgHandler = _OnLPosMsgHdlr;
				DoPE.OnLPosMsgHdlr previous;
				
                do
				{
					previous = OnLPosMsgHandler;
					
                    DoPE.OnLPosMsgHdlr combined = (DoPE.OnLPosMsgHdlr) Delegate.Combine(previous, value);
					OnLPosMsgHandler = Interlocked.CompareExchange(ref _OnLPosMsgHdlr, combined, previous);
				}
				while ((object) OnLPosMsgHandler != (object) previous);
			}
			remove
			{
				DoPE.OnLPosMsgHdlr OnLPosMsgHandler = _OnLPosMsgHdlr;
				DoPE.OnLPosMsgHdlr previous;
				
                do
				{
					previous = OnLPosMsgHandler;
					
                    DoPE.OnLPosMsgHdlr remaining = (DoPE.OnLPosMsgHdlr) Delegate.Remove(previous, value);
					OnLPosMsgHandler = Interlocked.CompareExchange(ref _OnLPosMsgHdlr, remaining, previous);
				}
				while ((object) OnLPosMsgHandler != (object) previous);
			}
		}

        /// <summary>
        /// Bound to OnSftMsgCallbackFired, which passes DoPE.OnSftMsg through by ref.
        /// </summary>
        [MarshalAs(UnmanagedType.FunctionPtr)]
        private DoPE.InternalOnSftMsgHdlr InternalOnSftMsgCallback;
        private DoPE.OnSftMsgHdlr _OnSftMsgHdlr;
        public event DoPE.OnSftMsgHdlr OnSftMsgHdlr
		{
			add
			{
				DoPE.OnSftMsgHdlr OnSftMsgHandler = _OnSftMsgHdlr;
				DoPE.OnSftMsgHdlr previous;
				
                do
				{
					previous = OnSftMsgHandler;
					
                    DoPE.OnSftMsgHdlr combined = (DoPE.OnSftMsgHdlr) Delegate.Combine(previous, value);
					OnSftMsgHandler = Interlocked.CompareExchange(ref _OnSftMsgHdlr, combined, previous);
				}
				while ((object) OnSftMsgHandler != (object) previous);
			}
			remove
			{
				DoPE.OnSftMsgHdlr OnSftMsgHandler = _OnSftMsgHdlr;
				DoPE.OnSftMsgHdlr previous;
				
                do
				{
					previous = OnSftMsgHandler;
					
                    DoPE.OnSftMsgHdlr remaining = (DoPE.OnSftMsgHdlr) Delegate.Remove(previous, value);
					OnSftMsgHandler = Interlocked.CompareExchange(ref _OnSftMsgHdlr, remaining, previous);
				}
				while ((object) OnSftMsgHandler != (object) previous);
			}
		}

        /// <summary>
        /// Bound to OnOffsCMsgCallbackFired, which passes DoPE.OnOffsCMsg through by ref.
        /// </summary>
        [MarshalAs(UnmanagedType.FunctionPtr)]
        private DoPE.InternalOnOffsCMsgHdlr InternalOnOffsCMsgCallback;
        private DoPE.OnOffsCMsgHdlr _OnOffsCMsgHdlr;
        public event DoPE.OnOffsCMsgHdlr OnOffsCMsgHdlr
		{
			add
			{
				DoPE.OnOffsCMsgHdlr OnOffsCMsgHandler = _OnOffsCMsgHdlr;
				DoPE.OnOffsCMsgHdlr previous;
				
                do
				{
					previous = OnOffsCMsgHandler;
					
                    DoPE.OnOffsCMsgHdlr combined = (DoPE.OnOffsCMsgHdlr) Delegate.Combine(previous, value);
					OnOffsCMsgHandler = Interlocked.CompareExchange(ref _OnOffsCMsgHdlr, combined, previous);
				}
				while ((object) OnOffsCMsgHandler != (object) previous);
			}
			remove
			{
				DoPE.OnOffsCMsgHdlr OnOffsCMsgHandler = _OnOffsCMsgHdlr;
				DoPE.OnOffsCMsgHdlr previous;
				
                do
				{
					previous = OnOffsCMsgHandler;
					
                    DoPE.OnOffsCMsgHdlr remaining = (DoPE.OnOffsCMsgHdlr) Delegate.Remove(previous, value);
					OnOffsCMsgHandler = Interlocked.CompareExchange(ref _OnOffsCMsgHdlr, remaining, previous);
				}
				while ((object) OnOffsCMsgHandler != (object) previous);
			}
		}

        /// <summary>
        /// Bound to OnCheckMsgCallbackFired, which passes DoPE.OnCheckMsg through by ref.
        /// </summary>
        [MarshalAs(UnmanagedType.FunctionPtr)]
        private DoPE.InternalOnCheckMsgHdlr InternalOnCheckMsgCallback;
        private DoPE.OnCheckMsgHdlr _OnCheckMsgHdlr;
        public event DoPE.OnCheckMsgHdlr OnCheckMsgHdlr
		{
			add
			{
				DoPE.OnCheckMsgHdlr OnCheckMsgHandler = _OnCheckMsgHdlr;
				DoPE.OnCheckMsgHdlr previous;
				
                do
				{
					previous = OnCheckMsgHandler;
					
                    DoPE.OnCheckMsgHdlr combined = (DoPE.OnCheckMsgHdlr) Delegate.Combine(previous, value);
					OnCheckMsgHandler = Interlocked.CompareExchange(ref _OnCheckMsgHdlr, combined, previous);
				}
				while ((object) OnCheckMsgHandler != (object) previous);
			}
			remove
			{
				DoPE.OnCheckMsgHdlr OnCheckMsgHandler = _OnCheckMsgHdlr;
				DoPE.OnCheckMsgHdlr previous;
				
                do
				{
					previous = OnCheckMsgHandler;
					
                    DoPE.OnCheckMsgHdlr remaining = (DoPE.OnCheckMsgHdlr) Delegate.Remove(previous, value);
					OnCheckMsgHandler = Interlocked.CompareExchange(ref _OnCheckMsgHdlr, remaining, previous);
				}
				while ((object) OnCheckMsgHandler != (object) previous);
			}
		}

        /// <summary>
        /// Bound to OnRefSignalMsgCallbackFired, which passes DoPE.OnRefSignalMsg through by ref.
        /// </summary>
        [MarshalAs(UnmanagedType.FunctionPtr)]
        private DoPE.InternalOnRefSignalMsgHdlr InternalOnRefSignalMsgCallback;
        private DoPE.OnRefSignalMsgHdlr _OnRefSignalMsgHdlr;
        public event DoPE.OnRefSignalMsgHdlr OnRefSignalMsgHdlr
		{
			add
			{
				DoPE.OnRefSignalMsgHdlr OnRefSignalMsgHandler = _OnRefSignalMsgHdlr;
				DoPE.OnRefSignalMsgHdlr previous;
				
                do
				{
					previous = OnRefSignalMsgHandler;
					
                    DoPE.OnRefSignalMsgHdlr combined = (DoPE.OnRefSignalMsgHdlr) Delegate.Combine(previous, value);
					OnRefSignalMsgHandler = Interlocked.CompareExchange(ref _OnRefSignalMsgHdlr, combined, previous);
				}
				while ((object) OnRefSignalMsgHandler != (object) previous);
			}
			remove
			{
				DoPE.OnRefSignalMsgHdlr OnRefSignalMsgHandler = _OnRefSignalMsgHdlr;
				DoPE.OnRefSignalMsgHdlr previous;
				
                do
				{
					previous = OnRefSignalMsgHandler;
					
                    DoPE.OnRefSignalMsgHdlr remaining = (DoPE.OnRefSignalMsgHdlr) Delegate.Remove(previous, value);
					OnRefSignalMsgHandler = Interlocked.CompareExchange(ref _OnRefSignalMsgHdlr, remaining, previous);
				}
				while ((object) OnRefSignalMsgHandler != (object) previous);
			}
		}

        /// <summary>
        /// Bound to OnSensorMsgCallbackFired, which passes DoPE.OnSensorMsg through by ref.
        /// </summary>
        [MarshalAs(UnmanagedType.FunctionPtr)]
        private DoPE.InternalOnSensorMsgHdlr InternalOnSensorMsgCallback;
        private DoPE.OnSensorMsgHdlr _OnSensorMsgHdlr;
        public event DoPE.OnSensorMsgHdlr OnSensorMsgHdlr
		{
			add
			{
				DoPE.OnSensorMsgHdlr OnSensorMsgHandler = _OnSensorMsgHdlr;
				DoPE.OnSensorMsgHdlr previous;
				
                do
				{
					previous = OnSensorMsgHandler;
					
                    DoPE.OnSensorMsgHdlr combined = (DoPE.OnSensorMsgHdlr) Delegate.Combine(previous, value);
					OnSensorMsgHandler = Interlocked.CompareExchange(ref _OnSensorMsgHdlr, combined, previous);
				}
				while ((object) OnSensorMsgHandler != (object) previous);
			}
			remove
			{
				DoPE.OnSensorMsgHdlr OnSensorMsgHandler = _OnSensorMsgHdlr;
				DoPE.OnSensorMsgHdlr previous;
				
                do
				{
					previous = OnSensorMsgHandler;
					
                    DoPE.OnSensorMsgHdlr remaining = (DoPE.OnSensorMsgHdlr) Delegate.Remove(previous, value);
					OnSensorMsgHandler = Interlocked.CompareExchange(ref _OnSensorMsgHdlr, remaining, previous);
				}
				while ((object) OnSensorMsgHandler != (object) previous);
			}
		}

        /// <summary>
        /// Bound to OnIoSHaltMsgCallbackFired, which passes DoPE.OnIoSHaltMsg through by ref.
        /// </summary>
        [MarshalAs(UnmanagedType.FunctionPtr)]
        private DoPE.InternalOnIoSHaltMsgHdlr InternalOnIoSHaltMsgCallback;
        private DoPE.OnIoSHaltMsgHdlr _OnIoSHaltMsgHdlr;
        public event DoPE.OnIoSHaltMsgHdlr OnIoSHaltMsgHdlr
		{
			add
			{
				DoPE.OnIoSHaltMsgHdlr OnIoSHaltMsgHandler = _OnIoSHaltMsgHdlr;
				DoPE.OnIoSHaltMsgHdlr previous;
				
                do
				{
					previous = OnIoSHaltMsgHandler;
					
                    DoPE.OnIoSHaltMsgHdlr combined = (DoPE.OnIoSHaltMsgHdlr) Delegate.Combine(previous, value);
					OnIoSHaltMsgHandler = Interlocked.CompareExchange(ref _OnIoSHaltMsgHdlr, combined, previous);
				}
				while ((object) OnIoSHaltMsgHandler != (object) previous);
			}
			remove
			{
				DoPE.OnIoSHaltMsgHdlr OnIoSHaltMsgHandler = _OnIoSHaltMsgHdlr;
				DoPE.OnIoSHaltMsgHdlr previous;
				
                do
				{
					previous = OnIoSHaltMsgHandler;
					
                    DoPE.OnIoSHaltMsgHdlr remaining = (DoPE.OnIoSHaltMsgHdlr) Delegate.Remove(previous, value);
					OnIoSHaltMsgHandler = Interlocked.CompareExchange(ref _OnIoSHaltMsgHdlr, remaining, previous);
				}
				while ((object) OnIoSHaltMsgHandler != (object) previous);
			}
		}

        /// <summary>
        /// Bound to OnKeyMsgCallbackFired, which passes DoPE.OnKeyMsg through by ref.
        /// </summary>
        [MarshalAs(UnmanagedType.FunctionPtr)]
        private DoPE.InternalOnKeyMsgHdlr InternalOnKeyMsgCallback;
        private DoPE.OnKeyMsgHdlr _OnKeyMsgHdlr;
        public event DoPE.OnKeyMsgHdlr OnKeyMsgHdlr
		{
			add
			{
				DoPE.OnKeyMsgHdlr OnKeyMsgHandler = _OnKeyMsgHdlr;
				DoPE.OnKeyMsgHdlr previous;
				
                do
				{
					previous = OnKeyMsgHandler;
					
                    DoPE.OnKeyMsgHdlr combined = (DoPE.OnKeyMsgHdlr) Delegate.Combine(previous, value);
					OnKeyMsgHandler = Interlocked.CompareExchange(ref _OnKeyMsgHdlr, combined, previous);
				}
				while ((object) OnKeyMsgHandler != (object) previous);
			}
			remove
			{
				DoPE.OnKeyMsgHdlr OnKeyMsgHandler = _OnKeyMsgHdlr;
				DoPE.OnKeyMsgHdlr previous;
				
                do
				{
					previous = OnKeyMsgHandler;
					
                    DoPE.OnKeyMsgHdlr remaining = (DoPE.OnKeyMsgHdlr) Delegate.Remove(previous, value);
					OnKeyMsgHandler = Interlocked.CompareExchange(ref _OnKeyMsgHdlr, remaining, previous);
				}
				while ((object) OnKeyMsgHandler != (object) previous);
			}
		}

        /// <summary>
        /// Bound to OnRuntimeErrorCallbackFired, which passes DoPE.OnRuntimeError through by ref.
        /// </summary>
        [MarshalAs(UnmanagedType.FunctionPtr)]
        private DoPE.InternalOnRuntimeErrorHdlr InternalOnRuntimeErrorCallback;
        private DoPE.OnRuntimeErrorHdlr _OnRuntimeErrorHdlr;
        public event DoPE.OnRuntimeErrorHdlr OnRuntimeErrorHdlr
		{
			add
			{
				DoPE.OnRuntimeErrorHdlr OnRuntimeErrorHandler = _OnRuntimeErrorHdlr;
				DoPE.OnRuntimeErrorHdlr previous;
				
                do
				{
					previous = OnRuntimeErrorHandler;
					
                    DoPE.OnRuntimeErrorHdlr combined = (DoPE.OnRuntimeErrorHdlr) Delegate.Combine(previous, value);
					OnRuntimeErrorHandler = Interlocked.CompareExchange(ref _OnRuntimeErrorHdlr, combined, previous);
				}
				while ((object) OnRuntimeErrorHandler != (object) previous);
			}
			remove
			{
				DoPE.OnRuntimeErrorHdlr OnRuntimeErrorHandler = _OnRuntimeErrorHdlr;
				DoPE.OnRuntimeErrorHdlr previous;
				
                do
				{
					previous = OnRuntimeErrorHandler;
					
                    DoPE.OnRuntimeErrorHdlr remaining = (DoPE.OnRuntimeErrorHdlr) Delegate.Remove(previous, value);
					OnRuntimeErrorHandler = Interlocked.CompareExchange(ref _OnRuntimeErrorHdlr, remaining, previous);
				}
				while ((object) OnRuntimeErrorHandler != (object) previous);
			}
		}

        /// <summary>
        /// Bound to OnOverflowCallbackFired. Its payload is a plain int passed by value rather than
        /// a structure.
        /// </summary>
        [MarshalAs(UnmanagedType.FunctionPtr)]
        private DoPE.InternalOnOverflowHdlr InternalOnOverflowCallback;
        private DoPE.OnOverflowHdlr _OnOverflowHdlr;
        public event DoPE.OnOverflowHdlr OnOverflowHdlr
		{
			add
			{
				DoPE.OnOverflowHdlr OnOverflowHandler = _OnOverflowHdlr;
				DoPE.OnOverflowHdlr previous;
				
                do
				{
					previous = OnOverflowHandler;
					
                    DoPE.OnOverflowHdlr combined = (DoPE.OnOverflowHdlr) Delegate.Combine(previous, value);
					OnOverflowHandler = Interlocked.CompareExchange(ref _OnOverflowHdlr, combined, previous);
				}
				while ((object) OnOverflowHandler != (object) previous);
			}
			remove
			{
				DoPE.OnOverflowHdlr OnOverflowHandler = _OnOverflowHdlr;
				DoPE.OnOverflowHdlr previous;
				
                do
				{
					previous = OnOverflowHandler;
					
                    DoPE.OnOverflowHdlr remaining = (DoPE.OnOverflowHdlr) Delegate.Remove(previous, value);
					OnOverflowHandler = Interlocked.CompareExchange(ref _OnOverflowHdlr, remaining, previous);
				}
				while ((object) OnOverflowHandler != (object) previous);
			}
		}

        /// <summary>
        /// Bound to OnSystemMsgCallbackFired, which passes DoPE.OnSystemMsg through by ref.
        /// </summary>
        [MarshalAs(UnmanagedType.FunctionPtr)]
        private DoPE.InternalOnSystemMsgHdlr InternalOnSystemMsgCallback;
        private DoPE.OnSystemMsgHdlr _OnSystemMsgHdlr;
        public event DoPE.OnSystemMsgHdlr OnSystemMsgHdlr
		{
			add
			{
				DoPE.OnSystemMsgHdlr OnSystemMsgHandler = _OnSystemMsgHdlr;
				DoPE.OnSystemMsgHdlr previous;
				
                do
				{
					previous = OnSystemMsgHandler;
					
                    DoPE.OnSystemMsgHdlr combined = (DoPE.OnSystemMsgHdlr) Delegate.Combine(previous, value);
					OnSystemMsgHandler = Interlocked.CompareExchange(ref _OnSystemMsgHdlr, combined, previous);
				}
				while ((object) OnSystemMsgHandler != (object) previous);
			}
			remove
			{
				DoPE.OnSystemMsgHdlr OnSystemMsgHandler = _OnSystemMsgHdlr;
				DoPE.OnSystemMsgHdlr previous;
				
                do
				{
					previous = OnSystemMsgHandler;
					
                    DoPE.OnSystemMsgHdlr remaining = (DoPE.OnSystemMsgHdlr) Delegate.Remove(previous, value);
					OnSystemMsgHandler = Interlocked.CompareExchange(ref _OnSystemMsgHdlr, remaining, previous);
				}
				while ((object) OnSystemMsgHandler != (object) previous);
			}
		}

        /// <summary>
        /// Bound to OnDebugMsgCallbackFired, which passes DoPE.OnDebugMsg through by ref.
        /// </summary>
        [MarshalAs(UnmanagedType.FunctionPtr)]
        private DoPE.InternalOnDebugMsgHdlr InternalOnDebugMsgCallback;
        private DoPE.OnDebugMsgHdlr _OnDebugMsgHdlr;
        public event DoPE.OnDebugMsgHdlr OnDebugMsgHdlr
		{
			add
			{
				DoPE.OnDebugMsgHdlr OnDebugMsgHandler = _OnDebugMsgHdlr;
				DoPE.OnDebugMsgHdlr previous;
				
                do
				{
					previous = OnDebugMsgHandler;
					
                    DoPE.OnDebugMsgHdlr combined = (DoPE.OnDebugMsgHdlr) Delegate.Combine(previous, value);
					OnDebugMsgHandler = Interlocked.CompareExchange(ref _OnDebugMsgHdlr, combined, previous);
				}
				while ((object) OnDebugMsgHandler != (object) previous);
			}
			remove
			{
				DoPE.OnDebugMsgHdlr OnDebugMsgHandler = _OnDebugMsgHdlr;
				DoPE.OnDebugMsgHdlr previous;
				
                do
				{
					previous = OnDebugMsgHandler;
					
                    DoPE.OnDebugMsgHdlr remaining = (DoPE.OnDebugMsgHdlr) Delegate.Remove(previous, value);
					OnDebugMsgHandler = Interlocked.CompareExchange(ref _OnDebugMsgHdlr, remaining, previous);
				}
				while ((object) OnDebugMsgHandler != (object) previous);
			}
		}

        /// <summary>
        /// Bound to OnRmcEventCallbackFired, the last of the eighteen kinds registered by
        /// SetHandlers.
        /// </summary>
        [MarshalAs(UnmanagedType.FunctionPtr)]
        private DoPE.InternalOnRmcEventHdlr InternalOnRmcEventCallback;
        private DoPE.OnRmcEventHdlr _OnRmcEventHdlr;
        public event DoPE.OnRmcEventHdlr OnRmcEventHdlr
		{
			add
			{
				DoPE.OnRmcEventHdlr OnRmcEventHandler = _OnRmcEventHdlr;
				DoPE.OnRmcEventHdlr previous;
				
                do
				{
					previous = OnRmcEventHandler;
					
                    DoPE.OnRmcEventHdlr combined = (DoPE.OnRmcEventHdlr) Delegate.Combine(previous, value);
					OnRmcEventHandler = Interlocked.CompareExchange(ref _OnRmcEventHdlr, combined, previous);
				}
				while ((object) OnRmcEventHandler != (object) previous);
			}
			remove
			{
				DoPE.OnRmcEventHdlr OnRmcEventHandler = _OnRmcEventHdlr;
				DoPE.OnRmcEventHdlr previous;
				
                do
				{
					previous = OnRmcEventHandler;
					
                    DoPE.OnRmcEventHdlr remaining = (DoPE.OnRmcEventHdlr) Delegate.Remove(previous, value);
					OnRmcEventHandler = Interlocked.CompareExchange(ref _OnRmcEventHdlr, remaining, previous);
				}
				while ((object) OnRmcEventHandler != (object) previous);
			}
		}
		
        /// <summary>
        /// Each event has its own caller-chosen object, passed as the last argument of every
        /// callback in place of the native Parameter pointer, which SetHandlers always registers as
        /// zero. The field is read when the callback fires, so assigning a new object takes effect
        /// from the next callback. The defaults are fresh objects, so handlers receive null only if
        /// a caller assigns null.
        /// </summary>
        public object OnLineParameter = new object();
        public object OnDataBlockParameter = new object();
        public object OnCommandErrorParameter = new object();
        public object OnPosMsgParameter = new object();
        public object OnTPosMsgParameter = new object();
        public object OnLPosMsgParameter = new object();
        public object OnSftMsgParameter = new object();
        public object OnOffsCMsgParameter = new object();
        public object OnCheckMsgParameter = new object();
        public object OnRefSignalMsgParameter = new object();
        public object OnSensorMsgParameter = new object();
        public object OnIoSHaltMsgParameter = new object();
        public object OnKeyMsgParameter = new object();
        public object OnRuntimeErrorParameter = new object();
        /// <summary>
        /// Reaches OnOverflowHdlr subscribers together with the int that native code reports.
        /// </summary>
        public object OnOverflowParameter = new object();
        public object OnSystemMsgParameter = new object();
        public object OnDebugMsgParameter = new object();
        /// <summary>
        /// Like the others, this is a public field with no synchronization; it is read afresh on
        /// each OnRmcEvent callback.
        /// </summary>
        public object OnRmcEventParameter = new object();

        /// <summary>
        /// The order matters. InitHandlers must fill the Internal*Callback fields before
        /// SetHandlers reads them; otherwise null would be registered for every kind.
        /// </summary>
        internal DoPEeh(Edc myEdc)
        {
            Edc = myEdc;

            InitHandlers();
            SetHandlers();
        }

        /// <summary>
        /// Runs only if Dispose was never called, because Dispose suppresses finalization. It
        /// performs the same teardown, including the native re-registration through Edc.
        /// </summary>
        ~DoPEeh()
        {
            Dispose(false);
        }

        /// <summary>
        /// Performs the teardown and removes this object from the finalization queue, so the
        /// finalizer does not repeat it.
        /// </summary>
        internal void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the first call does any work, because of the _Disposed check.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Check to see if Dispose has already been called.
            if (!this._Disposed)
            {
                // Unsubscribe all Event Listeners
                UnsubscribeAllEventListeners();

                // ClearHandlers must run before SetHandlers so that registration passes null
                // delegates and detaches native code from the trampolines. Reversing the order
                // would re-register the live delegates and then drop the fields that keep them
                // reachable.
                ClearHandlers();
                SetHandlers();

                // This is set last, so if any step above throws, a later call repeats the whole
                // teardown.
                _Disposed = true;
            }
        }

        /// <summary>
        /// After this, any trampoline that still fires finds a null list and returns 0 without
        /// calling anyone.
        /// </summary>
        private void UnsubscribeAllEventListeners()
        {
            _OnLineHdlr = null;
            _OnDataBlockHdlr = null;
            _OnCommandErrorHdlr = null;
            _OnPosMsgHdlr = null;
            _OnTPosMsgHdlr = null;
            _OnLPosMsgHdlr = null;
            _OnSftMsgHdlr = null;
            _OnOffsCMsgHdlr = null;
            _OnCheckMsgHdlr = null;
            _OnRefSignalMsgHdlr = null;
            _OnSensorMsgHdlr = null;
            _OnIoSHaltMsgHdlr = null;
            _OnKeyMsgHdlr = null;
            _OnRuntimeErrorHdlr = null;
            _OnOverflowHdlr = null;
            _OnSystemMsgHdlr = null;
            _OnDebugMsgHdlr = null;
            _OnRmcEventHdlr = null;
        }

        /// <summary>
        /// Each field gets a new delegate bound to this instance's trampoline. Through those
        /// fields, and the delegates' targets, this object and its callbacks stay reachable
        /// together.
        /// </summary>
        private void InitHandlers()
        {
            InternalOnLineCallback = OnLineCallbackFired;
            InternalOnDataBlockCallback = OnDataBlockCallbackFired;
            InternalOnCommandErrorCallback = OnCommandErrorCallbackFired;
            InternalOnPosMsgCallback = OnPosMsgCallbackFired;
            InternalOnTPosMsgCallback = OnTPosMsgCallbackFired;
            InternalOnLPosMsgCallback = OnLPosMsgCallbackFired;
            InternalOnSftMsgCallback = OnSftMsgCallbackFired;
            InternalOnOffsCMsgCallback = OnOffsCMsgCallbackFired;
            InternalOnCheckMsgCallback = OnCheckMsgCallbackFired;
            InternalOnRefSignalMsgCallback = OnRefSignalMsgCallbackFired;
            InternalOnSensorMsgCallback = OnSensorMsgCallbackFired;
            InternalOnIoSHaltMsgCallback = OnIoSHaltMsgCallbackFired;
            InternalOnKeyMsgCallback = OnKeyMsgCallbackFired;
            InternalOnRuntimeErrorCallback = OnRuntimeErrorCallbackFired;
            InternalOnOverflowCallback = OnOverflowCallbackFired;
            InternalOnSystemMsgCallback = OnSystemMsgCallbackFired;
            InternalOnDebugMsgCallback = OnDebugMsgCallbackFired;
            InternalOnRmcEventCallback = OnRmcEventCallbackFired;
        }

        /// <summary>
        /// Nulls the native-facing delegates so that the SetHandlers call that follows in Dispose
        /// registers null for every kind.
        /// </summary>
        private void ClearHandlers()
        {
            InternalOnLineCallback = null;
            InternalOnDataBlockCallback = null;
            InternalOnCommandErrorCallback = null;
            InternalOnPosMsgCallback = null;
            InternalOnTPosMsgCallback = null;
            InternalOnLPosMsgCallback = null;
            InternalOnSftMsgCallback = null;
            InternalOnOffsCMsgCallback = null;
            InternalOnCheckMsgCallback = null;
            InternalOnRefSignalMsgCallback = null;
            InternalOnSensorMsgCallback = null;
            InternalOnIoSHaltMsgCallback = null;
            InternalOnKeyMsgCallback = null;
            InternalOnRuntimeErrorCallback = null;
            InternalOnOverflowCallback = null;
            InternalOnSystemMsgCallback = null;
            InternalOnDebugMsgCallback = null;
            InternalOnRmcEventCallback = null;
        }

        /// <summary>
        /// Pushes the current value of each Internal*Callback field to native code for Edc.DoPEHdl,
        /// with a zero IntPtr as the native parameter. It runs twice in an object's life: once
        /// after InitHandlers with the live delegates, and once during Dispose after ClearHandlers
        /// with nulls.
        /// </summary>
        private void SetHandlers()
        {
            DoPE.InternalSetOnLineHdlr(Edc.DoPEHdl, InternalOnLineCallback, new IntPtr());
            DoPE.InternalSetOnDataBlockHdlr(Edc.DoPEHdl, InternalOnDataBlockCallback, new IntPtr());
            DoPE.InternalSetOnCommandErrorHdlr(Edc.DoPEHdl, InternalOnCommandErrorCallback, new IntPtr());
            DoPE.InternalSetOnPosMsgHdlr(Edc.DoPEHdl, InternalOnPosMsgCallback, new IntPtr());
            DoPE.InternalSetOnTPosMsgHdlr(Edc.DoPEHdl, InternalOnTPosMsgCallback, new IntPtr());
            DoPE.InternalSetOnLPosMsgHdlr(Edc.DoPEHdl, InternalOnLPosMsgCallback, new IntPtr());
            DoPE.InternalSetOnSftMsgHdlr(Edc.DoPEHdl, InternalOnSftMsgCallback, new IntPtr());
            DoPE.InternalSetOnOffsCMsgHdlr(Edc.DoPEHdl, InternalOnOffsCMsgCallback, new IntPtr());
            DoPE.InternalSetOnCheckMsgHdlr(Edc.DoPEHdl, InternalOnCheckMsgCallback, new IntPtr());
            DoPE.InternalSetOnRefSignalMsgHdlr(Edc.DoPEHdl, InternalOnRefSignalMsgCallback, new IntPtr());
            DoPE.InternalSetOnSensorMsgHdlr(Edc.DoPEHdl, InternalOnSensorMsgCallback, new IntPtr());
            DoPE.InternalSetOnIoSHaltMsgHdlr(Edc.DoPEHdl, InternalOnIoSHaltMsgCallback, new IntPtr());
            DoPE.InternalSetOnKeyMsgHdlr(Edc.DoPEHdl, InternalOnKeyMsgCallback, new IntPtr());
            DoPE.InternalSetOnRuntimeErrorHdlr(Edc.DoPEHdl, InternalOnRuntimeErrorCallback, new IntPtr());
            DoPE.InternalSetOnOverflowHdlr(Edc.DoPEHdl, InternalOnOverflowCallback, new IntPtr());
            DoPE.InternalSetOnSystemMsgHdlr(Edc.DoPEHdl, InternalOnSystemMsgCallback, new IntPtr());
            DoPE.InternalSetOnDebugMsgHdlr(Edc.DoPEHdl, InternalOnDebugMsgCallback, new IntPtr());
            DoPE.InternalSetOnRmcEventHdlr(Edc.DoPEHdl, InternalOnRmcEventCallback, new IntPtr());
        }

        /// <summary>
        /// The native DoPEHdl and Parameter arguments are not used; subscribers get the state and
        /// OnLineParameter. The field is copied to a local first, so a concurrent remove cannot
        /// make it null between the check and the call. With several subscribers, each runs in
        /// order and native code receives the return value of the last one.
        /// </summary>
        private int OnLineCallbackFired(IntPtr DoPEHdl, DoPE.LineState State, IntPtr Parameter)
        {
            DoPE.OnLineHdlr OnLineHandler = _OnLineHdlr;
            if (OnLineHandler != null)
                return OnLineHandler(State, OnLineParameter);
            else
                return 0;
        }

        /// <summary>
        /// Converts the native block into a managed DoPE.OnDataBlock before calling subscribers.
        /// When nobody subscribes, the conversion is skipped entirely and 0 is returned.
        /// </summary>
        private int OnDataBlockCallbackFired(IntPtr DoPEHdl, ref DoPE.InternalOnDataBlock internalData, IntPtr Parameter)
        {
            DoPE.OnDataBlockHdlr OnDataBlockHandler = _OnDataBlockHdlr;
            if (OnDataBlockHandler != null)
            {
                // The managed block is built from nData. The loop below writes Data[0] through
                // Data[nData - 1], so it relies on Data being at least that long.
                DoPE.OnDataBlock OnDataBlock = new DoPE.OnDataBlock(internalData.nData);
                OnDataBlock.DoPError = internalData.DoPError;
                OnDataBlock.nData = internalData.nData;
                OnDataBlock.Occupied = internalData.Occupied;

                // The stride used to walk the native array: the marshalled size of one
                // DoPE.OnData.
                int DataSize = Marshal.SizeOf(typeof(DoPE.OnData));
                // internalData.Data points at the first native entry; curr moves forward by one
                // stride per iteration.
                IntPtr curr = internalData.Data;

                // With nData of 0 or less the loop does not run, and subscribers receive a block
                // with no entries read.
                for (int i = 0; i < internalData.nData; i++)
                {
                    OnDataBlock.Data[i] = (DoPE.OnData)Marshal.PtrToStructure(curr, typeof(DoPE.OnData));
                    // Example with a 40-byte stride and nData = 3: entries are read at Data,
                    // Data+40 and Data+80. ToInt64 keeps the address arithmetic at full width in
                    // 64-bit processes.
                    curr = new IntPtr(curr.ToInt64() + DataSize);
                }

                // Subscribers get a managed copy by ref. Changes they make to it, or a replacement
                // object they assign, are not written back to native memory.
                return OnDataBlockHandler(ref OnDataBlock, OnDataBlockParameter);
            }
            else
                return 0;
        }

        /// <summary>
        /// Same shape as OnLineCallbackFired, but the native structure is handed to subscribers by
        /// ref without conversion.
        /// </summary>
        private int OnCommandErrorCallbackFired(IntPtr DoPEHdl, ref DoPE.OnCommandError OnCommandError, IntPtr Parameter)
        {
            DoPE.OnCommandErrorHdlr OnCommandErrorHandler = _OnCommandErrorHdlr;
            if (OnCommandErrorHandler != null)
                return OnCommandErrorHandler(ref OnCommandError, OnCommandErrorParameter);
            else
                return 0;
        }

        /// <summary>
        /// Dispatches position messages to OnPosMsgHdlr subscribers with OnPosMsgParameter.
        /// </summary>
        private int OnPosMsgCallbackFired(IntPtr DoPEHdl, ref DoPE.OnPosMsg OnPosMsg, IntPtr Parameter)
        {
            DoPE.OnPosMsgHdlr OnPosMsgHandler = _OnPosMsgHdlr;
            if (OnPosMsgHandler != null)
                return OnPosMsgHandler(ref OnPosMsg, OnPosMsgParameter);
            else
                return 0;
        }

        /// <summary>
        /// Receives the same DoPE.OnPosMsg type as OnPosMsgCallbackFired but calls only
        /// OnTPosMsgHdlr subscribers, with OnTPosMsgParameter.
        /// </summary>
        private int OnTPosMsgCallbackFired(IntPtr DoPEHdl, ref DoPE.OnPosMsg OnPosMsg, IntPtr Parameter)
        {
            DoPE.OnTPosMsgHdlr OnTPosMsgHandler = _OnTPosMsgHdlr;
            if (OnTPosMsgHandler != null)
                return OnTPosMsgHandler(ref OnPosMsg, OnTPosMsgParameter);
            else
                return 0;
        }

        /// <summary>
        /// Also receives DoPE.OnPosMsg; it calls only OnLPosMsgHdlr subscribers, with
        /// OnLPosMsgParameter.
        /// </summary>
        private int OnLPosMsgCallbackFired(IntPtr DoPEHdl, ref DoPE.OnPosMsg OnPosMsg, IntPtr Parameter)
        {
            DoPE.OnLPosMsgHdlr OnLPosMsgHandler = _OnLPosMsgHdlr;
            if (OnLPosMsgHandler != null)
                return OnLPosMsgHandler(ref OnPosMsg, OnLPosMsgParameter);
            else
                return 0;
        }

        /// <summary>
        /// Local copy, null check and 0 fallback follow the same rules as in OnLineCallbackFired.
        /// </summary>
        private int OnSftMsgCallbackFired(IntPtr DoPEHdl, ref DoPE.OnSftMsg OnSftMsg, IntPtr Parameter)
        {
            DoPE.OnSftMsgHdlr OnSftMsgHandler = _OnSftMsgHdlr;
            if (OnSftMsgHandler != null)
                return OnSftMsgHandler(ref OnSftMsg, OnSftMsgParameter);
            else
                return 0;
        }

        private int OnOffsCMsgCallbackFired(IntPtr DoPEHdl, ref DoPE.OnOffsCMsg OnOffsCMsg, IntPtr Parameter)
        {
            DoPE.OnOffsCMsgHdlr OnOffsCMsgHandler = _OnOffsCMsgHdlr;
            if (OnOffsCMsgHandler != null)
                return OnOffsCMsgHandler(ref OnOffsCMsg, OnOffsCMsgParameter);
            else
                return 0;
        }

        private int OnCheckMsgCallbackFired(IntPtr DoPEHdl, ref DoPE.OnCheckMsg OnCheckMsg, IntPtr Parameter)
        {
            DoPE.OnCheckMsgHdlr OnCheckMsgHandler = _OnCheckMsgHdlr;
            if (OnCheckMsgHandler != null)
                return OnCheckMsgHandler(ref OnCheckMsg, OnCheckMsgParameter);
            else
                return 0;
        }

        private int OnRefSignalMsgCallbackFired(IntPtr DoPEHdl, ref DoPE.OnRefSignalMsg OnRefSignalMsg, IntPtr Parameter)
        {
            DoPE.OnRefSignalMsgHdlr OnRefSignalMsgHandler = _OnRefSignalMsgHdlr;
            if (OnRefSignalMsgHandler != null)
                return OnRefSignalMsgHandler(ref OnRefSignalMsg, OnRefSignalMsgParameter);
            else
                return 0;
        }

        private int OnSensorMsgCallbackFired(IntPtr DoPEHdl, ref DoPE.OnSensorMsg OnSensorMsg, IntPtr Parameter)
        {
            DoPE.OnSensorMsgHdlr OnSensorMsgHandler = _OnSensorMsgHdlr;
            if (OnSensorMsgHandler != null)
                return OnSensorMsgHandler(ref OnSensorMsg, OnSensorMsgParameter);
            else
                return 0;
        }

        /// <summary>
        /// Like its siblings, it returns 0 to native code when the list is empty, including after
        /// Dispose has cleared it.
        /// </summary>
        private int OnIoSHaltMsgCallbackFired(IntPtr DoPEHdl, ref DoPE.OnIoSHaltMsg OnIoSHaltMsg, IntPtr Parameter)
        {
            DoPE.OnIoSHaltMsgHdlr OnIoSHaltMsgHandler = _OnIoSHaltMsgHdlr;
            if (OnIoSHaltMsgHandler != null)
                return OnIoSHaltMsgHandler(ref OnIoSHaltMsg, OnIoSHaltMsgParameter);
            else
                return 0;
        }

        private int OnKeyMsgCallbackFired(IntPtr DoPEHdl, ref DoPE.OnKeyMsg OnKeyMsg, IntPtr Parameter)
        {
            DoPE.OnKeyMsgHdlr OnKeyMsgHandler = _OnKeyMsgHdlr;
            if (OnKeyMsgHandler != null)
                return OnKeyMsgHandler(ref OnKeyMsg, OnKeyMsgParameter);
            else
                return 0;
        }

        private int OnRuntimeErrorCallbackFired(IntPtr DoPEHdl, ref DoPE.OnRuntimeError OnRuntimeError, IntPtr Parameter)
        {
            DoPE.OnRuntimeErrorHdlr OnRuntimeErrorHandler = _OnRuntimeErrorHdlr;
            if (OnRuntimeErrorHandler != null)
                return OnRuntimeErrorHandler(ref OnRuntimeError, OnRuntimeErrorParameter);
            else
                return 0;
        }

        /// <summary>
        /// The int from native code is forwarded by value, so subscribers cannot change what native
        /// code sees.
        /// </summary>
        private int OnOverflowCallbackFired(IntPtr DoPEHdl, int OnMessageLost, IntPtr Parameter)
        {
            DoPE.OnOverflowHdlr OnOverflowHandler = _OnOverflowHdlr;
            if (OnOverflowHandler != null)
                return OnOverflowHandler(OnMessageLost, OnOverflowParameter);
            else
                return 0;
        }

        private int OnSystemMsgCallbackFired(IntPtr DoPEHdl, ref DoPE.OnSystemMsg OnSystemMsg, IntPtr Parameter)
        {
            DoPE.OnSystemMsgHdlr OnSystemMsgHandler = _OnSystemMsgHdlr;
            if (OnSystemMsgHandler != null)
                return OnSystemMsgHandler(ref OnSystemMsg, OnSystemMsgParameter);
            else
                return 0;
        }

        private int OnDebugMsgCallbackFired(IntPtr DoPEHdl, ref DoPE.OnDebugMsg OnDebugMsg, IntPtr Parameter)
        {
            DoPE.OnDebugMsgHdlr OnDebugMsgHandler = _OnDebugMsgHdlr;
            if (OnDebugMsgHandler != null)
                return OnDebugMsgHandler(ref OnDebugMsg, OnDebugMsgParameter);
            else
                return 0;
        }

        /// <summary>
        /// The return value reaching native code is the last subscriber's result, or 0 if there are
        /// none.
        /// </summary>
        private int OnRmcEventCallbackFired(IntPtr DoPEHdl, ref DoPE.OnRmcEvent OnRmcEvent, IntPtr Parameter)
        {
            DoPE.OnRmcEventHdlr OnRmcEventHandler = _OnRmcEventHdlr;
            if (OnRmcEventHandler != null)
                return OnRmcEventHandler(ref OnRmcEvent, OnRmcEventParameter);
            else
                return 0;
        }

        /// <summary>
        /// Calls the native poll routine for this handle and casts its int result to DoPE.ERR. Any
        /// exception thrown during the call is turned into DoPE.ERR.INTERNAL instead of
        /// propagating, so callers see every failure as an error code.
        /// </summary>
        public DoPE.ERR ThreadPollHdlr()
        {
            try
            {
                return (DoPE.ERR)DoPE.InternalThreadPollHdlr(Edc.DoPEHdl);
            }
            catch (Exception)
            {
                return DoPE.ERR.INTERNAL;
            }
        }

        /// <summary>
        /// nData is forwarded as given, with no check here. The native result, cast to DoPE.ERR,
        /// tells whether it was accepted, and exceptions map to DoPE.ERR.INTERNAL.
        /// </summary>
        public DoPE.ERR SetOnDataBlockSize(int nData)
        {
            try
            {
                return (DoPE.ERR)DoPE.InternalSetOnDataBlockSize(Edc.DoPEHdl, nData);
            }
            catch (Exception)
            {
                return DoPE.ERR.INTERNAL;
            }
        }

        /// <summary>
        /// The native call fills nData through the ref argument. Callers should check the returned
        /// code before using nData, since the exception path returns DoPE.ERR.INTERNAL without the
        /// native call completing.
        /// </summary>
        public DoPE.ERR GetOnDataBlockSize(ref int nData)
        {
            try
            {
                return (DoPE.ERR)DoPE.InternalGetOnDataBlockSize(Edc.DoPEHdl, ref nData);
            }
            catch (Exception)
            {
                return DoPE.ERR.INTERNAL;
            }
        }
    }
}
