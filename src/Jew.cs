/*
 * Pulses a sprite with DOTween by scaling it to 0.7 and back, half a second each way, and repeats
 * while zoom is on. The stoped flag keeps to one sequence at a time, and zoomOver restarts the
 * pulse when isZoom is still set. delayShow stops the pulse and hides the sprite for 0.2 s.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;

public class Jew : MonoBehaviour {

    private SpriteRenderer sp;
    private Sequence mySeq;
    private  bool isZoom =false;
        void Start () 
    { 
	}

	void Update () {
        
    }

    private bool stoped = true;
    public void playZoom()
    {
        if (stoped)
        {
            mySeq = DOTween.Sequence();
            mySeq.Append(transform.DOScale(new Vector3(0.7f, 0.7f, 1f), 0.5f).SetEase(Ease.Linear));
            mySeq.Append(transform.DOScale(new Vector3(1, 1, 1), 0.5f).SetEase(Ease.Linear)
                .OnComplete(zoomOver));

            stoped = false;
        }
    }

    private void zoomOver()
    {
        stoped = true;
        if(isZoom)
            playZoom();
    }

    public void setZoom(bool _isZoom)
    {
        isZoom = _isZoom;
        // Completing fires zoomOver, which uses the isZoom just set to restart or end the loop;
        // the playZoom below then starts only if nothing is running.
        if(mySeq!=null)
            mySeq.Complete();
         if (isZoom)
             playZoom();
        
    }

    public void delayShow()
    {
        setZoom(false);
        sp = GetComponent<SpriteRenderer>();
        sp.enabled = false;
        StartCoroutine("showme");
    }

    IEnumerator showme()
    {
        yield return new WaitForSeconds(0.2f);
        sp.enabled = true;
    }
}
