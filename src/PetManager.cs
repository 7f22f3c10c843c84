using System.Collections.Generic;
using KWCore;
using KWCore.Utils;
using UnityEngine;

/// <summary>
/// Places the subscribers' pet at the start of the session.
/// </summary>
public class PetManager : MonoSingleton<PetManager>
{
    // Every pet item; the one whose clientID is the subscription's inventory item is placed
    [SerializeField] private List<PetInventoryItem> m_pets;
    // Where the pet is placed
    [SerializeField] private Transform m_petStartPoint;

    private PetSidekick m_activePet;

    private void Start()
    {
        if (!Umbrella.Instance.Market.GetSubscribed())
        {
            return;
        }
        string clientID = Umbrella.Instance.GameSettings.GetGameSettings().subscriptionSettings.subscriptionInventoryItemClientID;
        PetInventoryItem item = m_pets.Find(pet => pet.clientID == clientID);
        GameObject petObject = Instantiate(item.petGO);
        // Placed before Init, which keeps this pose as the pet's restart point.
        petObject.transform.position = m_petStartPoint.position;
        petObject.transform.rotation = m_petStartPoint.rotation;
        m_activePet = petObject.GetComponent<PetSidekick>();
        m_activePet.Init(item, FindObjectOfType<PlayerCharacter>());
    }

    public bool IsVIPAndHasPet()
    {
        return Umbrella.Instance.Market.GetSubscribed() && m_activePet;
    }

    public PetSidekick GetActivePet()
    {
        return m_activePet;
    }
}
