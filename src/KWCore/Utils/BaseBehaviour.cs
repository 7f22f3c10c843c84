/*
 * A MonoBehaviour base whose empty OnDestroy subclasses can override.
 */
using UnityEngine;

namespace KWCore.Utils
{
    public class BaseBehaviour : MonoBehaviour
    {
        protected virtual void OnDestroy()
        {
        }
    }
}
