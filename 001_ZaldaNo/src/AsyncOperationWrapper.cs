/*
 * Wraps an IAsyncOperation<bool> and forwards completion, status, results, cancel and close to it,
 * while letting the caller attach its own exception through Failure. ErrorCode then reports that
 * attached exception in place of the wrapped operation's error.
 */
using System;
using Windows.Foundation;

namespace ZaldaNo
{
    class AsyncOperationWrapper : IAsyncOperation<bool>, IAsyncInfo
    {

        public AsyncOperationWrapper(IAsyncOperation<bool> baseAsyncOperation)
        {
            // Every member below dereferences BaseOperation, so a null here surfaces as a
            // NullReferenceException on first use.
            this.BaseOperation = baseAsyncOperation;
        }

        public IAsyncOperation<bool> BaseOperation
        {
            get;
            set;
        }

        public Exception Failure
        {
            get;
            set;
        }

        public Exception ErrorCode
        {
            // A non-null Failure always wins; only when it is null does the wrapped operation's
            // own error show through.
            get { return this.Failure != null ? this.Failure : this.BaseOperation.ErrorCode; }
        }

        public AsyncOperationCompletedHandler<bool> Completed
        {
            get { return this.BaseOperation.Completed; }
            set { this.BaseOperation.Completed = value; }
        }

        public uint Id
        {
            get { return this.BaseOperation.Id; }
        }

        public AsyncStatus Status
        {
            get { return this.BaseOperation.Status; }
        }

        public bool GetResults()
        {
            return this.BaseOperation.GetResults();
        }

        public void Cancel()
        {
            this.BaseOperation.Cancel();
        }

        public void Close()
        {
            this.BaseOperation.Close();
        }
    }
}
