/*
 * Cycles a SpriteRenderer through spriteList, advancing one sprite every aniFrameRate seconds in a
 * coroutine that is started each time the component is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class SpriteAnimator : MonoBehaviour
{
    public  List<Sprite> spriteList;
    public SpriteRenderer spriteRenderer;
    public float aniFrameRate;

    

    private void OnEnable()
    {
        
        StartCoroutine(AnimationUpdate());
    }

    IEnumerator AnimationUpdate()
    {
        var waitSec = new WaitForSeconds(aniFrameRate);
        int nowAni = 0;
        while (true)
        {
            // The first wait comes before any change, so the first sprite assigned is index 1;
            // with three sprites the order is 1, 2, 0, 1.
            yield return waitSec;
            nowAni += 1;
            if (nowAni >= spriteList.Count)
            {
                nowAni = 0;
            }
            spriteRenderer.sprite = spriteList[nowAni];
        }
    }


}
