/// <summary>
/// Builds each card in the serialized m_statCards array into this hand when Init is called.
/// </summary>
public class StatHand : Hand
{
    #region Editor Fields
    [UnityEngine.SerializeField]
    private StatCard[] m_statCards;
    #endregion

    #region Public Functions
    public void Init()
    {
        foreach (StatCard statCard in m_statCards)
        {
            CardManager.Instance.BuildCard(statCard, this, true);
        }
    }
    #endregion
}
