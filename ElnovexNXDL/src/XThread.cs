/*
 * Runs a caller-supplied OnProcess handler on its own managed thread while a second thread polls a
 * progress value every 10 ms and raises OnPercent when it changes. A native percent-thread object,
 * created in the constructor and freed on disposal, holds the percent range and priority at fixed
 * byte offsets and is resumed and terminated alongside the managed threads. Resume starts a fresh
 * pair of threads, aborting any still alive; Process reports success or failure from the handler's
 * result and then calls Terminate, which sets Terminated and aborts both threads.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;

namespace Elnovex.NXDL
{
	public delegate void XThreadMessagePercent(XThread sender, int nPercent);

	public delegate void XThreadMessageSuccess(XThread sender);

	public delegate void XThreadMessageFail(XThread sender);

	/// <summary>
	/// The handler's return value decides whether OnSuccess or OnFail is raised after it.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	public delegate bool XThreadProcess(XThread sender);

	public partial class XThread : IDisposable
	{
		protected Thread m_CheckThread;

		protected Thread m_ProcessThread;

		protected int m_nPercent;

		/// <summary>
		/// Last value passed to OnPercent; it starts at 0, so a percent of 0 is not raised until
		/// another value has been seen. Example: m_nPercent reading 0, 35, 35, 80 raises OnPercent
		/// with 35 and then 80.
		/// </summary>
		private int m_nCheckedPercent;

		protected unsafe Elnovex.XDL.XThread* m_pPercentThread;

		private bool m_Terminated;

		private XThreadMessagePercent m_onMsgPercent;

		private XThreadMessageSuccess m_onMsgSuccess;

		private XThreadMessageFail m_onMsgFail;

		private XThreadProcess m_onProcess;

		/// <summary>
		/// Creates the native percent thread; the managed threads start with Resume.
		/// </summary>
		public unsafe XThread()
		{
			Elnovex.XDL.XThread* ptr = (Elnovex.XDL.XThread*)Module1.@new(32u);
			// A null allocation leaves m_pPercentThread null.
			this.m_pPercentThread = ptr != null ? Module1.XThread_XThread(ptr) : null;
		}

		/// <summary>
		/// The check thread: while the process runs it raises OnPercent each time m_nPercent
		/// changes from the value last checked, which a run carries on from the one before it.
		/// Terminate ends it; the finally block still raises the change made last.
		/// </summary>
		protected void CheckProcess()
		{
			try
			{
				while (!this.m_Terminated)
				{
					this.CheckPercent();
					Thread.Sleep(10);
				}
			}
			finally
			{
				this.CheckPercent();
			}
		}

		private void CheckPercent()
		{
			// The field is read once into a local so the compared and the reported values are the
			// same even if it changes meanwhile.
			int nPercent = this.m_nPercent;
			if (nPercent != this.m_nCheckedPercent)
			{
				this.m_nCheckedPercent = nPercent;
				this.raise_OnPercent(this, nPercent);
			}
		}

		private unsafe void ReleaseUnmanaged()
		{
			Elnovex.XDL.XThread* ptr = this.m_pPercentThread;
			this.m_pPercentThread = null;
			if (ptr != null)
			{
				Module1.XThread_Destruct(ptr);
				Module1.delete((void*)ptr);
			}
		}

		public bool Terminated
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return this.m_Terminated;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				this.m_Terminated = value;
			}
		}

		private void ReleaseManaged()
		{
			this.ReleaseUnmanaged();
		}

		public unsafe uint Resume()
		{
			// Terminated is cleared before the check thread starts; otherwise its loop would exit
			// at once.
			this.m_Terminated = false;
			bool resumed = Module1.XThread_Resume(this.m_pPercentThread);
			if (this.m_CheckThread != null && this.m_CheckThread.IsAlive)
			{
				this.m_CheckThread.Abort();
			}
			this.m_CheckThread = null;
			if (this.m_ProcessThread != null && this.m_ProcessThread.IsAlive)
			{
				this.m_ProcessThread.Abort();
			}
			this.m_ProcessThread = null;
			if (this.m_CheckThread == null)
			{
				this.m_CheckThread = new Thread(new ThreadStart(this.CheckProcess));
				this.m_CheckThread.Start();
			}
			if (this.m_ProcessThread == null)
			{
				this.m_ProcessThread = new Thread(new ThreadStart(this.Process));
				this.m_ProcessThread.Start();
			}
			// The return value reflects only the native resume; the managed threads are started
			// either way.
			if (!resumed)
			{
				return 0u;
			}
			return 1u;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool Terminate()
		{
			// When the native terminate fails, the flag and both managed threads are left as they
			// are.
			if (!Module1.XThread_Terminate(this.m_pPercentThread))
			{
				return false;
			}
			this.m_Terminated = true;
			if (this.m_CheckThread != null && this.m_CheckThread.IsAlive)
			{
				this.m_CheckThread.Abort();
			}
			this.m_CheckThread = null;
			if (this.m_ProcessThread != null && this.m_ProcessThread.IsAlive)
			{
				this.m_ProcessThread.Abort();
			}
			this.m_ProcessThread = null;
			return true;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool IsValid()
		{
			Elnovex.XDL.XThread* ptr = this.m_pPercentThread;
			// Reads the int at byte offset 4 of the native object; a null pointer counts as
			// invalid.
			return ptr != null && *(int*)((byte*)ptr + 4) != 0;
		}

		public uint GetThreadID()
		{
			// m_ProcessThread is only set between Resume and Terminate; at other times it is null.
			return (uint)this.m_ProcessThread.ManagedThreadId;
		}

		public unsafe Elnovex.XDL.XThread* GetPercentThread()
		{
			return this.m_pPercentThread;
		}

		public virtual void Process()
		{
			if (this.raise_OnProcess(this))
			{
				if (this.m_onMsgSuccess != null)
				{
					this.m_onMsgSuccess(this);
				}
			}
			else if (this.m_onMsgFail != null)
			{
				this.m_onMsgFail(this);
			}
			// Process runs on m_ProcessThread, so this Terminate call comes from the thread it
			// aborts.
			this.Terminate();
		}

		public void SendMessageSuccess()
		{
			XThreadMessageSuccess xThreadMessageSuccess = this.m_onMsgSuccess;
			if (xThreadMessageSuccess != null)
			{
				xThreadMessageSuccess(this);
			}
		}

		public void SendMessageFail()
		{
			XThreadMessageFail xThreadMessageFail = this.m_onMsgFail;
			if (xThreadMessageFail != null)
			{
				xThreadMessageFail(this);
			}
		}

		public unsafe void SetPercentRange(int nMin, int nMax)
		{
			// Offsets 20 and 24 of the native object receive the minimum and maximum.
			Elnovex.XDL.XThread* ptr = this.m_pPercentThread;
			*(int*)((byte*)ptr + 20) = nMin;
			*(int*)((byte*)ptr + 24) = nMax;
		}

		public event XThreadMessagePercent OnPercent
		{
			// Synchronized locks on the instance, so concurrent subscriptions do not lose a
			// handler.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.m_onMsgPercent = (XThreadMessagePercent)Delegate.Combine(this.m_onMsgPercent, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.m_onMsgPercent = (XThreadMessagePercent)Delegate.Remove(this.m_onMsgPercent, value);
			}
		}

		[SpecialName]
		protected void raise_OnPercent(XThread sender, int nPercent)
		{
			// Copying the delegate into a local means an unsubscribe on another thread between the
			// null check and the call cannot make the call fail.
			XThreadMessagePercent onMsgPercent = this.m_onMsgPercent;
			if (onMsgPercent != null)
			{
				onMsgPercent(sender, nPercent);
			}
		}

		public event XThreadMessageSuccess OnSuccess
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.m_onMsgSuccess = (XThreadMessageSuccess)Delegate.Combine(this.m_onMsgSuccess, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.m_onMsgSuccess = (XThreadMessageSuccess)Delegate.Remove(this.m_onMsgSuccess, value);
			}
		}

		[SpecialName]
		protected void raise_OnSuccess(XThread sender)
		{
			XThreadMessageSuccess onMsgSuccess = this.m_onMsgSuccess;
			if (onMsgSuccess != null)
			{
				onMsgSuccess(sender);
			}
		}

		public event XThreadMessageFail OnFail
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.m_onMsgFail = (XThreadMessageFail)Delegate.Combine(this.m_onMsgFail, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.m_onMsgFail = (XThreadMessageFail)Delegate.Remove(this.m_onMsgFail, value);
			}
		}

		[SpecialName]
		protected void raise_OnFail(XThread sender)
		{
			XThreadMessageFail onMsgFail = this.m_onMsgFail;
			if (onMsgFail != null)
			{
				onMsgFail(sender);
			}
		}

		public event XThreadProcess OnProcess
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.m_onProcess = (XThreadProcess)Delegate.Combine(this.m_onProcess, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.m_onProcess = (XThreadProcess)Delegate.Remove(this.m_onProcess, value);
			}
		}

		[SpecialName]
		[return: MarshalAs(UnmanagedType.U1)]
		protected bool raise_OnProcess(XThread sender)
		{
			XThreadProcess onProcess = this.m_onProcess;
			// Without a handler the result is false; with several, a multicast call returns only
			// the last handler's result.
			return onProcess != null && onProcess(sender);
		}

		public unsafe eThreadPriority Priority
		{
			get
			{
				return (eThreadPriority)(*(int*)((byte*)this.m_pPercentThread + 28));
			}
			set
			{
				Module1.XThread_SetPriority(this.m_pPercentThread, (int)value);
			}
		}

		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (!disposing)
			{
				this.ReleaseUnmanaged();
				return;
			}
			this.ReleaseManaged();
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
