/*
 * Steps a coroutine and every IEnumerator it yields, depth first, as one flat sequence held on a
 * stack. Any exception is logged and raised through Exception, and the walk stops there. Finally
 * fires when the stack empties or an exception stops the walk.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Proto.ProtoTransfers.Interfaces;

namespace Mahjong.MonoBases
{
    public class InterceptableEnumerator : IEnumerator
    {
        public event Action<Exception> Exception;

        public event Action Finally;

        public object Current { get; private set; }

        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();

        public InterceptableEnumerator(IEnumerator routine)
        {
            _stack.Push(routine);
        }

        public bool MoveNext()
        {
            try
            {
                if (_stack.Count <= 0)
                {
                    OnFinally();
                    return false;
                }

                var curHand = _stack.Peek();

                if (!curHand.MoveNext())
                {
                    _stack.Pop();
                    return MoveNext();
                }

                Current = curHand.Current;

                // Nested enumerators are pushed and stepped at once, so Current never holds an
                // IEnumerator when true is returned. Other yielded values, such as null or wait
                // objects, pass out to the caller.
                if (Current is IEnumerator next)
                {
                    _stack.Push(next);
                    return MoveNext();
                }

                return true;
            }
            catch (Exception ex)
            {
                LogEx.Instance.LogErr(ex);
                OnException(ex);
                OnFinally();
                return false;
            }
        }

        public void Reset()
        {
            throw new NotSupportedException();
        }

        private void OnException(Exception ex)
        {
            Exception?.Invoke(ex);
        }

        private void OnFinally()
        {
            Finally?.Invoke();
        }
    }
}
