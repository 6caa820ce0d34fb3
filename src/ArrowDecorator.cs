/*
 * Shows move arrows around a movable building during a long selection and tints the grid cells
 * under it while it is dragged. Every Select and Move call first runs InstantiatePrefab, which
 * creates the arrows prefab on first use. Move colours slots per grid cell and hides the grid when
 * all cells are free. On destroy, the arrows object is parked, inactive, under the first map
 * element rather than being left under this building.
 */
using System.Collections.Generic;
using UnityEngine;

public class ArrowDecorator : BuildingDecorator
{
	protected override void Start()
	{
		if (building.assetRules.movable)
		{
			if (building.isStationary)
			{
				Select(building.selected, building.isStationary);
			}
			base.Start();
		}
	}

	protected override void Select(bool isSelected, bool isLong)
	{
		InstantiatePrefab();
		if (!(skeletonAnimation == null))
		{
			// Arrows are visible only when the building is both selected and long-selected;
			// otherwise they are hidden and the base call is skipped.
			bool flag = isSelected && isLong;
			skeletonAnimation.gameObject.SetActive(flag);
			if (flag)
			{
				skeletonAnimation.transform.SetParent(_transform, false);
				// The name uses the footprint width clamped to 1..5, so a 7-wide building plays
				// "show-5".
				skeletonAnimation.SetAnimation("show-" + Mathf.Clamp(building.size.x, 1, 5));
				SetGridsTransparency(0f);
				base.Select(isSelected, isLong);
			}
		}
	}

	protected override void Flip(bool flip)
	{
	}

	protected override void Move(Vector3 position, bool isBegin, bool isEnd, List<bool> grids)
	{
		InstantiatePrefab();
		// Only intermediate drag steps are handled; the first and last move calls do nothing here.
		if (!(skeletonAnimation == null) && !isBegin && !isEnd)
		{
			bool allFree = true;
			foreach (bool item in grids)
			{
				if (!item)
				{
					allFree = false;
				}
			}
			if (!allFree)
			{
				SetGirdSlotsColors(grids, building.size.z);
			}
			// Grid slots are transparent when every cell is free and opaque otherwise, so the
			// colours show only over a blocked placement.
			SetGridsTransparency(allFree ? 0 : 1);
			base.Move(position, isBegin, isEnd, grids);
		}
	}

	private void SetGridsTransparency(float alpha)
	{
		// Iteration starts five slots before the end, so the last four slots are never touched.
		for (int slotIndex = skeletonAnimation.skeleton.slots.Items.Length - 5; slotIndex >= 0; slotIndex--)
		{
			skeletonAnimation.skeleton.slots.Items[slotIndex].A = alpha;
		}
	}

	protected override void SortOrder(bool displaced = false)
	{
	}

	private void SetGirdSlotsColors(List<bool> grid, int sizeZ)
	{
		int gridIndex = 0;
		int startIndex = 0;
		// Walks the same slots backwards, skipping slots without an attachment. Each remaining
		// slot gets the next grid cell: red for an occupied (false) cell, green for a free one.
		for (int slotIndex = skeletonAnimation.skeleton.slots.Items.Length - 5; slotIndex >= 0; slotIndex--)
		{
			if (skeletonAnimation.skeleton.slots.Items[slotIndex].attachment != null && gridIndex < grid.Count)
			{
				skeletonAnimation.skeleton.slots.Items[slotIndex].R = ((!grid[gridIndex]) ? 1 : 0);
				skeletonAnimation.skeleton.slots.Items[slotIndex].G = ((!grid[gridIndex]) ? 0 : 1);
				IntVector2 intVector = CalculateNextIndex(gridIndex, startIndex, sizeZ, grid.Count);
				gridIndex = intVector.x;
				startIndex = intVector.z;
			}
		}
	}

	/// <summary>
	/// Steps through a flat grid in strides of sizeZ and wraps to the next start offset at the end.
	/// For example, sizeZ 2 with length 4 visits 0, 2, 1, 3.
	/// </summary>
	private IntVector2 CalculateNextIndex(int gridIndex, int startIndex, int sizeZ, int arrayLenght)
	{
		if (gridIndex + sizeZ < arrayLenght)
		{
			gridIndex += sizeZ;
		}
		else
		{
			startIndex++;
			gridIndex = startIndex;
		}
		return new IntVector2(gridIndex, startIndex);
	}

	private void InstantiatePrefab()
	{
		// An existing arrows object is re-enabled rather than recreated.
		if (skeletonAnimation != null)
		{
			skeletonAnimation.enabled = true;
			return;
		}
		GameObject gameObject = ResourceManager.InstantiatePrefab("_ArrowsPrefab", ResourceManager.PrefabType.buildings);
		skeletonAnimation = gameObject.GetComponent<FixedSkeletonAnimation>();
		// Zeroes the skeleton's blue channel, so the slot tints mix only red and green.
		skeletonAnimation.skeleton.B = 0f;
	}

	private void SetParentToFirstAvailableMapElement()
	{
		// Returns without parking when the arrows were never created or no map element exists to
		// hold them.
		if (!(skeletonAnimation != null) || !(_sceneManager != null) || _sceneManager.mapElements == null || _sceneManager.mapElements.Count <= 0)
		{
			return;
		}
		MapElement mapElement = _sceneManager.mapElements[0];
		if (!(mapElement == null))
		{
			skeletonAnimation.gameObject.transform.SetParent(mapElement._transform, false);
			skeletonAnimation.gameObject.SetActive(false);
		}
	}

	protected override void OnDestroy()
	{
		SetParentToFirstAvailableMapElement();
	}
}
