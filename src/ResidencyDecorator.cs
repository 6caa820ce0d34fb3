/*
 * Residency body that shows an outline while selected with a short selection.
 */
using UnityEngine;

public class ResidencyDecorator : BodyDecorator
{
		OutlineDecorator outlineResidency;

		protected override void Select (bool isSelected, bool isLong) {
				
				base.Select (isSelected, isLong);

				// Long selections leave the outline untouched.
				if (isLong)
						return;
		
				// The outline object is created on first need and reused.
				if (outlineResidency == null) {
						GameObject go = ResourceManager.InstantiatePrefab ("_OutlinePrefab", ResourceManager.PrefabType.buildings, true);
						outlineResidency = go.GetComponent<OutlineDecorator> ();
				}
		
				// Map visits never show the outline; the else branch hides it only while it is
				// still parented here.
				if (isSelected && AppController.MAP_VISIT == false) {
						outlineResidency.gameObject.SetActive (true);
						outlineResidency.ChangeOwner (building);
				
						outlineResidency._transform.SetParent (_transform, false);
						outlineResidency.Refresh ();
				} else if (outlineResidency._transform.parent == _transform) {
						outlineResidency.gameObject.SetActive (false);
				}
			
		}
}
