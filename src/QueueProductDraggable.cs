/*
 * On release, when the touch y exceeds Screen.height/4 (270 for a 1080-pixel screen), asks the
 * factory to produce the product and animates only if Produce succeeds. The base handling then
 * always runs.
 */
using UnityEngine;


    public class QueueProductDraggable : BaseProductDraggable
    {
        protected override void InputManager_EndedHandler(object sender, InputEvent.TouchEventArgs args)
        {
            if(args.inputPosition.y > Screen.height/4){
                if(factory.Produce(product))
                {
                    ReducedAnimation(product, factory._transform.position);
                }
            }

            base.InputManager_EndedHandler(sender, args);
        }
}
