/*
 * Behaviour whose only method, Awake, is empty, so it adds no logic of its own.
 */
using KWCore.Utils;

public class AndroidAdIcon : BaseBehaviour
{
    private void Awake()
    {
    }
}
