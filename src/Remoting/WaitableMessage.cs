using System;
using System.Threading.Tasks;

namespace Remoting
{
	/// <summary>
	/// 等待信息类型
	/// </summary>
	public abstract class WaitableMessageBase
	{
		/// <summary>
		/// 消息ID
		/// </summary>
		public int MessageID;

		/// <summary>
		/// 远程调用返回结果
		/// </summary>
		/// <param name="result">返回值</param>
		public abstract void SetResult(object result);

		/// <summary>
		/// 远程调用异常返回结果
		/// </summary>
		/// <param name="e">异常</param>
		public abstract void SetException(Exception e);

		/// <summary>
		/// 远程调用被取消
		/// </summary>
		public abstract void SetCancelled();

		/// <summary>
		/// 远程调用结果是否返回
		/// </summary>
		public abstract bool IsComplete { get; }
	}

	/// <summary>
	/// 等待信息类型
	/// </summary>
	/// <typeparam name="T">调用返回值类型</typeparam>
	public class WaitableMessage<T> : WaitableMessageBase
	{
		/// <summary>
		/// taskCompletionSource
		/// </summary>
		public TaskCompletionSource<T> TaskCompletionSource;

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="messageID">消息ID</param>
		public WaitableMessage(int messageID)
		{
			this.MessageID = messageID;
			this.TaskCompletionSource = new TaskCompletionSource<T>();
		}

		/// <summary>
		/// 远程调用结果是否返回
		/// </summary>
		public override bool IsComplete
		{
			get { return this.TaskCompletionSource.Task.IsCompleted; }
		}

		/// <summary>
		/// 设置远程调用返回结果
		/// </summary>
		/// <param name="result">返回结果</param>
		public override void SetResult(object result)
		{
			// Only the first outcome counts; a late result after an exception or cancellation is
			// dropped.
			if (this.TaskCompletionSource.Task.IsCompleted)
				return;
			try
			{
				// If result cannot be cast to T, the cast failure becomes the task's exception, so
				// the awaiting caller sees it instead of it being thrown here.
				this.TaskCompletionSource.TrySetResult((T)result);
			}
			catch (Exception e)
			{
				bool b = this.TaskCompletionSource.TrySetException(e);
			}
		}

		/// <summary>
		/// 设置远程调用异常返回结果
		/// </summary>
		/// <param name="e">异常</param>
		public override void SetException(Exception e)
		{
			// Ignored once the call has already completed, so a result that arrived first is kept.
			if (!this.TaskCompletionSource.Task.IsCompleted)
			{
				bool b = this.TaskCompletionSource.TrySetException(e);
			}
		}

		/// <summary>
		/// 设置远程调用已经被取消
		/// </summary>
		public override void SetCancelled()
		{
			// TrySetCanceled does nothing if the task has already completed, so cancelling after a
			// result is harmless.
			this.TaskCompletionSource.TrySetCanceled();
		}
	}
}
