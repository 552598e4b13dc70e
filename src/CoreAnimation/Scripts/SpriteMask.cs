/*
 * Every LateUpdate, in edit mode too, writes the inverse of this object's world position, rotation
 * and scale matrix into each target renderer's property block as _MaskTransformInverse, so shaders
 * can map points into mask space.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SpriteMask : MonoBehaviour {

	public Renderer[] targetRenderers;
	public Texture maskTexture;


	private MaterialPropertyBlock _materialPropertyBlock;

	int maskTexId, maskTexSTId, maskTransformInverseId;


	MaterialPropertyBlock materialPropertyBlock
	{
		get{
			if(_materialPropertyBlock == null)
			{
				_materialPropertyBlock = new MaterialPropertyBlock();
			}
			return _materialPropertyBlock;
		}
	}

	void Start () {
		maskTransformInverseId = Shader.PropertyToID("_MaskTransformInverse");
	}
	



	void LateUpdate () 
	{
		var mat = Matrix4x4.TRS(transform.position, transform.rotation, transform.lossyScale).inverse;
		for(var i=0; i<targetRenderers.Length; i++){
			var tr = targetRenderers[i];
			// Reading the block first keeps the renderer's other per-renderer values when the
			// matrix is written back.
			tr.GetPropertyBlock(materialPropertyBlock);
			materialPropertyBlock.SetMatrix(maskTransformInverseId, mat);
			
			tr.SetPropertyBlock(materialPropertyBlock);
		}
	}
}
