using UnityEngine;
using System.IO;

public class ScreenshotCamera : MonoBehaviour
{
	private RenderTexture m_renderTexture;

	private Camera m_cam;

	// Use this for initialization
	void Start ()
	{
		m_cam = GetComponent<Camera>();
		m_cam.enabled = false;
		m_renderTexture = m_cam.targetTexture;

		// Keeps the camera across scene loads so screenshots can still be taken.
		DontDestroyOnLoad(this);
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void SaveScreenshot(string roomName)
	{
		m_cam.enabled = true;

		string fileName = roomName + ".png";

		float resolutionMultiplier = 0.5f;

		// Half of 1920x860, so the image is 960x430.
		int resWidth = (int)(1920 * resolutionMultiplier);
		int resHeight = (int)(860 * resolutionMultiplier);

		RenderTexture rt = new RenderTexture(resWidth, resHeight, 24);

		m_cam.targetTexture = rt;

		m_cam.Render();

		// ReadPixels reads from the active render texture, so rt must be active first.
		RenderTexture.active = rt;

		Texture2D screenShot = new Texture2D(resWidth, resHeight, TextureFormat.RGB24, false);

		screenShot.ReadPixels(new Rect(0, 0, resWidth, resHeight), 0, 0);

		byte[] bytes = screenShot.EncodeToPNG();

		// Writes roomName.png in the persistent data folder and overwrites an existing file of
		// that name.
		File.WriteAllBytes(Application.persistentDataPath + "/" + fileName, bytes);

		// The render texture and the screenshot are made anew for each save and go with it.
		m_cam.targetTexture = null;
		RenderTexture.active = null;
		rt.Release();
		Destroy(screenShot);

		m_cam.enabled = false;
	}
}
