using System.Collections.Generic;
using KWCore.Utils;
using UnityEngine;
using ScreenID = GameScreenManager.ScreenID;

namespace UI
{
    /// <summary>
    /// Keeps a stack of screen ids. Only the top screen exists: it is made from its prefab when
    /// shown and destroyed when left.
    /// </summary>
    public class ScreenManager : MonoSingleton<ScreenManager>
    {
        [SerializeField] private List<Screen> m_screenPrefabs;

        private readonly Stack<ScreenID> m_stack = new Stack<ScreenID>();
        private Screen m_current;

        public Screen GetCurrentScreen()
        {
            return m_current;
        }

        /// <summary>
        /// On an empty stack this shows the first screen.
        /// </summary>
        public void ReplaceScreen(ScreenID screenID)
        {
            if (m_stack.Count > 0)
            {
                m_stack.Pop();
            }
            m_stack.Push(screenID);
            Show(screenID);
        }

        public void PopScreen()
        {
            if (m_stack.Count > 1)
            {
                m_stack.Pop();
                Show(m_stack.Peek());
            }
        }

        private void Show(ScreenID screenID)
        {
            if (m_current)
            {
                Destroy(m_current.gameObject);
            }
            Screen prefab = m_screenPrefabs.Find(screen => screen.GetScreenID() == screenID);
            m_current = Instantiate(prefab.gameObject).GetComponent<Screen>();
        }

        private void Update()
        {
            // The device back key goes to the top screen.
            if (m_current && Input.GetKeyDown(KeyCode.Escape))
            {
                m_current.OnBackPressed();
            }
        }
    }
}
