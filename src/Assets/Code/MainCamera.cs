/*
 * Wraps a child orthographic camera. Its size comes from the screen class and three scale factors
 * and is recomputed whenever one of them or the resolution changes. Each LateUpdate it follows a
 * target transform, blending from the previous position while a one-second tween runs. An inverted
 * color mode is shared through a static flag and the _Invert shader global, and loading a scene
 * resets the target, inversion and scale.
 */
using UnityEngine;
using System;
using UnityEngine.SceneManagement;

public class MainCamera : MonoBehaviour
{
	/// <summary>
	/// Static, so every MainCamera instance reads and writes the same inversion state.
	/// </summary>
	static bool _isInverted;
	float _maxScale;
	float _scaleMultiplier = 1;
	float _sceneScale = 1;
	public AnimationCurve shakeStrengthCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
	public FollowUpdateMode followUpdateMode;

	public Vector2 worldSize
	{
		get
		{
			return new Vector2(cam.orthographicSize * 2 * cam.aspect, cam.orthographicSize * 2);
		}
	}

	public Vector2 worldExtents
	{
		get
		{
			return new Vector2(cam.orthographicSize * cam.aspect, cam.orthographicSize);
		}
	}

	public Camera cam { get; private set; }
	public ConstrainAspect constrainer { get; private set; }

	#region Unity Event Handling

	void Awake()
	{
		// cam must be set before ResetCamera, whose property setters call RefreshSize, which reads
		// cam.
		cam = GetComponentInChildren<Camera>();
		constrainer = cam.GetComponent<ConstrainAspect>();
		ResetCamera();
	}

	void Start()
	{
		OnResolutionChanged();
		ScreenManager.OnResolutionChanged += OnResolutionChanged;
		SceneManager.sceneLoaded += OnSceneLoaded;
	}

	void OnDestroy()
	{
		// Clears the shader global so inverted rendering does not outlast the camera.
		Shader.SetGlobalFloat("_Invert", 0);
		ScreenManager.OnResolutionChanged -= OnResolutionChanged;
		SceneManager.sceneLoaded -= OnSceneLoaded;
	}

	void OnEnable()
	{
		FrameTickManager.OnLateFrameTick += OnLateFrameTick;
	}

	void OnDisable()
	{
		FrameTickManager.OnLateFrameTick -= OnLateFrameTick;
	}

	void OnSceneLoaded(Scene scene, LoadSceneMode loadSceneMode)
	{
		ResetCamera();
	}

	void OnLateFrameTick()
	{
	}

	void LateUpdate()
	{
		transform.position = GetFollowTargetPos();
	}

	#endregion

	void OnResolutionChanged()
	{
		RefreshSize();
	}

	public void JumpToTarget()
	{
	}

	public void ResetPosition()
	{
		transform.position = new Vector3(0, 0, transform.position.z);
	}

	public void ResetCamera()
	{
		followTarget = null;
		isInverted = false;
		maxScale = 1;
		scaleMultiplier = 1;

		smoothTargetChangeLerp = 1;
		JumpToTarget();
	}

	public event Action<bool> OnInverted;

	public bool isInverted
	{
		get
		{
			return _isInverted;
		}
		set
		{
			_isInverted = value;

			if (cam)
				cam.backgroundColor = _isInverted ? Color.black : Color.white;

			Shader.SetGlobalFloat("_Invert", _isInverted ? 1 : 0);

			if (OnInverted != null)
				OnInverted(_isInverted);
		}
	}

	[ContextMenu("Invert")]
	public void Invert()
	{
		isInverted = !isInverted;
	}

	public float maxScale
	{
		get
		{
			return _maxScale;
		}
		set
		{
			_maxScale = value;
			RefreshSize();
		}
	}

	public float scaleMultiplier
	{
		get
		{
			return _scaleMultiplier;
		}
		set
		{
			_scaleMultiplier = value;
			RefreshSize();
		}
	}

	public float sceneScale
	{
		get
		{
			return _sceneScale;
		}
		set
		{
			_sceneScale = value;
			RefreshSize();
		}
	}

	void RefreshSize()
	{
		// Example: with maxScale 1, a screen scale of 2, sceneScale 1 and scaleMultiplier 2, the
		// size is 1 / 1 * 1 / 2 = 0.5; a larger multiplier zooms in.
		if (ScreenManager.IsSmallScreen)
		{
			cam.orthographicSize = 1f / Mathf.Min(maxScale, ScreenManager.smallScreenScale) * sceneScale / scaleMultiplier;
		}
		else
		{
			cam.orthographicSize = 1f / Mathf.Min(maxScale, ScreenManager.bigScreenScale) * sceneScale / scaleMultiplier;
		}
	}

	public Transform followTarget { get; private set; }
	Vector3 oldFollowTargetPos = Vector3.zero;
	float smoothTargetChangeLerp = 1;

	Vector3 GetFollowTargetPos()
	{
		if (!followTarget)
		{
			return this.transform.position;
		}

		InteractiveObject obj = followTarget.GetComponent<InteractiveObject>();
		Vector3 localOffset = Vector3.zero;
		if (obj)
		{
			localOffset = obj.cameraFollowOffset;
		}
		Vector3 targetPos = new Vector3(followTarget.position.x, followTarget.position.y, transform.position.z);
		targetPos += localOffset;
		// A lerp value of 1 snaps to the target; values between 0 and 1 blend from the position
		// captured in SetFollowTargetSmooth.
		return Vector3.Lerp(oldFollowTargetPos, targetPos, smoothTargetChangeLerp);
	}

	Vector3 GetFollowTargetPosWithoutOffset()
	{
		if (!followTarget)
		{
			return this.transform.position;
		}

		return new Vector3(followTarget.position.x, followTarget.position.y, transform.position.z);
	}

	public void SetFollowTarget(Transform target)
	{
		// Stops any blend tween so it cannot overwrite the lerp value set below.
		LeanTween.cancel(gameObject);
		followTarget = target;
		smoothTargetChangeLerp = 1;
		transform.position = GetFollowTargetPos();
	}

	public void Shake(float strength)
	{
		cam.Shake(shakeStrengthCurve, new Vector2(strength, strength));
	}

	public void Shake()
	{
		Shake(0.2f);
	}

	public void SetFollowTargetSmooth(Transform target)
	{
		// Captures the currently followed position as the blend start before the target changes.
		oldFollowTargetPos = GetFollowTargetPos();
		followTarget = target;
		LeanTween.cancel(gameObject);
		smoothTargetChangeLerp = 0;
		// Tweens the blend from 0 to 1 over one second with a cubic ease.
		LeanTween.value(gameObject, value => { smoothTargetChangeLerp = value; }, 0f, 1f, 1f).setEase(LeanTweenType.easeInOutCubic);
	}

	public enum FollowUpdateMode
	{
		FrameTick = 0,
		LateUpdate,
	}
}
