using UnityEngine;

public class FollowShadow : MonoBehaviour
{
	public SpriteAnimationRenderer target;

	public float yOffset;



	public FollowShadow()
	{
	}

	/// <summary>
	/// Keeps this object at the screen centre of the target's shadow sprite, raised by yOffset
	/// world units.
	/// </summary>
	void FixedUpdate()
	{
		if(target.controller.currentFrame == null || target.controller.currentFrame.compoundSprite == null)
		{
			return;
		}
		var r = SpriteUtils.GetScreenRect(target.shadowRenderer, GameScene.mainCamera.cam);
		DebugDrawUtils.DrawScreenRect(r, Color.red);
		// A shadow under one pixel high leaves the position unchanged.
		if (r.height < 1)
		{
			return; //size of object is zero, no need to follow. The object should be expanding shortly.
		}
		transform.position = GameScene.mainCamera.cam.ScreenToWorldPoint(r.center) + (Vector3.up * yOffset);
		
	}
}
