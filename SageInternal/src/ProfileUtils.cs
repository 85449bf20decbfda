/*
 * Saves, loads and deletes protobuf-serialized ProfileData files. There is one player profile
 * under the persistent data path and any number of named profiles in a cache folder under
 * streaming assets. Each read and write uses a new DomainModelSerializer. Saving the player
 * profile stamps the data version, SVN revision and UTC time, and loading it rejects a file whose
 * last-save version differs from CurrentDataVersion.
 */
using Domain.Model.Data;
using System;
using System.Collections.Generic;
using System.IO;
using Serialization;
using UnityEngine;

public static class ProfileUtils
{
	/// <summary>
	/// A player profile whose LastSaveDataVersion differs from this value is rejected by
	/// LoadPlayerProfile.
	/// </summary>
	private const int CurrentDataVersion = 13;
	private static readonly string ProfileCacheDirectory = "profile_cache";
	private static readonly string PlayerProfileName = "player";

	public static IEnumerable<string> CachedProfiles
	{
		get
		{
			// Passing * as the name yields a *.profile pattern, so this lists every cached profile
			// by name without its extension.
			string path = GetProfileCachePath("*");
			foreach (var file in Directory.GetFiles(Path.GetDirectoryName(path), Path.GetFileName(path)))
			{
				yield return Path.GetFileNameWithoutExtension(file);
			}
		}
	}
	
	public static byte[] Serialize<T>(T a_data)
	{
		// Returns the serialized bytes without writing anything to disk.
		var stream = new MemoryStream();
		ProtoBuf.Meta.TypeModel model = new DomainModelSerializer();
		model.Serialize(stream, a_data);
		
		return stream.ToArray();
	}

	public static ProfileData New()
	{
		UnityEngine.Debug.Log("Creating new profile");

		return new ProfileData()
							{
								CreationDataVersion = CurrentDataVersion,
								CreationDateUTC = DateTime.UtcNow,
								CreationSVNBuild = BuildStamp.Instance.SvnRevision
							};
	}

	public static ProfileData LoadCachedProfile(string a_profile)
	{
		string path = GetProfileCachePath(a_profile);
		// A missing cache entry returns null, while a missing player profile throws. Cached
		// profiles are not version-checked.
		if (File.Exists(path) == false)
		{
			return null;
		}

		byte[] byteData = File.ReadAllBytes(path);
		ProfileData result = ReadProfileData(byteData);
		return result;
	}

	public static ProfileData LoadPlayerProfile()
	{
		UnityEngine.Debug.Log("Loading PlayerProfile");

		string path = GetPlayerProfilePath();
		if (File.Exists(path) == false)
		{
			throw new System.Exception("No PlayerProfile found");
		}

		byte[] byteData = File.ReadAllBytes(path);
		ProfileData result = ReadProfileData(byteData);

		if (result.LastSaveDataVersion != CurrentDataVersion)
		{
			throw new System.Exception("Profile data mismatch");
		}

		UnityEngine.Debug.Log("PlayerProfile successfully loaded");

		return result;
	}

	public static ProfileData ReadProfileData(byte[] byteData)
	{
		ProfileData result = null;
		using (var stream = new MemoryStream(byteData))
		{
			ProtoBuf.Meta.TypeModel model = new DomainModelSerializer();

			// Deserializes into a freshly created ProfileData instance.
			result = model.Deserialize(stream, new ProfileData(), typeof(ProfileData)) as ProfileData;
		}

		return result;
	}

	public static bool ExistsInCache(string a_profile)
	{
		string path = GetProfileCachePath(a_profile);
		return File.Exists(path);
	}

	public static void SavePlayerProfile(ProfileData a_data)
	{
		UnityEngine.Debug.Log("Saving PlayerProfile");

		string path = GetPlayerProfilePath();

		// The stamps are written into the caller's object before serializing, so a_data itself is
		// changed.
		a_data.LastSaveDataVersion = CurrentDataVersion;
		a_data.LastSaveSVNBuild = BuildStamp.Instance.SvnRevision;
		a_data.LastSaveDateUTC = DateTime.UtcNow;

		using (var stream = new FileStream(path, FileMode.Create))
		{
			ProtoBuf.Meta.TypeModel model = new DomainModelSerializer();

			model.Serialize(stream, a_data);
			// FileMode.Create already truncates an existing file. SetLength then trims the file to
			// exactly the bytes written.
			stream.SetLength(stream.Position);
		}
	}

	public static void DeletePlayerProfile()
	{
		string path = GetPlayerProfilePath();
		if (File.Exists(path) == false)
		{
			return;
		}

		File.Delete(path);
	}

	public static void SaveToCache(string a_profile, ProfileData a_data)
	{
		string path = GetProfileCachePath(a_profile);

		using (var stream = new FileStream(path, FileMode.Create))
		{
			ProtoBuf.Meta.TypeModel model = new DomainModelSerializer();

			model.Serialize(stream, a_data);
			// Same write scheme as the player profile, but without version or time stamps.
			stream.SetLength(stream.Position);
		}
	}

	public static void DeleteFromCache(string a_profile)
	{
		string path = GetProfileCachePath(a_profile);
		if (File.Exists(path) == false)
		{
			return;
		}

		File.Delete(path);
	}

	public static bool HasPlayerProfile
	{
		get
		{
			string path = GetPlayerProfilePath();
			return File.Exists(path);
		}
	}

	private static string GetProfileCachePath(string a_profile)
	{
		string assetPath = Application.streamingAssetsPath;
		string folderPath = Path.Combine(assetPath, ProfileCacheDirectory);

		// Creates the cache folder on demand, so even lookups and ExistsInCache can create it. Any
		// extension on the profile name is replaced with .profile.
		if (Directory.Exists(folderPath) == false)
		{
			Directory.CreateDirectory(folderPath);
		}

		string fullPath = Path.Combine(folderPath, a_profile);
		fullPath = Path.ChangeExtension(fullPath, ".profile");

		return fullPath;
	}

	public static string GetPlayerProfilePath()
	{
		// Fixed file name player.profile under the persistent data path.
		string fullPath = Path.Combine(Application.persistentDataPath, PlayerProfileName);
		fullPath = Path.ChangeExtension(fullPath, ".profile");

		return fullPath;
	}
}
