/*
 * Serializable record pairing a sprite with count, volume, ID and name.
 */
using UnityEngine;
using System;

[Serializable]
public class ImageItem
{
  public Sprite Sprite;
  public int Count;
  public int volume;
  public int ID;
  public string imageName;
}
