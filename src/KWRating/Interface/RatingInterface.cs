/*
 * Hands the inspector-assigned rating pop-up prefab to RatingsManager through its IDelegate
 * interface.
 */
namespace KWRating.Interface
{
    using KWRating.Rating;
    using UnityEngine;

    public class RatingInterface : MonoBehaviour, RatingsManager.IDelegate
    {
        [SerializeField] private GameObject m_prefabRatingPopUp;

        public GameObject GetRatingPrefabObject()
        {
            return m_prefabRatingPopUp;
        }
    }
}
