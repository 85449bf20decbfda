using UnityEngine;
using SageInternal;

/// <summary>
/// The saved form of a Sage library; a SageController builds its runtime library from Config.
/// </summary>
public class SageLibraryAsset : ScriptableObject
{
    [SerializeField]
    private SageLibraryConfig m_oConfig = new SageLibraryConfig();

    public SageLibraryConfig Config
    {
        get { return m_oConfig; }
    }
}
