#region USING_DIRECTIVES

using KWCore.Stats;
using KWCore.UI;
using KWGameSettings.GameSettings;
using KWRating.UI;
using UnityEngine;

#endregion // USING_DIRECTIVES

namespace KWRating.Rating
{
    // Decides when to show the rating pop-up
    //==============================================
    public class RatingsManager
    {
        public interface IDelegate
        {
            GameObject GetRatingPrefabObject();
        }

        private IDelegate m_delegate;

        /// <summary>
        /// Until this is called, the delegate is null and TryShowRatingsPopUp never shows anything.
        /// </summary>
        public void Initialise(IDelegate del)
        {
            m_delegate = del;
        }

        public void TryShowRatingsPopUp()
        {
            // abort early if we've already shown the ratings dialog.
            bool ratingShown = KWCore.Umbrella.Instance.Core.GetBool("RATING_SHOWN", false, null);
            if (ratingShown == false)
            {
                // check game settings to see if ratings are enabled at all.  can be disabled for each game.
                GameSettings gameSettings = KWCore.Umbrella.Instance.GameSettings.GetGameSettings();
                if (gameSettings.ratingsSettings.GetRatingEnabled())
                {
                    UseStatsManager stats = KWCore.Umbrella.Instance.Core.GetUseStats();

                    // When GetHasBeenUpdated is true, no popup is shown this time, and the flag
                    // stays unset so a later call can still show it.
                    bool abort = stats.GetHasBeenUpdated();

                    // The popup appears once total plays reach showAfterXGames. If the setting is
                    // 5, the fifth play qualifies.
                    if (stats.GetTotalNumberOfPlays() >= gameSettings.ratingsSettings.showAfterXGames)
                    {
                        if (m_delegate != null && abort == false)
                        {
                            // A Unity object converts to false when it is null or destroyed.
                            if (m_delegate.GetRatingPrefabObject())
                            {
                                // The flag is set as soon as the popup is shown, whatever the
                                // player then picks. Closing with "not now" also stops it from
                                // ever appearing again.
                                PopUpBase.ShowPopup<RatePopUp>(m_delegate.GetRatingPrefabObject(), null);

                                // mark that we're showing the dialog so it doesn't get shown to this player ever again.
                                KWCore.Umbrella.Instance.Core.SetBool("RATING_SHOWN", true, null);
                            }
                        }
                    }
                }
            }
        }
    }
}
