// Stand-in for RSG's Promise<T> (RSG C-Sharp-Promise library, not available here): like Promise,
// with the resolved value passed to the handlers.
using System;
using System.Collections.Generic;

namespace RSG
{
    public class Promise<T> : IPromise<T>
    {
        private List<Action<T>> resolveHandlers = new List<Action<T>>();
        private List<Action<Exception>> rejectHandlers = new List<Action<Exception>>();
        private T value;
        private Exception rejection;

        public PromiseState CurState { get; private set; }

        public void Resolve(T value)
        {
            Settle(PromiseState.Resolved);
            this.value = value;
            foreach (var handler in resolveHandlers)
            {
                Promise.Invoke(() => handler(value));
            }
            resolveHandlers = null;
            rejectHandlers = null;
        }

        public void Reject(Exception ex)
        {
            Settle(PromiseState.Rejected);
            rejection = ex;
            foreach (var handler in rejectHandlers)
            {
                Promise.Invoke(() => handler(ex));
            }
            resolveHandlers = null;
            rejectHandlers = null;
        }

        public void Done(Action<T> onResolved)
        {
            Done(onResolved, null);
        }

        public void Done(Action<T> onResolved, Action<Exception> onRejected)
        {
            if (CurState == PromiseState.Pending)
            {
                resolveHandlers.Add(onResolved);
                // Without onRejected, a later rejection is dropped here; RSG's Done reports it
                // through Promise.UnhandledException.
                if (onRejected != null)
                {
                    rejectHandlers.Add(onRejected);
                }
            }
            else if (CurState == PromiseState.Resolved)
            {
                Promise.Invoke(() => onResolved(value));
            }
            else if (onRejected != null)
            {
                Promise.Invoke(() => onRejected(rejection));
            }
        }

        private void Settle(PromiseState state)
        {
            if (CurState != PromiseState.Pending)
            {
                throw new InvalidOperationException("Attempt to settle a promise that is already in state: " + CurState);
            }
            CurState = state;
        }
    }
}
