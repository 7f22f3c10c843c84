/*
 * Rating pop-up with two buttons: Not now just closes it, while Rate opens the store link from
 * game settings and then closes it.
 */
#region USING_DIRECTIVES

using KWCore.UI;
using KWGameSettings.GameSettings;
using UnityEngine;

#endregion // USING_DIRECTIVES


namespace KWRating.UI
{
    /// <summary>
    /// Pop-up that asks the player to rate the game on the store.
    /// </summary>
    public class RatingPopUp : PopUpBase
    {
        #region PUBLIC_FIELDS
        #endregion // PUBLIC_FIELDS
		
		
        #region STANDARD_CLASS_GUTS
        #endregion // STANDARD_CLASS_GUTS
		

        #region PUBLIC_METHODS

        public void OnNotNowPressed()
        {
            Close();
        }

        public void OnRatePressed()
        {
            GoToRateUsPage();
            Close();
        }

        #endregion // PUBLIC_METHODS
		
		
        #region PRIVATE_METHODS

        /// <summary>
        /// Always reads appstoreAndroidURL, whatever the platform. Opens nothing when links is null
        /// or the URL is null or empty.
        /// </summary>
        private void GoToRateUsPage()
        {
            string url = null;

            GameSettings gameSettings = KWCore.Umbrella.Instance.GameSettings.GetGameSettings();

            if (gameSettings.links != null)
            {
                url = gameSettings.links.appstoreAndroidURL;

                if (!string.IsNullOrEmpty(url))
                {
                    Application.OpenURL(url);
                }
            }
        }

        #endregion // PRIVATE_METHODS
    }
}
