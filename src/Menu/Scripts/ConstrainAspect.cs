/*
 * Letterboxes or pillarboxes the camera viewport so its aspect stays between 4:3 (3:2 on small
 * screens) and 16:9, recomputed at Start and on each resolution change from ScreenManager.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof (Camera))]
public class ConstrainAspect : MonoBehaviour
{
	private Camera _camera;

	private float max = 4f / 3f;  //constrain to 4:3

    private float maxSmall = 3f / 2f;  //constrain to 3:2



    private float min = 16f / 9f;  //constrain to 16:9



    public Camera camera
    {
        get
        {
            if (!_camera)
            {
                _camera = GetComponent<Camera>();
            }
            return _camera;
        }
        set
        {
            _camera = value;
        }
    }

    public bool isConstrained { get; private set; }

	// Use this for initialization
	void Start()
	{
		UpdateConstrained();

		ScreenManager.OnResolutionChanged += ScreenManager_OnResolutionChanged;
	}

	void OnDestroy()
	{
		ScreenManager.OnResolutionChanged -= ScreenManager_OnResolutionChanged;
	}

	void ScreenManager_OnResolutionChanged()
	{
        UpdateConstrained();
	}

	void UpdateConstrained()
	{
		var aspect = (float)Screen.width / Screen.height;
		//constrain
		var newHeight = Mathf.Min(aspect / (ScreenManager.IsSmallScreen ? maxSmall : max), 1f) * Screen.height;
		var newWidth = Mathf.Min(min / aspect, 1f) * Screen.width;

		var xOff = Mathf.RoundToInt((Screen.width - newWidth) / 2f);
		var yOff = Mathf.RoundToInt((Screen.height - newHeight) / 2f);

        // Constrained only when a rounded offset is positive; otherwise the full viewport is
        // restored.
        if (xOff > 0 || yOff > 0)
        {
            isConstrained = true;
            var r = new Rect((float)xOff / Screen.width, (float)yOff / Screen.height,
                newWidth / Screen.width, newHeight / Screen.height);
            camera.rect = r;
        }
        else
        {
            isConstrained = false;
            camera.rect = Rect.MinMaxRect(0,0, 1, 1);
        }
	}
}
