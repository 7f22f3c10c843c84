/*
 * Opens popups from prefabs and keeps the open ones in a static list shared by all popup types.
 * Awake adds a popup and OnDestroy removes it, while Close destroys it and runs the close
 * callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace KWCore.UI
{
    /// <summary>
    /// A popup counts as active from its Awake until its OnDestroy; subclasses that need either
    /// message override it and call the base.
    /// </summary>
    public class PopUpBase : MonoBehaviour
    {
        private static readonly List<PopUpBase> s_active = new List<PopUpBase>();

        private Action m_onClose;

        public static T ShowPopup<T>(string path, Action onClose = null) where T : PopUpBase
        {
            return ShowPopup<T>(Resources.Load<GameObject>(path), onClose);
        }

        public static T ShowPopup<T>(GameObject prefab, Action onClose = null) where T : PopUpBase
        {
            T popup = Instantiate(prefab).GetComponent<T>();
            // Set after Instantiate, so Awake has already run and the popup is listed before its
            // callback is known.
            popup.m_onClose = onClose;
            return popup;
        }

        public static bool IsTherePopupActive()
        {
            return s_active.Count > 0;
        }

        public void Close()
        {
            // Destroy takes effect at the frame's end, so the callback runs while this popup still
            // counts as active.
            Destroy(gameObject);
            if (m_onClose != null)
            {
                m_onClose();
            }
        }

        protected virtual void Awake()
        {
            s_active.Add(this);
        }

        protected virtual void OnDestroy()
        {
            s_active.Remove(this);
        }
    }
}
