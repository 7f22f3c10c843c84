using UnityEngine;

namespace KWGameplay
{
    /// <summary>
    /// Follows the player in LateUpdate, at the offset of the last view asked for (at first, the
    /// offset it was placed at).
    /// </summary>
    public class CameraTracker : MonoBehaviour
    {
        // Offset from the player while the player turns to start
        [SerializeField] private Vector3 m_panOutOffset;
        // Offset from the player while running
        [SerializeField] private Vector3 m_startOffset;
        // Offset from the player after a jump
        [SerializeField] private Vector3 m_chaseOffset;

        private Transform m_target;
        private Vector3 m_offset;

        private void Start()
        {
            m_target = FindObjectOfType<PlayerCharacter>().transform;
            m_offset = transform.position - m_target.position;
        }

        public void PanOut()
        {
            m_offset = m_panOutOffset;
        }

        public void StartCam()
        {
            m_offset = m_startOffset;
        }

        public void ChaseCam()
        {
            m_offset = m_chaseOffset;
        }

        private void LateUpdate()
        {
            transform.position = m_target.position + m_offset;
        }
    }
}
