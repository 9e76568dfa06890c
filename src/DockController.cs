/*
 * Lines items up along the dock's collider width. Each GameObject is tweened to an x offset from
 * the dock, and its velocity is stopped when it lands.
 */
using System;
using UnityEngine;


public class DockItem {
  public GameObject item;
  public float size;

  public DockItem() {}
  
  public DockItem(GameObject item, float size) {
    this.item = item;
    this.size = size;
  }
}

public class DockController : MonoBehaviour
{
  public int spaces;

  int itemCnt;
  
  float totalSize = 0;
  /// <summary>
  /// Width comes from the BoxCollider2D and stays 0 if reading it throws.
  /// </summary>
  float totalSpace = 0;

  // Use this for initialization
  void Start ()
  {
    try {
      totalSpace = GetComponent<BoxCollider2D>().size.x;
    } catch(Exception) {}
  }

  public DockController AddItem(DockItem item) {
    return AddItem(item, null);
  }

  public DockController AddItem(DockItem item, Action afterAdd) {
    try {
      itemCnt += 1;
      float offset = 0;
      // When the item won't fit, placement restarts at the left: with totalSpace 10, totalSize 8
      // and an item of size 4, both totalSize and offset become 2.
      if (totalSize + item.size > totalSpace)
      {
        totalSize = item.size / 2;
        offset = totalSize;
      }
      else {
        offset = totalSize;
        totalSize += item.size;
      }
      
      FloatIn(item.item, offset, afterAdd);
    } catch(Exception) {}
    return this;
  }

  void FloatIn(GameObject obj, float offset, Action onComplete) {
    LeanTween.move(obj, transform.position + new Vector3(offset, 0, 0), 1f)
      .setEase(LeanTweenType.easeInOutCubic)
      .setOnComplete(
        () => {

          try {
            // Clears any velocity gained during the move; errors here and in onComplete are
            // swallowed.
            obj.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
          } catch(Exception) {}
          try {
            if (onComplete != null) {
              onComplete();
            }
          } catch(Exception) {}
        }
      );
  }
}
