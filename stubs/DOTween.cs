// Stand-in for DOTween's DOTweenAnimation (DG.Tweening), an asset that can't be had here: a move tween of the
// transform's position from where it is to endValueV3 over duration seconds, then onComplete.
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour
    {
        public Vector3 endValueV3;
        public float duration = 1f;
        public UnityEvent onComplete = new UnityEvent();

        public void DORestart()
        {
            StopCoroutine(nameof(MoveUpdate));
            StartCoroutine(nameof(MoveUpdate));
        }

        IEnumerator MoveUpdate()
        {
            var from = transform.position;
            var time = 0f;
            while (time < duration)
            {
                yield return null;
                time += Time.deltaTime;
                transform.position = Vector3.Lerp(from, endValueV3, time / duration);
            }
            onComplete.Invoke();
        }
    }
}
