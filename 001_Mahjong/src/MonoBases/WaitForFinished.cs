/*
 * Yieldable wait object: a coroutine that yields it stays suspended until other code sets Handing
 * to false. Msg carries a result along.
 */
using System.Collections;

namespace Mahjong.MonoBases
{
    public class WaitForFinished : IEnumerator
    {
        public bool Handing { get; set; } = true;

        public object Msg { get; set; }

        public bool MoveNext()
        {
            return Handing;
        }

        public void Reset()
        {
            throw new System.NotImplementedException();
        }

        public object Current => null;
    }
}
