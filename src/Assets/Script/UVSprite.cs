/*
 * Scrolls the material's main texture sideways, moving the UV offset one texture width per second.
 */
using UnityEngine;

public class UVSprite : MonoBehaviour
{
	private Material _material;
	private Vector2 _texOffset;

	void Start()
	{
		_material = gameObject.renderer.material;
		_texOffset = _material.GetTextureOffset("_MainTex");
	}

	void Update()
	{
		_texOffset.x += Time.deltaTime;
		if (_material != null)
		{
			_material.SetTextureOffset("_MainTex", _texOffset);
		}
	}
}
