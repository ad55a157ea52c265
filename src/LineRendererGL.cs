/*
 * Draws one line from startPos to endPos with immediate-mode GL when a camera renders objects, if
 * that camera's culling mask includes this object's layer. renderSpace decides how the points are
 * read: relative to this object's renderer or transform, as screen pixels, or as 0-1 screen
 * fractions. The colour's alpha is scaled by the CanvasGroups found on its parents, cached until
 * OnCanvasGroupChanged or OnTransformParentChanged marks it stale.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Utils.Render;

[ExecuteInEditMode]
public class LineRendererGL : MonoBehaviour
{
	public enum RenderSpace
	{
		WorldSpace,
		ScreenSpace,
		NormalisedScreenSpace
	}

	public RenderSpace renderSpace;

	public Vector3 startPos;

	public Vector3 endPos;

	public Color color = Color.white;

	private Renderer _renderer;

	private CanvasGroup[] _cachedCanvasGroupList;

	private bool _canvasGroupListDirty = true;

	private float _cachedCanvasGroupAlpha;

	private bool _canvasGroupAlphaDirty = true;

	private WeakReference<Material> _material;

	private void Awake()
	{
		CreateSharedMaterial();
		_renderer = GetComponent<Renderer>();
	}

	private void OnRenderObject()
	{
		Camera current = Camera.current;
		if (current != null && (current.cullingMask & (1 << gameObject.layer)) != 0 && (!isSceneView || renderSpace == RenderSpace.WorldSpace))
		{
			GL.PushMatrix();
			material.SetPass(0);
			if (renderSpace == RenderSpace.ScreenSpace)
			{
				// Pixel coordinates with the origin at the bottom-left of the screen.
				GL.LoadPixelMatrix(0f, Screen.width, 0f, Screen.height);
			}
			else if (renderSpace == RenderSpace.NormalisedScreenSpace)
			{
				GL.LoadOrtho();
			}
			else
			{
				// In world space the points are taken in this object's local coordinates, through
				// the renderer's or the transform's local-to-world matrix.
				GL.LoadProjectionMatrix(current.projectionMatrix);
				if (_renderer != null)
				{
					GL.MultMatrix(_renderer.localToWorldMatrix);
				}
				else
				{
					GL.MultMatrix(transform.localToWorldMatrix);
				}
			}
			// GL.LINES makes the two vertices one segment.
			GL.Begin(GL.LINES);
			GL.Color(finalColor);
			GL.Vertex(startPos);
			GL.Vertex(endPos);
			GL.End();
			GL.PopMatrix();
		}
	}

	private bool isSceneView => false;

	public void OnCanvasGroupChanged()
	{
		_canvasGroupAlphaDirty = true;
	}

	public void OnTransformParentChanged()
	{
		_canvasGroupListDirty = true;
		_canvasGroupAlphaDirty = true;
	}

	private CanvasGroup[] canvasGroupList
	{
		get
		{
			if (_canvasGroupListDirty)
			{
				_cachedCanvasGroupList = GameObjectExtensions.GetComponentsRecursiveParents<CanvasGroup>(gameObject);
				_canvasGroupListDirty = false;
			}
			return _cachedCanvasGroupList;
		}
	}

	private float canvasGroupAlpha
	{
		get
		{
			if (_canvasGroupAlphaDirty)
			{
				_cachedCanvasGroupAlpha = 1f;
				// The group alphas are multiplied together: groups at 0.5 and 0.8 give 0.4, which
				// finalColor then applies to color's alpha.
				foreach (CanvasGroup canvasGroup in canvasGroupList)
				{
					_cachedCanvasGroupAlpha *= canvasGroup.alpha;
				}
				_canvasGroupAlphaDirty = false;
			}
			return _cachedCanvasGroupAlpha;
		}
	}

	private Color finalColor
	{
		get
		{
			Color result = color;
			result.a = canvasGroupAlpha * result.a;
			return result;
		}
	}

	private void CreateSharedMaterial()
	{
		// The material is created through MaterialManager, and created again whenever the held
		// reference has no target.
		if (_material == null || _material.Target == null)
		{
			_material = MaterialManager.CreateMaterial(() => new Material(Shader.Find("Utils/Components/Render/LineRendererGL")));
		}
	}

	private Material material
	{
		get
		{
			if (_material == null || _material.Target == null)
			{
				CreateSharedMaterial();
			}
			return _material.Target;
		}
	}
}
