using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// Sends message to reciever repeatedly while held, speeding up from maxInterval toward
/// minInterval.
/// </summary>
public class OnHoldButtonHandler : MonoBehaviour
{
    public GameObject reciever;
    public string message;

    /// <summary>
    /// Delay before repetition starts
    /// </summary>
    public float delay = 0.75f;
    /// <summary>
    /// Max repeat rate
    /// </summary>
    public float maxInterval = 0.1f;
    /// <summary>
    /// Min repeat rate
    /// </summary>
    public float minInterval = 0.02f;
    /// <summary>
    /// Time delay to reach min repeat rate
    /// </summary>
    public float reductionTime = 0.3f;
    /// <summary>
    /// The repeat rate is reduced in steps
    /// </summary>
    public int step = 3;

    public void OnHoldStart()
    {
        // Started and stopped by name so OnHoldEnd can stop it.
        StartCoroutine("Hold");
    }

    public void OnHoldEnd()
    {
        StopCoroutine("Hold");
    }

    private float interval;

    IEnumerator Hold()
    {
        yield return new UnityEngine.WaitForSeconds(delay);

        float timer = 0f;
        interval = maxInterval;
        while (true)
        {
            reciever.SendMessage(message);

            yield return new UnityEngine.WaitForSeconds(interval);

            timer += interval;
            if (timer > reductionTime)
            {
                timer = 0f;
                // Each reduction removes one step of the range; with 0.1, 0.02 and 3 steps the
                // interval goes about 0.1, 0.073, 0.047, 0.02 and stays there.
                interval = Mathf.Max(minInterval, interval - (maxInterval - minInterval) / step);
            }
        }
    }
}
