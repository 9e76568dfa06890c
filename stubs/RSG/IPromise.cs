// Stand-in for RSG's IPromise / IPromise<T> (RSG C-Sharp-Promise library, not available here):
// the Done overloads the game calls.
using System;

namespace RSG
{
    public interface IPromise
    {
        void Done(Action onResolved);

        void Done(Action onResolved, Action<Exception> onRejected);
    }

    public interface IPromise<T>
    {
        void Done(Action<T> onResolved);

        void Done(Action<T> onResolved, Action<Exception> onRejected);
    }
}
