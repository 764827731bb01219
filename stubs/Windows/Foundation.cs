// Stand-in for the Windows Runtime (Windows.Foundation and its metadata, collections and async
// operations): asynchronous operations and actions are backed by System.Threading.Tasks.Task.
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;

namespace Windows.Foundation
{
	public enum AsyncStatus { Started = 0, Completed = 1, Canceled = 2, Error = 3 }

	public delegate void AsyncActionCompletedHandler(IAsyncAction asyncInfo, AsyncStatus asyncStatus);
	public delegate void AsyncOperationCompletedHandler<TResult>(IAsyncOperation<TResult> asyncInfo, AsyncStatus asyncStatus);
	public delegate void TypedEventHandler<TSender, TResult>(TSender sender, TResult args);

	public interface IAsyncInfo
	{
		Exception ErrorCode { get; }
		uint Id { get; }
		AsyncStatus Status { get; }
		void Cancel();
		void Close();
	}

	public interface IAsyncAction : IAsyncInfo
	{
		AsyncActionCompletedHandler Completed { get; set; }
		void GetResults();
	}

	public interface IAsyncOperation<TResult> : IAsyncInfo
	{
		AsyncOperationCompletedHandler<TResult> Completed { get; set; }
		TResult GetResults();
	}

	public interface IStringable
	{
		string ToString();
	}

	/// <summary>An asynchronous action or operation that runs as a Task.</summary>
	internal sealed class TaskAsyncInfo<TResult> : IAsyncAction, IAsyncOperation<TResult>
	{
		static int lastId;
		readonly CancellationTokenSource cancellation;
		AsyncActionCompletedHandler actionCompleted;
		AsyncOperationCompletedHandler<TResult> operationCompleted;

		internal TaskAsyncInfo(Task<TResult> task, CancellationTokenSource cancellation = null)
		{
			Task = task;
			this.cancellation = cancellation;
			Id = (uint)Interlocked.Increment(ref lastId);
			task.ContinueWith(t => OnCompleted(), TaskContinuationOptions.ExecuteSynchronously);
		}

		internal Task<TResult> Task { get; }
		public uint Id { get; }

		public AsyncStatus Status =>
			!Task.IsCompleted ? AsyncStatus.Started
			: Task.IsCanceled ? AsyncStatus.Canceled
			: Task.IsFaulted ? AsyncStatus.Error
			: AsyncStatus.Completed;

		public Exception ErrorCode => Task.Exception?.InnerException;

		AsyncActionCompletedHandler IAsyncAction.Completed
		{
			get => actionCompleted;
			// This stub lets Completed be set again, replacing the handler. The Windows Runtime
			// accepts one assignment and rejects a second. As in the Windows Runtime, a handler
			// set after completion runs at once.
			set { actionCompleted = value; if (Task.IsCompleted) value?.Invoke(this, Status); }
		}

		AsyncOperationCompletedHandler<TResult> IAsyncOperation<TResult>.Completed
		{
			get => operationCompleted;
			// The same as the action's Completed: reassignment is allowed in this stub, unlike the
			// Windows Runtime.
			set { operationCompleted = value; if (Task.IsCompleted) value?.Invoke(this, Status); }
		}

		void OnCompleted()
		{
			actionCompleted?.Invoke(this, Status);
			operationCompleted?.Invoke(this, Status);
		}

		void IAsyncAction.GetResults() => Task.GetAwaiter().GetResult();
		TResult IAsyncOperation<TResult>.GetResults() => Task.GetAwaiter().GetResult();
		public void Cancel() => cancellation?.Cancel();
		public void Close() { }
	}
}

namespace Windows.Foundation.Metadata
{
	public enum MarshalingType { None = 1, Agile = 2, Standard = 3, InvalidMarshaling = 0 }
	public enum ThreadingModel { STA = 1, MTA = 2, Both = 3, InvalidThreading = 0 }

	[AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
	public sealed class VersionAttribute : Attribute { public VersionAttribute(uint version) { } }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class ActivatableAttribute : Attribute
	{
		public ActivatableAttribute(uint version) { }
		public ActivatableAttribute(Type type, uint version) { }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class StaticAttribute : Attribute { public StaticAttribute(Type type, uint version) { } }

	[AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
	public sealed class MarshalingBehaviorAttribute : Attribute { public MarshalingBehaviorAttribute(MarshalingType behavior) { } }

	[AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
	public sealed class ThreadingAttribute : Attribute { public ThreadingAttribute(ThreadingModel model) { } }

	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor)]
	public sealed class DefaultOverloadAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.Interface)]
	public sealed class ExclusiveToAttribute : Attribute { public ExclusiveToAttribute(Type typeName) { } }

	[AttributeUsage(AttributeTargets.Interface | AttributeTargets.Delegate)]
	public sealed class GuidAttribute : Attribute
	{
		public GuidAttribute(uint a, ushort b, ushort c, byte d, byte e, byte f, byte g, byte h, byte i, byte j, byte k) { }
	}
}

namespace Windows.Foundation.Collections
{
	public interface IIterator<T>
	{
		T Current { get; }
		bool HasCurrent { get; }
		bool MoveNext();
	}

	public interface IIterable<T>
	{
		IIterator<T> First();
	}

	public interface IVectorView<T> : IIterable<T>
	{
		uint Size { get; }
		T GetAt(uint index);
		bool IndexOf(T value, out uint index);
		uint GetMany(uint startIndex, T[] items);
	}
}

namespace Windows.UI.Xaml.Interop
{
	public interface IBindableIterator
	{
		object Current { get; }
		bool HasCurrent { get; }
		bool MoveNext();
	}

	public interface IBindableIterable
	{
		IBindableIterator First();
	}
}

namespace System
{
	using global::Windows.Foundation;

	/// <summary>Conversions between Tasks and asynchronous operations, and the awaiters that <c>await</c> needs.</summary>
	public static class WindowsRuntimeSystemExtensions
	{
		public static IAsyncAction AsAsyncAction(this Task source) =>
			new TaskAsyncInfo<bool>(source.ContinueWith(t => { t.GetAwaiter().GetResult(); return true; }, TaskContinuationOptions.ExecuteSynchronously));

		public static IAsyncOperation<TResult> AsAsyncOperation<TResult>(this Task<TResult> source) => new TaskAsyncInfo<TResult>(source);

		public static Task AsTask(this IAsyncAction source) => source.AsTask(CancellationToken.None);

		public static Task AsTask(this IAsyncAction source, CancellationToken cancellationToken)
		{
			if (source is TaskAsyncInfo<bool> info && !cancellationToken.CanBeCanceled)
			{
				return info.Task;
			}
			var completion = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
			cancellationToken.Register(() => { source.Cancel(); completion.TrySetCanceled(cancellationToken); });
			source.Completed = (op, status) => Complete(completion, op, status, () => { op.GetResults(); return true; });
			return completion.Task;
		}

		public static Task<TResult> AsTask<TResult>(this IAsyncOperation<TResult> source) => source.AsTask(CancellationToken.None);

		public static Task<TResult> AsTask<TResult>(this IAsyncOperation<TResult> source, CancellationToken cancellationToken)
		{
			if (source is TaskAsyncInfo<TResult> info && !cancellationToken.CanBeCanceled)
			{
				return info.Task;
			}
			var completion = new TaskCompletionSource<TResult>(TaskCreationOptions.RunContinuationsAsynchronously);
			cancellationToken.Register(() => { source.Cancel(); completion.TrySetCanceled(cancellationToken); });
			source.Completed = (op, status) => Complete(completion, op, status, op.GetResults);
			return completion.Task;
		}

		static void Complete<TResult>(TaskCompletionSource<TResult> completion, IAsyncInfo op, AsyncStatus status, Func<TResult> results)
		{
			if (status == AsyncStatus.Canceled)
			{
				completion.TrySetCanceled();
			}
			else if (status == AsyncStatus.Error)
			{
				completion.TrySetException(op.ErrorCode);
			}
			else
			{
				try { completion.TrySetResult(results()); }
				catch (Exception e) { completion.TrySetException(e); }
			}
		}

		public static TaskAwaiter GetAwaiter(this IAsyncAction source) => source.AsTask().GetAwaiter();

		public static TaskAwaiter<TResult> GetAwaiter<TResult>(this IAsyncOperation<TResult> source) => source.AsTask().GetAwaiter();
	}
}
