/*
 * Sets the orthographic size once at start to keep a fixed visible width, then shifts the camera
 * by adaptPosition to hold one edge in place.
 */
using UnityEngine;

public class CameraScaler : MonoBehaviour
{
	public bool maintainWidth = true;

	[Range(-1f, 1f)]
	public int adaptPosition;

	private float defaultWidth;

	private float defaultHeight;

	private Vector3 CameraPos;

	private void Start()
	{
		Camera cam = GetComponent<Camera>();
		CameraPos = cam.transform.position;
		defaultHeight = 5f;
		defaultWidth = 2.8125f;
		if (maintainWidth)
		{
			// With aspect 0.5 the size becomes 5.625, so adaptPosition 1 moves the camera by 5 -
			// 5.625 = -0.625 in y.
			cam.orthographicSize = defaultWidth / Camera.main.aspect;
			cam.transform.position = new Vector3(CameraPos.x, CameraPos.y + adaptPosition * (defaultHeight - cam.orthographicSize), CameraPos.z);
		}
		else
		{
			cam.transform.position = new Vector3(CameraPos.x + adaptPosition * (defaultWidth - cam.orthographicSize * cam.aspect), CameraPos.y, CameraPos.z);
		}
	}

	private void Update()
	{
	}
}
