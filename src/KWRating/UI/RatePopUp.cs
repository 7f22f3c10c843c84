/*
 * Runs the star-rating pop-up. The player taps a star, the stars fill in sequence, and the rating
 * decides what follows. A rating at or above ratingReviewThreshold from game settings shows the
 * Rate button at once. A lower rating shows the feedback button only after SHOW_BUTTON_DELAY. Once
 * either button appears, m_rated blocks further star presses. OnConfirmPressed then opens the
 * platform's store page or a mailto feedback email built by LeaveFeedback; after the store page,
 * the pop-up closes on the next app pause or resume.
 */
#region USING_DIRECTIVES

using KWAudio;
using KWCore.UI;
using KWCore.Utils;
using KWGameSettings.GameSettings;
using System.Collections;
using UI;
using UnityEngine;
using Application = UnityEngine.Application;
using UnityEngine.UI;

#endregion // USING_DIRECTIVES

namespace KWRating.UI
{
    public class RatePopUp : PopUpBase
    {
        #region PROTECTED_FIELDS
        protected const string      SFX_PRESSED_STAR        = "AUDIO_SFX_PRESSED_STAR";
        private const string        SFX_POPUP_APPEARS       = "AUDIO_SFX_POPUP_APPEARS";
        private const string        SFX_NOT_NOW             = "AUDIO_SFX_NOT_NOW";
        private const string        SFX_LEAVE_FEEDBACK      = "AUDIO_SFX_LEAVE_FEEDBACK";
        private const string        SFX_CONFIRM             = "AUDIO_SFX_CONFIRM";

        private const string TEXT_TITLE = "RatingWidget.Title";
        private const string TEXT_GAMENAME = "Generic.GameName";
        private const string TEXT_PLEASERATE = "RatingWidget.PleaseRate";
        private const string TEXT_FEEDBACK = "RatingWidget.Feedback";

        private const string ANIM_FILLEDIN = "FilledIn";
        private const string ANIM_FILLEDLOOP = "FilledLoop";
        protected const string ANIM_EMPTY = "Empty";
        
        private const string PRIZE_CATEGORY = "beat";

        private const string RATING_LOW = "RatingWidget.Low";
        private const string RATING_HIGH = "RatingWidget.HighPrize";
        private const string RATING_THANKS = "RatingWidget.Thanks";
        private const string RATING_DISMISS = "RatingWidget.Dismiss";

        protected const string TEXT_RATE = "RatingWidget.Rate";
        
        /// <summary>
        /// Gap in seconds between consecutive star fill animations.
        /// </summary>
        protected const float STAR_DELAY        = 0.1f;

        /// <summary>
        /// Seconds after a low-rating press before the feedback button appears.
        /// </summary>
        protected const float SHOW_BUTTON_DELAY = 1.5f;

        #endregion // PROTECTED_FIELDS

        #region STANDARD_CLASS_GUTS
        #endregion // STANDARD_CLASS_GUTS

        #region PRIVATE_FIELDS

        [SerializeField] protected Animator[]   m_stars             = null;
        [SerializeField] protected Text         m_title             = null;
        [SerializeField] protected Text         m_content           = null;

        [SerializeField] protected Text         m_buttonText        = null;
        [SerializeField] protected Button       m_button            = null;
        [SerializeField] protected Button       m_closeButton       = null;

        [SerializeField] private GameObject     m_lockInputLayer;

        /// <summary>
        /// Last star count pressed. OnConfirmPressed compares it with the same threshold as
        /// OnStarPressed, so both take the same high or low branch.
        /// </summary>
        protected int m_rating;
        /// <summary>
        /// Becomes true when a follow-up button is shown; from then on OnStarPressed ignores input.
        /// </summary>
        protected bool              m_rated                         = false;
        protected Coroutine         m_showButtonsCoroutine          = null;

        private bool   m_ratedGiveUnlock                            = false;

        private bool   m_nativeFeedbackOpened                       = false;
        /// <summary>
        /// Set once the store page is opened; OnApplicationPause acts only when this is true.
        /// </summary>
        private bool   m_leftFeedback                               = false;
        #endregion // PRIVATE_FIELDS

        #region UNITY_CALLBACKS

        protected void Start()
        {
            // The localised title is a format string whose {0} receives the localised game name.
            m_title.text = string.Format(KWCore.Umbrella.Instance.Localisation.GetLocalisedString(TEXT_TITLE), KWCore.Umbrella.Instance.Localisation.GetLocalisedString(TEXT_GAMENAME));;
            m_content.text = KWCore.Umbrella.Instance.Localisation.GetLocalisedString(TEXT_PLEASERATE);
            // The action button stays hidden until a star press makes it appear.
            m_button.gameObject.SetActive(false);
        }
        #endregion // UNITY_CALLBACKS

        #region PUBLIC_METHODS

        public void OnStarPressed(int number)
        {
            if (m_rated == true)
            {
                return;
            }

            MonoSingleton<AudioManager>.Instance.PlayOneShot(MonoSingleton<AudioManager>.Instance.AudioSoundList.ButtonNegative, 2, 1f);

            GameSettings gameSettings = KWCore.Umbrella.Instance.GameSettings.GetGameSettings();

            m_rating = number;
            // Fills still pending from an earlier press would fill stars above this rating.
            StopAllCoroutines();
            // Every star is reset to Empty, then the first m_rating stars fill with a staggered
            // delay: a rating of 3 fills stars 0, 1 and 2 at 0, 0.1 and 0.2 seconds.
            for (int i = 0; i < m_stars.Length; i++)
            {
                if (i < m_rating)
                {
                    m_stars[i].Play(ANIM_EMPTY);
                    StartCoroutine(ShowStarCoroutine(i, i * STAR_DELAY));
                }
                else
                {
                    m_stars[i].Play(ANIM_EMPTY);
                }
            }
            
            // High ratings get the Rate button and lock the stars right here. Low ratings leave
            // both to ShowButtonsCoroutine.
            if (m_rating >= gameSettings.ratingsSettings.ratingReviewThreshold)
            {
                m_buttonText.text = KWCore.Umbrella.Instance.Localisation.GetLocalisedString(TEXT_RATE);
                m_content.text = KWCore.Umbrella.Instance.Localisation.GetLocalisedString(RATING_HIGH);
                m_button.gameObject.SetActive(true);
                m_rated = true;

                if (m_showButtonsCoroutine != null)
                    StopCoroutine(m_showButtonsCoroutine);

                KWCore.Umbrella.Instance.Analytics.SendEvent("rate_us_pressed", "rating", m_rating.ToString());
            }
            else
            {
                m_ratedGiveUnlock = false;
                m_content.text = KWCore.Umbrella.Instance.Localisation.GetLocalisedString(RATING_LOW);

                if (m_showButtonsCoroutine != null)
                    StopCoroutine(m_showButtonsCoroutine);
                // Restarts the reveal timer, so the feedback button appears SHOW_BUTTON_DELAY
                // after the latest low press. Until then, another star press can still replace
                // this rating.
                m_showButtonsCoroutine = StartCoroutine(ShowButtonsCoroutine());
            }
        }

        protected IEnumerator ShowStarCoroutine(int starIndex, float delay)
        {
            yield return new WaitForSeconds(delay);

            m_stars[starIndex].Play(ANIM_FILLEDIN);
        }

        /// <summary>
        /// Sets m_rated only when the button actually appears, which is why star presses stay live
        /// during the delay.
        /// </summary>
        protected IEnumerator ShowButtonsCoroutine()
        {
            yield return new WaitForSeconds(SHOW_BUTTON_DELAY);

            m_buttonText.text = KWCore.Umbrella.Instance.Localisation.GetLocalisedString(TEXT_FEEDBACK);
            m_button.gameObject.SetActive(true);
            m_rated = true;

            KWCore.Umbrella.Instance.Analytics.SendEvent("rate_us_pressed", "rating", m_rating.ToString());

        }

        public void OnNotNowPressed()
        {
            MonoSingleton<AudioManager>.Instance.PlayOneShot(MonoSingleton<AudioManager>.Instance.AudioSoundList.ButtonNegative, 2, 1f);
            Close();
        }

        protected void RewardScreenClose()
        {
            MonoSingleton<global::UI.ScreenManager>.Instance.PopScreen();
        }

        public void OnConfirmPressed()
        {

                MonoSingleton<AudioManager>.Instance.PlayOneShot(MonoSingleton<AudioManager>.Instance.AudioSoundList.ButtonNegative, 2, 1f);

                // Both branches need a connection. When offline, the info pop-up appears and this
                // pop-up stays open.
                bool hasInternet = Application.internetReachability != NetworkReachability.NotReachable;
                if (hasInternet == true)
                {
                GameSettings gameSettings = KWCore.Umbrella.Instance.GameSettings.GetGameSettings();

                if (m_rating >= gameSettings.ratingsSettings.ratingReviewThreshold)
                    {
                        // The input lock layer is shown before the store page opens and is hidden
                        // again in OnApplicationPause.
                        CreateLockInputLayer();
                        OpenReviewPage();
                    }
                    else
                    {
                        // Low ratings open the feedback email and close the pop-up right away.
                        LeaveFeedback();
                        Close();
                    }
                }
                else
                {
                    PopUpBase.ShowPopup<PopUpInfo>("Prefabs/PopUps/PopUpInfo", null);
                }
        }

        private void OpenReviewPage()
        {
            Application.OpenURL(AppStoreURL());
            LeftFeedback();
        }

        /// <summary>
        /// Android uses appstoreAndroidURL, while iPhone and every other platform, the editor
        /// included, use appstoreIOSURL.
        /// </summary>
        private string AppStoreURL()
        {
            string url;

            GameSettings gameSettings = KWCore.Umbrella.Instance.GameSettings.GetGameSettings();

            if (Application.platform == RuntimePlatform.Android)
            {
                url = gameSettings.links.appstoreAndroidURL;
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                url = gameSettings.links.appstoreIOSURL;
            }
            else
            {
                url = gameSettings.links.appstoreIOSURL;
            }

            return url;
        }

        private void LeftFeedback()
        {
            m_leftFeedback = true;
        }

        /// <summary>
        /// Unity calls this when the app pauses or resumes, as happens when the store takes over.
        /// Once the review page has been opened, the first such call hides the input lock and
        /// closes the pop-up.
        /// </summary>
        private void OnApplicationPause(bool paused)
        {
            if(m_leftFeedback == true)
            {
                RemoveLockInputLayer();
                Close();

                if (m_ratedGiveUnlock == true)
                {
                    m_ratedGiveUnlock = false;
                }
            }
        }

        /// <summary>
        /// Static and free of instance state, so it needs no RatePopUp instance. The localised
        /// recipient gets the game name in its {0} slot, the subject gets the game name, and the
        /// body gets the player ID. Subject and body are URL-escaped and then joined into one
        /// mailto URL.
        /// </summary>
        public static void LeaveFeedback()
        {
            MonoSingleton<AudioManager>.Instance.PlayOneShot(MonoSingleton<AudioManager>.Instance.AudioSoundList.ButtonNegative, 2, 1f);

            string playerID = KWCore.Umbrella.Instance.Server.GetPlayerID();

            string deviceVersion = KWCore.Utils.Application.GetApplicationVersion();

            // get email address from Localisation
            string gameName = KWCore.Umbrella.Instance.Localisation.GetLocalisedString(TEXT_GAMENAME);
            string emailRecipient = KWCore.Umbrella.Instance.Localisation.GetLocalisedString("Feedback.EmailRecipient");
            emailRecipient = string.Format(emailRecipient, gameName);

            string emailSubject = KWCore.Umbrella.Instance.Localisation.GetLocalisedString("Feedback.EmailSubject");
            emailSubject = EscapeURL(string.Format(emailSubject, gameName));

            string emailBody = KWCore.Umbrella.Instance.Localisation.GetLocalisedString("Feedback.EmailBody");
            emailBody = EscapeURL(string.Format(emailBody, playerID));

            string url = "mailto:" + emailRecipient + "?subject=" + emailSubject + "&body=" + emailBody;
            Application.OpenURL(url);
        }
        static string EscapeURL(string url)
        {
            return WWW.EscapeURL(url).Replace("+", "%20");
        }
        #endregion


        #region Helpers
        private void CreateLockInputLayer()
        {
            m_lockInputLayer.SetActive(true);
        }

        private void RemoveLockInputLayer()
        {
            m_lockInputLayer.SetActive(false);
        }
        #endregion
    }
}
