/*
 * On start, pulses the object's scale forever between its current size and 80% of it, with each
 * half-cycle taking 0.4 seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class FlasherTweener : MonoBehaviour
{
    private Image image;
    
    void Start()
    {
        image = gameObject.GetComponent<Image>();
        iTween.ScaleTo(gameObject, (iTween.Hash(
            "x", 0.8f * transform.localScale.x,
            "y", 0.8f * transform.localScale.y,
            "time", 0.4f,
            "easetype", iTween.EaseType.easeInOutSine,
            "looptype", iTween.LoopType.pingPong
        )));
    }
}
