/*
 * Loops a UI Image through uiSpriteList, one sprite every aniFrameRate seconds, in a coroutine
 * that is started once from Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIAnimator : MonoBehaviour
{
    public List<Sprite> uiSpriteList;
    public Image uiImage;
    public float aniFrameRate;

    private void Start()
    {
        StartCoroutine(AnimationUpdate());
    }

    IEnumerator AnimationUpdate()
    {
        // The delay is read once, so changing aniFrameRate later has no effect on the loop that is
        // already running.
        var waitSec = new WaitForSeconds(aniFrameRate);
        int nowAni = 0;
        while (true)
        {
            yield return waitSec;
            nowAni += 1;
            if (nowAni >= uiSpriteList.Count)
            {
                nowAni = 0;
            }
            uiImage.sprite = uiSpriteList[nowAni];
        }
    }


}
