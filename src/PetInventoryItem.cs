/*
 * Editor-creatable asset that describes a pet: its client id, prefab and icon, its acceleration
 * and hit-force stats, and its start and hit sound clips.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "PetInventoryItem", menuName = "Project/PetInventoryItem", order = 2)]
public class PetInventoryItem : ScriptableObject
{
    public string clientID;
    public GameObject petGO;
    public Sprite petIcon;

    [Header("Pet Stats")]
    public float petAccelertionRate;
    public float petHitForce;

    [Header("Pet Sound Effects")]
    public AudioClip petStartAudio;
    public AudioClip petHitAudio;
}
