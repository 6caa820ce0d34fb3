/*
 * Pools 3D product renderers in a static stack. Instantiate pops a pooled renderer or loads the
 * prefab when the stack is empty. Destroy pushes a renderer back and parents it under an inactive
 * container, so pooled items are hidden. The first Instantiate creates the pool and subscribes to
 * game restart. On restart, the pool is dropped and the container is destroyed along with the
 * items parented to it, and the next Instantiate starts over.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ProductItemRenderer3D : NorletraObject {

  public SpriteRenderer spriteRenderer;

  private static Stack<ProductItemRenderer3D> pool;
  private static Transform poolContainer;

  internal static ProductItemRenderer3D Instantiate() {
    ProductItemRenderer3D result = null;
    if(pool == null) {
      pool = new Stack<ProductItemRenderer3D>();
      // Subscribed only when the pool is created, and the handler unsubscribes itself, so one
      // subscription exists per pool.
      GameManager.instance.OnGameRestarted += GameManager_OnGameRestartedHandler;
    }
    if(pool.Count == 0) {
      result = ResourceManager.InstantiatePrefab("ProductItemRenderer3D", ResourceManager.PrefabType.others, false).GetComponent<ProductItemRenderer3D>();
    }
    else {
      result = pool.Pop();
    }
    return result;
  }

  private static void GameManager_OnGameRestartedHandler() {
    GameManager.instance.OnGameRestarted -= GameManager_OnGameRestartedHandler;
    pool = null;
    if(poolContainer != null) {
      GameObject.Destroy(poolContainer.gameObject);
    }
  }

  /// <summary>
  /// Needs a pool created by Instantiate since the last restart.
  /// </summary>
  internal static void Destroy(ProductItemRenderer3D item) {
    pool.Push(item);
    if(poolContainer == null) {
      // Created lazily and set inactive, so every item parented here is hidden.
      poolContainer = new GameObject("_productItems_pool_container").transform;
      poolContainer.gameObject.SetActive(false);
    }
    item._transform.SetParent(poolContainer, false);
  }
}
