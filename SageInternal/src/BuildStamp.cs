/*
 * ScriptableObject asset that holds build metadata: UTC build time, machine, user, revision and
 * build number. InitialiseStamp fills it in, and runtime code reads it through a lazily loaded
 * shared instance.
 */
using System;
using UnityEngine;

public class BuildStamp : ScriptableObject
{
	[SerializeField]
	private string m_buildTimeUTC;

	[SerializeField]
	private string m_machine;

	[SerializeField]
	private string m_user;

	[SerializeField]
	private int m_svnRevision;

	[SerializeField]
	private int m_buildNumber;

	private static BuildStamp instance;

	public static string assetLocation = "Assets/Resources/BuildStamp.asset";
	public static string resourceLocation = "BuildStamp";

	public static BuildStamp Instance
	{
		get
		{
			if (instance == null)
			{
				// Loads the asset from a Resources folder by its resource name, while
				// assetLocation is the matching project path. If the asset is missing, this stays
				// null and the load is tried again on the next access.
				instance = Resources.Load<BuildStamp>(resourceLocation);
			}

			return instance;
		}
	}

	public int BuildNumber
	{
		get
		{
			return m_buildNumber;
		}
	}

	public int SvnRevision
	{
		get
		{
			return m_svnRevision;
		}
	}

	public string Machine
	{
		get
		{
			return m_machine;
		}
	}
	
	public string User
	{
		get
		{
			return m_user;
		}
	}

	public string BuildTimeUTC
	{
		get
		{
			return m_buildTimeUTC;
		}
	}
	
	public void InitialiseStamp()
	{
		// Timestamp with millisecond precision and a literal Z suffix, all separators quoted so
		// the current culture cannot change them.
		m_buildTimeUTC = System.DateTime.UtcNow.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'fff'Z'");
		m_machine = System.Environment.MachineName;
		m_user = System.Environment.UserName;

		// A missing or non-numeric environment variable leaves -1, marking the value as unknown.
		if (Int32.TryParse(System.Environment.GetEnvironmentVariable("SVN_REVISION"), out m_svnRevision) == false)
		{
			m_svnRevision = -1;
		}

		if (Int32.TryParse(System.Environment.GetEnvironmentVariable("BUILD_NUMBER"), out m_buildNumber) == false)
		{
			m_buildNumber = -1;
		}
	}
}
