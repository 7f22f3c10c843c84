namespace KWCore.UI
{
    /// <summary>
    /// The "no connection" notice; its button calls Close.
    /// </summary>
    public class PopUpInfo : PopUpBase
    {
    }
}
