/*
 * Renders the camera into an off-screen texture of the configured size and, while recording is on,
 * saves each frame as a numbered PNG under "screenshot/" in a folder named after this object. The
 * hotkey toggles recording and enables the camera only while recording is on.
 */
using UnityEngine;
using Domain.Model;
using System.IO;

[RequireComponent(typeof(Camera))]
public class VideoCamera : MonoBehaviour
{
    [SerializeField]
    private KeyCode m_hotKey = KeyCode.F1;
    [SerializeField]
    private bool m_recording;
    [SerializeField]
    private int m_pixelWidth = 1280;
    [SerializeField]
    private int m_pixelHeight = 780;

	private Camera m_camera;
	private string m_screenshotDir;
	private int m_fameNumber;
	private Rect m_pixelRect;

	private void Awake()
	{
		m_camera = GetComponent<Camera>();
		m_camera.targetTexture = new RenderTexture(m_pixelWidth, m_pixelHeight, 24);
		m_pixelRect = new Rect(0, 0, m_pixelWidth, m_pixelHeight);
		m_camera.pixelRect = m_pixelRect;
		// The folder is created on Awake even when recording starts off.
		m_screenshotDir = Path.Combine("screenshot/", name);
		Directory.CreateDirectory(m_screenshotDir);
		m_camera.enabled = m_recording;
	}

	private void Update()
	{
		if(Input.GetKeyDown(m_hotKey))
		{
			m_recording = !m_recording;
			m_camera.enabled = m_recording;
		}
	}

	private void OnRenderImage(RenderTexture src, RenderTexture dest)
	{
		if(m_recording)
		{
			Texture2D t = new Texture2D(m_pixelWidth, m_pixelHeight, TextureFormat.RGB24, false);
			t.ReadPixels(m_pixelRect, 0, 0);
			byte[] bytes = t.EncodeToPNG();
			// The temporary texture is destroyed after encoding, so a new one does not pile up
			// each frame.
			Destroy(t);
			// The "0000" format pads to four digits, so frame 7 becomes 0007.png, and numbers past
			// 9999 simply get longer.
			File.WriteAllBytes(m_screenshotDir + "/" + m_fameNumber.ToString("0000") + ".png", bytes);
			++m_fameNumber;
		}
	}
}
