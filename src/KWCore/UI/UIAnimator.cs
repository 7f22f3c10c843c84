using System;
using UnityEngine;

namespace KWCore.UI
{
    public class UIAnimator : MonoBehaviour
    {
        [SerializeField] private Animator m_animator;

        private Action m_onFinished;

        /// <summary>
        /// onFinished is called once, when the played state reaches its end. Playing again before
        /// then replaces it.
        /// </summary>
        public void PlayAnimation(string name, Action onFinished = null)
        {
            m_animator.Play(name);
            m_onFinished = onFinished;
        }

        private void Update()
        {
            if (m_onFinished != null && m_animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f)
            {
                // Cleared first: the callback may play the next animation with its own callback.
                Action onFinished = m_onFinished;
                m_onFinished = null;
                onFinished();
            }
        }
    }
}
