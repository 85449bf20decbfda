/*
 * Helper that also runs in edit mode. It walks a player proxy across every nav point of the level
 * and passes the camera pose at each point to static callbacks set by outside code. It can also
 * capture screenshots from given camera poses. InstantiatePlayerProxy must run before Process so
 * the proxy exists. Process waits until OnBeginProcess is set, samples each point, then calls
 * OnEndProcess. ProcessScreenshots disables the player camera, poses it for each screenshot,
 * captures at end of frame, then calls OnScreenshots.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//////////////////////////////////////////////////////////////////////////////////////

[ExecuteInEditMode]
public class SceneGraphicsStatsProxy : MonoBehaviour 
{
	public delegate void ProcessEventDelegate(SceneGraphicsStatsProxy a_proxy);
	public delegate void ProcessDelegate(SceneGraphicsStatsProxy a_proxy, Vector3 a_cameraPosition, Quaternion a_cameraRotation);
	public delegate void ScreenshotEventDelegate(SceneGraphicsStatsProxy a_proxy);

	public class Screenshot
	{
		public Vector3 CameraPosition;
		public Quaternion CameraRotation;
		public string Title;
		public string Filename;
	}
	
	//==============================

	public static SceneGraphicsStatsProxy Instance { get { return m_instance; } }
	/// <summary>
	/// The callbacks are static, so they are shared across instances and survive a change of
	/// Instance.
	/// </summary>
	public static ProcessEventDelegate OnBeginProcess { get { return m_onBeginProcess; } set { m_onBeginProcess = value; } }	
	public static ProcessEventDelegate OnEndProcess { get { return m_onEndProcess; } set { m_onEndProcess = value; } }	
	public static ProcessDelegate OnProcess { get { return m_onProcess; } set { m_onProcess = value; } }	
	public static ScreenshotEventDelegate OnScreenshots { get { return m_onScreenshots; } set { m_onScreenshots = value; } }	
	public bool TakeScreenshots { get { return m_takeScreenshots; } set { m_takeScreenshots = value; } }	

	//--------------------------------

	[SerializeField]
	PlayerProxy m_playerProxyPrefab;

	[SerializeField]
	float m_clearDelay = 0.1f;

	[SerializeField]
	float m_preProcessDelay = 0.1f;

	[SerializeField]
	float m_postProcessDelay = 0.1f;

	[HideInInspector]
	[SerializeField]
	bool m_takeScreenshots;

	//==============================

	private static SceneGraphicsStatsProxy m_instance = null;
	
	private static ProcessEventDelegate
		m_onBeginProcess = null,
		m_onEndProcess = null;

	private static ProcessDelegate
		m_onProcess = null;

	private static ScreenshotEventDelegate
		m_onScreenshots = null;

	private PlayerProxy m_playerProxy = null;

	private Screenshot m_processingScreenShot = null;

	//==============================

	void Awake()
	{
		// The most recent Awake replaces the instance, so only the latest proxy is reachable
		// through Instance.
		m_instance = this;
	}

	//--------------------------------

	public void InstantiatePlayerProxy()
	{
		Transform playerSpawn = Level.Instance.PlayerSpawn;
		m_playerProxy =
			Instantiate(
			m_playerProxyPrefab,
			playerSpawn.position,
			playerSpawn.rotation) as PlayerProxy;
	}

	//--------------------------------

	public void Process()
	{
		StartCoroutine(DoProcess());
	}

	//--------------------------------

	public void ProcessScreenshots(List<Screenshot> a_screenshots)
	{
		StartCoroutine(DoProcessScreenshots(a_screenshots));
	}

	//==============================

	IEnumerator DoProcess()
	{
		// Only OnBeginProcess is awaited; OnProcess and OnEndProcess are called without a null
		// check.
		while (m_onBeginProcess == null)
			yield return null;

		m_onBeginProcess(this);

		Transform cameraTransform = PlayerCamera.Instance.transform;

		Vector3[] navPoints;

		navPoints = Level.Instance.GetAllNavPoints().ToArray();

		foreach(Vector3 testPoint in navPoints)
		{
			// Each point is parked far away, placed, sampled at end of frame and followed by a
			// pause; with the 0.1 s defaults every point takes at least 0.3 s.
			m_playerProxy.transform.position = new Vector3(9999.0f, 9999.0f, 9999.0f);
			yield return new WaitForSeconds(m_clearDelay);
			m_playerProxy.transform.position = testPoint;
			yield return new WaitForSeconds(m_preProcessDelay);
			yield return new WaitForEndOfFrame();
			m_onProcess(this, cameraTransform.position, cameraTransform.rotation);
			yield return new WaitForSeconds(m_postProcessDelay);
		}

		m_onEndProcess(this);
	}

	//--------------------------------

	IEnumerator DoProcessScreenshots(List<Screenshot> a_screenshots)
	{
		PlayerCamera camera = PlayerCamera.Instance;
		Transform cameraTransform = camera.transform;

		// The player camera is turned off for the captures and is not turned back on here.
		camera.enabled = false;

		for(int i = 0; i < a_screenshots.Count; ++i)
		{
			Screenshot screenshot = a_screenshots[i];
			cameraTransform.position = screenshot.CameraPosition;
			cameraTransform.rotation = screenshot.CameraRotation;

			// Holds the screenshot being rendered until the last capture, then goes back to null.
			m_processingScreenShot = screenshot;
			yield return null;

			yield return new WaitForEndOfFrame();
			// The frame is written to the screenshot's Filename once rendering for that pose has
			// finished.
			Application.CaptureScreenshot(screenshot.Filename);
			yield return null;
		}

		m_processingScreenShot = null;
		m_onScreenshots(this);
	}
}
