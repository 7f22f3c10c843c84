/*
 * Plays a new-best banner animation when a new highscore is reported, then its out animation once
 * the in animation finishes. The object deactivates itself when results open. It stays subscribed
 * to both events from Awake until OnDestroy.
 */
using KWCore.UI;
using UnityEngine;

public class NewBest : MonoBehaviour
{
    private const string ANIM_NEWBESTIN = "NewBestIn";
    private const string ANIM_NEWBESTLOOP = "NewBestLoop";
    private const string ANIM_NEWBESTOUT = "NewBestOut";

    [SerializeField] private UIAnimator m_anim;

    private void Awake()
    {
        GameplayEvents.NewHighscore += HandleNewHighscore;
        GameplayEvents.ResultsOpened += HandleResultsOpened;
    }

    private void HandleResultsOpened()
    {
        gameObject.SetActive(false);
    }

    private void HandleNewHighscore()
    {
		bool hasCompletedFtue = KWCore.Umbrella.Instance.Core.GetBool("COMPLETED_FTUE", false);

        // The banner plays only when the stored FTUE flag, which defaults to false, is true and
        // this object is active in the hierarchy.
        if (hasCompletedFtue && gameObject.activeInHierarchy)
        {
            m_anim.PlayAnimation(ANIM_NEWBESTIN, HandleAnimFinished);
        }
    }

    private void HandleAnimFinished()
    {
        m_anim.PlayAnimation(ANIM_NEWBESTOUT);
    }

    private void OnDestroy()
    {
        GameplayEvents.NewHighscore -= HandleNewHighscore;
        GameplayEvents.ResultsOpened -= HandleResultsOpened;
    }
}
