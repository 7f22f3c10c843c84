/*
 * Base screen that holds its screen ID and an animator for subclasses to use. OnBackPressed and
 * OnBlackClicked both pop the top screen from the ScreenManager singleton, and subclasses may
 * override either one.
 */
using KWCore.Utils;
using KWCore.UI;
using UnityEngine;
using ScreenID = GameScreenManager.ScreenID;

namespace UI
{
    public class Screen : MonoBehaviour
    {
        [SerializeField] private ScreenID m_screenID;
        [SerializeField] protected UIAnimator m_uiAnimator;

        public ScreenID GetScreenID()
        {
            return m_screenID;
        }

        public virtual void OnBackPressed()
        {
            MonoSingleton<ScreenManager>.Instance.PopScreen();
        }

        public virtual void OnBlackClicked()
        {
            MonoSingleton<ScreenManager>.Instance.PopScreen();
        }
    }
}
