/*
 * Fires OnClick repeatedly while a pointer is held down. A press fires once, then pauses, then
 * repeats every clockLength seconds, and later repeats at a third of that interval.
 * CheckButtonDown reschedules itself with Invoke. Release or exit clears the flag, resets the
 * counter and cancels the pending call.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Linq;

public class RepeatButton : NorletraObject, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
   /// <summary>
   /// Seconds between ticks while the button is held.
   /// </summary>
   [SerializeField] private float clockLength = 0.25f;
   /// <summary>
   /// Ticks skipped after the first fire before repeating begins.
   /// </summary>
   [SerializeField] private int startingClockDelay = 3;
   /// <summary>
   /// Tick count after which the interval drops to clockLength / 3.
   /// </summary>
   [SerializeField] private int speedupClock = 15;

   private int comboCounter;
   private bool buttonDown;

   #region Interacable

   private bool _interactable = true;
   
   public bool interactable
   {
      get { return _interactable;} 
      set
      {
         if (_interactable == value)
         {
            return;
         }

         _interactable = value;

         UpdateInteractableView(_interactable);
      }
   }

   /// <summary>
   /// Hook for subclasses, called only when interactable actually changes value.
   /// </summary>
   protected virtual void UpdateInteractableView(bool interactable)
   {
      
   }
   #endregion

   #region Interface implentation

   public void OnPointerDown(PointerEventData eventData)
   {
      if (!interactable)
      {
         return;
      }
      
      buttonDown = true;
      CheckButtonDown();
   }
   
   /// <summary>
   /// Resets even when not interactable, so a held press always ends cleanly.
   /// </summary>
   public void OnPointerUp(PointerEventData eventData)
   {
      buttonDown = false;
      comboCounter = 0;
      CancelInvoke(nameof(CheckButtonDown));
   }

   public void OnPointerExit(PointerEventData eventData)
   {
      buttonDown = false;
      comboCounter = 0;
      CancelInvoke(nameof(CheckButtonDown));
   }
   #endregion
   
   private void CheckButtonDown()
   {
      if (!buttonDown)
      {
         return;
      }

      // With the defaults, tick 0 fires, ticks 1 to 3 are silent and ticks 4 onward fire, so
      // repeating starts about 1 s after the press.
      if (comboCounter == 0 || comboCounter > startingClockDelay)
      {
         if (onClick != null) onClick(this);
      }

      comboCounter++;

      // Once the counter reaches 15, ticks come every 0.0833 s instead of every 0.25 s.
      if (comboCounter < speedupClock)
      {
         Invoke(nameof(CheckButtonDown), clockLength);
      }
      else
      {
         Invoke(nameof(CheckButtonDown), clockLength / 3);
      }
   }

   #region Events Implementation
   public delegate void ClickHandler(RepeatButton sender);
   
   private event ClickHandler onClick;

   public event ClickHandler OnClick
   {
      add
      {
         // Adding a handler that is already subscribed is ignored, so each handler runs once per
         // tick.
         if (onClick == null || !onClick.GetInvocationList().Contains(value))
         {
            onClick += value;
         }
      }
      remove
      {
         onClick -= value;
      }
   }
   #endregion
}
