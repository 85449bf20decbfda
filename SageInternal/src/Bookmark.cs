using System.Collections.Generic;

/// <summary>
/// A deck-builder category: which cards belong to it, its title, its icons and the marker prefab
/// that shows it.
/// </summary>
public abstract class Bookmark
{
	protected CategoryMarker m_categoryMarkerPrefab;

	public CategoryMarker CategoryMarkerPrefab { get { return m_categoryMarkerPrefab; } }

	public abstract string LocalisedTitle { get; }

	public abstract bool Check( Card a_card );

	public abstract List<string> GetIcons();
}
