using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class PortOrderItemRenderer : BaseItemRenderer {

  /// <summary>
  /// Each member's name is passed as a Spine animation name through ToString.
  /// </summary>
  private enum donkeyIdleAnimation
  {
    braying,
    chewing,
    itching
  }

  public Image productImage;
  public Image doneImage;
  public Image goodsImage;
  public Image blackAndWhiteGoodsImage;
  public Image boardImage;
  public TextLocalization countText;
  public Color normalColor, missColor;
  public Spine.Unity.SkeletonGraphic donkeySkeleton;

  private PortOrder orderData;
  /// <summary>
  /// Updated only in the owner-change handler; SetDonkeyAnimation compares against it to avoid
  /// restarting an animation for an unchanged state.
  /// </summary>
  private PortOrder.State lastState;

  /// <summary>
  /// Chance, out of 100, that an idle tick plays an animation; at 100, every tick plays one.
  /// </summary>
  private int donkeyIdleAnimationProbabilityPercentage = 100;
  /// <summary>
  /// Seconds between idle ticks, and also the range for the random first delay.
  /// </summary>
  private int donkeyIdleAnimLoopTime = 10;

  /// <summary>
  /// Both subscriptions are removed in OnDestroy. The first refresh runs before lastState is ever
  /// set.
  /// </summary>
  public override void SetData(object data) {
    orderData = (PortOrder)data;
    orderData.StateChange += PortOrderData_StateChanged;
    orderData.owner.owner.OrderChange += Owner_OrderChangeHandler;
    SetElements(false);
  }

  /// <summary>
  /// SetElements runs before lastState is updated, so the donkey check compares the new state with
  /// the previous one.
  /// </summary>
  private void Owner_OrderChangeHandler(Caravansary sender) {
    SetElements(false);      
    lastState = orderData.state;
  }

  private void PortOrderData_StateChanged(PortOrder sender, PortOrderStateChangeArgs args) {
    // Ignores state events raised by other orders.
    if (sender != orderData) return;
    // Collecting a reward, going from hasReward to loading: each reward is added to the player and
    // animated, then the list is emptied and the server is notified.
    if (args.newState == PortOrder.State.loading && args.oldState == PortOrder.State.hasReward) {
      foreach (Requirement reward in sender.rewards) {
        _player.AddResource(reward);
        GUIAnimator.Achieve(reward, _transform.position, 1.5f, 0f);
      }
      // Emptying the list means the same rewards cannot be granted again on a later event.
      sender.rewards.RemoveAll(r => true);
      Dictionary<string, string> data = new Dictionary<string, string>{
                {"buildingId", sender.owner.owner.id.ToString()},
                {"lineIndex", sender.owner.position.ToString()},
                {"wagonIndex", sender.index.ToString()}
            };
      _networkManager.AddEvent("OnCargoRewardCollect", data);
    } else if (args.newState == PortOrder.State.loaded && args.oldState == PortOrder.State.loading) {
      _player.RemoveResource(sender.requirement);
      Requirements requirements = new Requirements();
      requirements.Add(sender.requirement);
      GUIAnimator.Reduce(requirements, _transform.position - new Vector3(-30, 30, 0));
      GUIAnimator.Achieve(new Requirement(Resource.Type.money.ToString(), sender.money), _transform.position, 1.5f, 0.5f);
      _player.money += sender.money;
      GUIAnimator.Achieve(new Requirement(Resource.Type.xp.ToString(), sender.xp), _transform.position, 1.5f, 0.6f);
      _player.xp += sender.xp;
      Dictionary<string, string> data = new Dictionary<string, string>{
                {"buildingId", sender.owner.owner.id.ToString()},
                {"lineIndex", sender.owner.position.ToString()},
                {"wagonIndex", sender.index.ToString()},
                {"gems", args.data.ToString()},
            };
      // Adds the player's pearl count as it stands when the event is built.
      data.Add("cgem", _player.pearl.ToString());

      // A video gem bonus is read from the payload and sent only when it is a positive int. The
      // key is then removed, so a later event cannot send it again.
      object videoGemsGained = 0;
      if (args.payLoad != null && args.payLoad.ContainsKey("videoGemsGained")) {
        args.payLoad.TryGetValue("videoGemsGained", out videoGemsGained);
      }

      if (videoGemsGained != null && (int)videoGemsGained > 0) {
        data.Add("videoGemsGained", ((int)videoGemsGained).ToString());
      }

      _networkManager.AddEvent("OnLoadCargo", data, true);
      if (args.payLoad != null && args.payLoad.ContainsKey("videoGemsGained")) {
        args.payLoad.Remove("videoGemsGained");
      }

    }
    // Every handled event ends with a refresh, including transitions that granted nothing.
    SetElements(true);
  }

  /// <summary>
  /// Visibility follows the state. Loading shows the product, count and board; hasReward adds the
  /// grey goods; loaded and leaving show the goods; coming shows only the grey goods.
  /// </summary>
  private void SetElements(bool hasAnimation) {
    countText.gameObject.SetActive(orderData.state == PortOrder.State.loading || orderData.state == PortOrder.State.hasReward);
    productImage.gameObject.SetActive(orderData.state == PortOrder.State.loading || orderData.state == PortOrder.State.hasReward);
    doneImage.gameObject.SetActive(false);    
    goodsImage.gameObject.SetActive(orderData.state == PortOrder.State.loaded || orderData.state == PortOrder.State.leaving);
    blackAndWhiteGoodsImage.gameObject.SetActive(orderData.state == PortOrder.State.hasReward || orderData.state == PortOrder.State.coming);
    boardImage.gameObject.SetActive(orderData.state == PortOrder.State.loading || orderData.state == PortOrder.State.hasReward);
    switch (orderData.state) {
      case PortOrder.State.loading:
        productImage.sprite = ResourceManager.GetSprite(orderData.requirement.product.name);
        countText.SetText(false, "x" + orderData.requirement.count);
        // Missing goods turn the count red: needing 5 while holding 3 uses missColor.
        countText.GetComponent<Text>().color = orderData.requirement.product.numAvailables < orderData.requirement.count ? missColor : normalColor;
        break;
      case PortOrder.State.loaded:
        doneImage.sprite = ResourceManager.GetSprite("icon-ok");
        break;
      case PortOrder.State.hasReward:
        // With no rewards left, the method returns early and skips both the donkey update and the
        // training key.
        if (orderData.rewards.Count == 0) return;
        countText.SetText(false, "x" + orderData.rewards[0].count);
        countText.GetComponent<Text>().color = normalColor;
        productImage.sprite = ResourceManager.GetSprite(orderData.rewards[0].product.name);
        break;
    }
    SetDonkeyAnimation();
    TrainingListenerAddKey();
  }

  private void SetDonkeyAnimation() {
    // The animation is skipped when the state is unchanged, except for hasReward, which always
    // restarts the idle loop.
    if (orderData.state == lastState && lastState != PortOrder.State.hasReward) return;
    // Walking is used for both leaving and coming; every other state idles.
    if (orderData.state == PortOrder.State.leaving || orderData.state == PortOrder.State.coming) {
      StartDonkeyWalkAnimation();
    } else {
      StartIdleLoop();
    }
  }

  private void StartIdleLoop() {
    StopIdleLoop();
    // The int Range excludes its upper bound. With a loop time of 10, Range(0, 19) gives 0 to 18,
    // so the first delay is 0 to 9 seconds in half-second steps.
    float randTime = UnityEngine.Random.Range(0, (donkeyIdleAnimLoopTime * 2) - 1) / 2f;
    // Resets track 2 to "nothing" before idling; the null checks allow a missing skeleton here.
    donkeySkeleton?.AnimationState?.SetAnimation(2, "nothing", false);
    Invoke("TryAnimationPlay", randTime);
  }

  private void StopIdleLoop() {
    CancelInvoke("TryAnimationPlay");
  }

  /// <summary>
  /// The next tick is scheduled before anything else, so the loop keeps running until StopIdleLoop
  /// cancels it.
  /// </summary>
  private void TryAnimationPlay() {
    Invoke("TryAnimationPlay", donkeyIdleAnimLoopTime);
    // Range(0, 100) yields 0 to 99, so a 100 percent chance always passes.
    int randomChance = UnityEngine.Random.Range(0, 100);
    if (randomChance < donkeyIdleAnimationProbabilityPercentage) SetRandomIdleDonkeyAnimation();
  }

  private void SetRandomIdleDonkeyAnimation() {
    donkeyIdleAnimation anim = GetRandomDonkeyIdleAnim();
    donkeySkeleton.AnimationState.SetAnimation(2, anim.ToString(), false);
  }

  /// <summary>
  /// Cancels idling, plays "start-moving" once, then queues a looping "walking" on the same track
  /// with no delay.
  /// </summary>
  private void StartDonkeyWalkAnimation() {
    StopIdleLoop();
    donkeySkeleton.AnimationState.SetAnimation(2, "start-moving", false);
    donkeySkeleton.AnimationState.AddAnimation(2, "walking", true, 0f);
  }

  private donkeyIdleAnimation GetRandomDonkeyIdleAnim() {
    // The upper bound is exclusive, so with three names the index is 0, 1 or 2.
    int randomIndex = UnityEngine.Random.Range(0, Enum.GetNames(typeof(donkeyIdleAnimation)).Length);
    return (donkeyIdleAnimation)Enum.ToObject(typeof(donkeyIdleAnimation), randomIndex);
  }

  public override void OnDestroy() {
    base.OnDestroy();
    if (orderData != null) {
      // Unsubscribing keeps the order and its owner from calling back into a destroyed renderer.
      orderData.owner.owner.OrderChange -= Owner_OrderChangeHandler;
      orderData.StateChange -= PortOrderData_StateChanged;
      orderData = null;
    }
  }

  private void TrainingListenerAddKey() {
    PortOrderItemRendererTrainingListener p = gameObject.GetComponent<PortOrderItemRendererTrainingListener>();

    // Only the line at position 1 gets keys, and only for wagon indexes 1 to 4; each call appends
    // a key without clearing the list.
    if(orderData.owner.position == 1) {
      switch(orderData.index) {
        case 1:
          p.key.Add(string.Format("point_order_caravansary_first"));
          break;
        case 2:
          p.key.Add(string.Format("point_order_caravansary_second"));
          break;
        case 3:
          p.key.Add(string.Format("point_order_caravansary_third"));
          break;
        case 4:
          p.key.Add(string.Format("point_order_caravansary_fourth"));
          break;
      }
    }

  }
}
