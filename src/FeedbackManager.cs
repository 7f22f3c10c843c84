/*
 * Plays a feedback animation each time the player jumps, picked by the jump's quality, then
 * switches to an idle animation once that one finishes. It listens on the static
 * GameplayEvents.PlayerJumped event from Awake until OnDestroy.
 */
using KWCore.UI;
using UnityEngine;

public class FeedbackManager : MonoBehaviour
{
    private const string ANIM_FEEDBACKOK = "FeedbackOK";
    private const string ANIM_FEEDBACKGOOD = "FeedbackGood";
    private const string ANIM_FEEDBACKPERFECT = "FeedbackPerfect";
    private const string ANIM_FEEDBACKIDLE = "FeedbackIdle";

    [SerializeField] private UIAnimator m_anim;

    private void Awake()
    {
        GameplayEvents.PlayerJumped += GameplayEvents_PlayerJumped;
    }

    private void GameplayEvents_PlayerJumped(JumpLine.Quality type)
    {
        string animName = string.Empty;
        switch (type)
        {
            case JumpLine.Quality.OKAY:
                animName = ANIM_FEEDBACKOK;
                break;
            case JumpLine.Quality.GOOD:
                animName = ANIM_FEEDBACKGOOD;
                break;
            case JumpLine.Quality.PERFECT:
                animName = ANIM_FEEDBACKPERFECT;
                break;
            // Any quality other than the three listed falls back to the OK clip, so animName is
            // never left empty when it is played.
            default:
                animName = ANIM_FEEDBACKOK;
                break;
        }

        // HandleAnimFinished is passed as the completion callback, which chains the idle clip
        // after the feedback clip.
        m_anim.PlayAnimation(animName, HandleAnimFinished);
    }

    private void HandleAnimFinished()
    {
        m_anim.PlayAnimation(ANIM_FEEDBACKIDLE);
    }

    private void OnDestroy()
    {
        GameplayEvents.PlayerJumped -= GameplayEvents_PlayerJumped;
    }
}
