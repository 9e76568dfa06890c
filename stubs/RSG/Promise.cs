// Stand-in for RSG's Promise (RSG C-Sharp-Promise library, not available here): handlers run at
// once when the promise settles, or at once when added to a settled one; a handler's exception is
// logged and does not stop the others. Settling twice throws, as in the library.
using System;
using System.Collections.Generic;

namespace RSG
{
    public class Promise : IPromise
    {
        private List<Action> resolveHandlers = new List<Action>();
        private List<Action<Exception>> rejectHandlers = new List<Action<Exception>>();
        private Exception rejection;

        public PromiseState CurState { get; private set; }

        public static IPromise Resolved()
        {
            var promise = new Promise();
            promise.Resolve();
            return promise;
        }

        public void Resolve()
        {
            Settle(PromiseState.Resolved);
            foreach (var handler in resolveHandlers)
            {
                Invoke(handler);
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
                Invoke(() => handler(ex));
            }
            resolveHandlers = null;
            rejectHandlers = null;
        }

        public void Done(Action onResolved)
        {
            Done(onResolved, null);
        }

        public void Done(Action onResolved, Action<Exception> onRejected)
        {
            if (CurState == PromiseState.Pending)
            {
                resolveHandlers.Add(onResolved);
                // Without onRejected, a later rejection reaches no handler in this stub, whereas
                // RSG's Done passes an unhandled rejection to Promise.UnhandledException.
                if (onRejected != null)
                {
                    rejectHandlers.Add(onRejected);
                }
            }
            else if (CurState == PromiseState.Resolved)
            {
                Invoke(onResolved);
            }
            else if (onRejected != null)
            {
                Invoke(() => onRejected(rejection));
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

        internal static void Invoke(Action handler)
        {
            try
            {
                handler();
            }
            catch (Exception e)
            {
                // Handler exceptions only go to the Unity log here; RSG raises errors from Done
                // handlers through Promise.UnhandledException.
                UnityEngine.Debug.LogError(e);
            }
        }
    }
}
