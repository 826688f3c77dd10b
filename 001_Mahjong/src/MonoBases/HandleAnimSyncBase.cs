/*
 * Runs coroutines one after another. Each one waits frame by frame until the previous one's
 * Finally clears HandlingCoroutine, then takes the flag and runs.
 */
using System.Collections;
using Mahjong.UI.DialogBase;

namespace Mahjong.MonoBases
{
    public class HandleAnimSyncBase : MonoBehaviourBase
    {
        protected bool HandlingCoroutine { get; private set; }

        public void HandleAnimSync(IEnumerator dele)
        {
            var interceptable = new InterceptableEnumerator(dele);
            // Finally fires on normal completion and on exception alike, so a failing routine
            // still lets the next one start.
            interceptable.Finally += DisableHanding;

            StartCoroutine(HandleSync(interceptable));
        }

        private void DisableHanding()
        {
            HandlingCoroutine = false;
        }

        private IEnumerator HandleSync(IEnumerator dele)
        {
            while (HandlingCoroutine)
            {
                yield return null;
            }

            HandlingCoroutine = true;
            yield return dele;
        }
    }
}
