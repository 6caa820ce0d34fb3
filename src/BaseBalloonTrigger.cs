/*
 * Creates, shows and hides a balloon renderer placed under an owner map element. The renderer is
 * cloned from the template only once and is then reused by switching its active state.
 */
using UnityEngine;

public class BaseBalloonTrigger : NorletraObject
{
    public MapElement owner;

    public GameObject balloonRendererTemplate;

    protected BaseBalloonRenderer balloonRenderer;

    protected virtual void InstantiateRenderer()
    {
        if (balloonRenderer == null)
        {
            this.balloonRenderer = GameObject.Instantiate(balloonRendererTemplate).GetComponent<BaseBalloonRenderer>();
            // Passing false keeps the template's local position, rotation and scale relative to
            // the owner.
            this.balloonRenderer._transform.SetParent(this.owner._transform, false);
        }

        this.balloonRenderer.gameObject.SetActive(true);
    }

    protected void DestroyRenderer()
    {
        if (balloonRenderer == null)
            return;

        this.balloonRenderer.OnDestroy();

        this.balloonRenderer.gameObject.SetActive(false);
    }
}
