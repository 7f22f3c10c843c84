/*
 * Editor-creatable asset that pairs a hat's client id with its prefab and sprite.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "HatInventoryItem", menuName = "Project/HatInventoryItem", order = 1)]
public class HatInventoryItem : ScriptableObject
{
  public string clientID;
  public GameObject hatGO; 
  public Sprite hatSprite;
}
