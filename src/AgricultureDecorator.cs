/*
 * Drives a factory's skeleton animation from its working state and shows an agriculture outline
 * when the building gets a short selection. ResetAnimation picks an animation named after the
 * state plus a product. For a busy producer it also subscribes Producer_TimeChangeHandler, so the
 * frame follows production progress. The handler unsubscribes itself once the factory is no longer
 * busy.
 */
using UnityEngine;

public class AgricultureDecorator : FactoryDecorator
{
	private OutlineAgricultureDecorator outlineAgriculture;

	protected override void ResetAnimation()
	{
		if (factory.workingState != FactoryProduct.State.ready)
		{
			skeletonAnimation.CancleRepeatLoopedAnimation();
		}
		if (building.state != Building.State.normal)
		{
			skeletonAnimation.SetAnimation("idle");
			return;
		}
		// The animation name is the state name with a suffix: the producer name when busy, or the
		// first stored product's name when ready. For example, a busy producer named X gives
		// "busy-X".
		string text = factory.workingState.ToString();
		if (factory.workingState == FactoryProduct.State.busy)
		{
			text = text + "-" + factory.producer.name;
		}
		else if (factory.workingState == FactoryProduct.State.ready)
		{
			text = text + "-" + factory.storage[0].product.name;
		}
		// A busy producer with time left is not looped. Its frame is set from progress now and
		// again on every TimeChange. Zero remaining time falls through to the looped branch.
		if (factory.workingState == FactoryProduct.State.busy && factory.producer.remainingTime > 0)
		{
			skeletonAnimation.SetAnimation(text);
			Producer_TimeChangeHandler(factory.producer);
			factory.producer.TimeChange += Producer_TimeChangeHandler;
		}
		else
		{
			skeletonAnimation.SetAnimation(text, true);
			skeletonAnimation.state.TimeScale = 1f;
			if (factory.workingState == FactoryProduct.State.ready)
			{
				if (factory.type == MapElement.Type.garden)
				{
					skeletonAnimation.RepeatLoopedAnimation();
				}
				else if (factory.type == MapElement.Type.farm)
				{
					// Random.Range on ints excludes the maximum, so the second argument is always
					// 3.
					skeletonAnimation.RepeatLoopedAnimation(Random.Range(10, 15), Random.Range(3, 4));
				}
			}
		}
	}

	protected void Producer_TimeChangeHandler(Producer sender)
	{
		if (factory.workingState != FactoryProduct.State.busy)
		{
			if (factory.producer != null)
			{
				factory.producer.TimeChange -= Producer_TimeChangeHandler;
			}
		}
		else
		{
			skeletonAnimation.Goto((float)sender.elapsedTime / (float)sender.productionTime, false, 0);
		}
	}

	protected override void Select(bool isSelected, bool isLong)
	{
		// Only exact AgricultureDecorator instances, not subclasses, handle the outline, and only
		// on short selections. The outline prefab is created once and reparented to whichever
		// building is selected.
		if (!isLong && GetType() == typeof(AgricultureDecorator))
		{
			if (outlineAgriculture == null)
			{
				outlineAgriculture = ResourceManager.InstantiatePrefab("_OutlineAgriculturePrefab", ResourceManager.PrefabType.buildings).GetComponent<OutlineAgricultureDecorator>();
			}
			if (isSelected && !AppController.MAP_VISIT)
			{
				outlineAgriculture.gameObject.SetActive(true);
				outlineAgriculture.ChangeOwner(building);
				outlineAgriculture._transform.SetParent(_transform, false);
				outlineAgriculture.Refresh();
			}
			else if (outlineAgriculture._transform.parent == _transform)
			{
				outlineAgriculture.Stop();
				outlineAgriculture.gameObject.SetActive(false);
			}
		}
		base.Select(isSelected, isLong);
	}
}
