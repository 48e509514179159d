/*
 * Shows this object through a new orthographic camera that renders into a temporary texture, which
 * a new quad displays with fading alpha. Awake builds these and stacks each instance 60 units
 * higher using the shared count. Update ramps opacity up or down, then sets pause. OnDestroy
 * re-enables UI controls and releases what Awake created.
 */
using UnityEngine;

public class FadeInOut : MonoBehaviour 
{
	private RenderTexture renderTex;
	private GameObject Live2D_Quad;
	private GameObject Live2D_Cam;
	private Renderer Quad_render;
	private Camera dummyCam;


	public static int Live2D_Count = 0;
	public int renderSize = 1024;
	public float fadespeed = 1f;
	public bool fadeIn = true;

	private float transY = 60f;

	[Range(0.0f, 1.0f)]
	public float opacity;
	public float printX;
	public float printY;
	public float printZ;
	public float timerCnt;
	public bool pause;
	private float OldTime;


	void Awake ()
	{
		opacity = 0f;
		Live2D_Count++;
		// The second live instance gets transY = 120, added to its own y.
		transY = transY * Live2D_Count;
		renderTex = RenderTexture.GetTemporary (renderSize, renderSize,16,RenderTextureFormat.ARGB32);

		Live2D_Quad = GameObject.CreatePrimitive (PrimitiveType.Quad);
		Live2D_Quad.transform.position = new Vector3 (-30, 4, 0);
		Quad_render = Live2D_Quad.GetComponent<Renderer>();
		Quad_render.material.shader = Shader.Find("Sprites/Default");
		Quad_render.material.SetTexture("_MainTex", renderTex);
		Quad_render.name = gameObject.name + "_Quad";
		Quad_render.material.color = new Color (1f,1f,1f, 0f);
		gameObject.transform.position = new Vector3 (400, transY + gameObject.transform.position.y,0f);

		Live2D_Cam = new GameObject ("Live2D Camera");
		Live2D_Cam.transform.position = new Vector3 (400, 360,-10);
		Live2D_Cam.AddComponent<Camera>();

		dummyCam = Live2D_Cam.GetComponent<Camera> ();
		dummyCam.orthographic = true;
		dummyCam.orthographicSize = 1f;
		dummyCam.clearFlags = CameraClearFlags.SolidColor;
		dummyCam.targetTexture = renderTex;
		OldTime = Time.time;

	}

	void Update()
	{
		Live2D_Quad.transform.localScale = gameObject.transform.localScale * 4.5f;
		// A scale of (1, 2) gives an orthographic size of 5.4, while the quad becomes (4.5, 9).
		dummyCam.orthographicSize = Mathf.Max (gameObject.transform.localScale.x,gameObject.transform.localScale.y) * 2.7f;
		if (Live2D_Quad) {
			Quad_render.material.color = new Color (1f,1f,1f, opacity);
			float time = Time.time - OldTime;
			// Nothing ramps until 0.4 s after Awake. Reaching either end sets pause and flips
			// fadeIn, so clearing pause runs the opposite fade.
			if (time >= 0.4f && pause != true) {
				if (fadeIn == true) {
					// With fadespeed 1, a full fade takes about one second.
					timerCnt += Time.deltaTime * fadespeed;
					if (timerCnt >= 1f) {
						timerCnt = 1f;
						pause = true;
						fadeIn = false;
					}
				} else {
					timerCnt -= Time.deltaTime * fadespeed;
					if (timerCnt <= 0f) {
						timerCnt = 0;
						pause = true;
						fadeIn = true;
					}
				}
				// The new opacity reaches the material on the next frame, because the color is set
				// before the ramp.
				opacity = timerCnt;
			}
		}
	}

	void OnDestroy()
	{
		GameObject skipButton = GameObject.Find ("ModelSkipButton");
		if (skipButton != null) {
			skipButton.SetActive (false);
		}
		GameObject[] panels = GameObject.FindGameObjectsWithTag ("ControllButton");
		foreach (GameObject panel in panels)
		{
			panel.GetComponent<UnityEngine.UI.Button> ().enabled = true;
		}
		GameObject[] panels2 = GameObject.FindGameObjectsWithTag ("ChoiceButton");
		foreach (GameObject panel in panels2)
		{
			panel.GetComponent<UnityEngine.UI.Button> ().enabled = true;
		}
		GameObject scrollWindow = GameObject.Find ("ScrollWindow");
		scrollWindow.GetComponent<UnityEngine.UI.ScrollRect> ().enabled = true;
		RenderTexture.ReleaseTemporary(renderTex);
		Destroy (Live2D_Cam);
		Destroy (Live2D_Quad);
		// This keeps the offsets of later instances counting only live objects.
		Live2D_Count--;
	}

}
