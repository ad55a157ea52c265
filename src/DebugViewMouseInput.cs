/*
 * Debug view that shows the latest mouse position, whether it is over UI and the state of a scroll
 * gesture, and draws the gesture on screen with Vectrosity lines. Mouse and scroll events update
 * the fields. OnViewGUI prints them, then destroys the previous lines and draws new ones, so
 * _vectorLineStore holds only the lines of the latest draw.
 */
using System.Collections.Generic;
using Game.UserInput;
using Opencoding.Console;
using UnityEngine;
using Vectrosity;

public class DebugViewMouseInput : DebugViewBase
{
	private Vector2 _scrollInitialScreenPos = Vector2.zero;

	private Vector2 _screenPosition = Vector2.zero;

	private bool _scrollInProgress;

	private float _scrollOffset;

	private bool _isOverUI;

	private DynamicEventHelper _eventHelper = new DynamicEventHelper();

	private IList<VectorLine> _vectorLineStore = new List<VectorLine>();

	public override string viewName => "MouseInput";

	/// <summary>
	/// Listens only while the view is shown, and drops all listeners and its lines when it is hidden.
	/// </summary>
	protected override void OnViewShownValueChanged()
	{
		if (isShown)
		{
			// The three scroll phases share one handler, which tells them apart by the event name.
			_eventHelper.AddListeners(new string[3]
			{
				Constants.kEvent_UserScrolledMouse_Begin,
				Constants.kEvent_UserScrolledMouse,
				Constants.kEvent_UserScrolledMouse_End
			}, delegate(object src, DynamicEvent.Args args)
			{
				OnUserScrolledMouseEvent(args);
			});
			_eventHelper.AddListener(Constants.kEvent_UserMovedMouse, delegate(object src, DynamicEvent.Args args)
			{
				OnMouseMoved(args);
			});
		}
		else
		{
			_eventHelper.RemoveAllListeners();
			ClearPreviousLines();
		}
	}

	private string debugText => "Screen Pos: " + _screenPosition.ToString() + "\nIs Over UI: " + _isOverUI.ToString() + "\nScrolling: " + _scrollInProgress.ToString() + "\nScroll Offset: " + _scrollOffset.ToString() + "\nScroll Start Pos: " + _scrollInitialScreenPos.ToString();

	protected override void OnViewGUI()
	{
		Camera mainCamera = Camera.main;
		// The label spans the main camera's whole pixel area.
		GUI.Label(new Rect(0f, 0f, mainCamera.pixelWidth, mainCamera.pixelHeight), debugText);
		// Clearing before drawing stops each call from adding to the lines left by the previous
		// one.
		ClearPreviousLines();
		DrawScrollUI();
	}

	private void DrawScrollUI()
	{
		if (_scrollInProgress)
		{
			float crosshairSize = 5f;
			DrawCrosshair(_scrollInitialScreenPos, crosshairSize, Color.blue);
			// The line grows vertically by 5 pixels per unit of accumulated offset: an offset of 4
			// draws a 20-pixel line ending in a 10-pixel cross bar.
			Vector2 scrollEndPos = new Vector2(_scrollInitialScreenPos.x, _scrollInitialScreenPos.y + 5f * _scrollOffset);
			DrawLine2D(_scrollInitialScreenPos, scrollEndPos, Color.white);
			Vector2 endBarHalfWidth = new Vector2(crosshairSize, 0f);
			DrawLine2D(scrollEndPos - endBarHalfWidth, scrollEndPos + endBarHalfWidth, Color.white);
		}
	}

	private void DrawCrosshair(Vector2 screenPos, float size, Color color)
	{
		Vector2 startPoint = new Vector2(screenPos.x - size, screenPos.y);
		Vector2 endPoint = new Vector2(screenPos.x + size, screenPos.y);
		Vector2 startPoint2 = new Vector2(screenPos.x, screenPos.y - size);
		Vector2 endPoint2 = new Vector2(screenPos.x, screenPos.y + size);
		DrawLine2D(startPoint, endPoint, color);
		DrawLine2D(startPoint2, endPoint2, color);
	}

	private void DrawLine2D(Vector2 startPoint, Vector2 endPoint, Color color)
	{
		_vectorLineStore.Add(VectorLine.SetLine(color, startPoint, endPoint));
	}

	private void OnUserScrolledMouseEvent(DynamicEvent.Args args)
	{
		string name = args.name;
		IDictionary<string, object> data = args.data;
		// Any phase but End counts as in progress. Begin zeroes the offset and each middle event
		// adds its "offset" value. End keeps the total for the text readout, although DrawScrollUI
		// then stops drawing.
		_scrollInProgress = name != Constants.kEvent_UserScrolledMouse_End;
		if (name == Constants.kEvent_UserScrolledMouse_Begin)
		{
			_scrollOffset = 0f;
		}
		else
		{
			_scrollOffset = (_scrollInProgress ? (_scrollOffset + (float)data["offset"]) : _scrollOffset);
		}
		// Every scroll event must carry "initialScrollScreenPos" and "isUI" of these types, or the
		// casts throw.
		_scrollInitialScreenPos = (Vector2)data["initialScrollScreenPos"];
		_isOverUI = (bool)data["isUI"];
	}

	private void OnMouseMoved(DynamicEvent.Args args)
	{
		IDictionary<string, object> data = args.data;
		_screenPosition = (Vector2)data["screenPos"];
		_isOverUI = (bool)data["isUI"];
	}

	private void ClearPreviousLines()
	{
		foreach (VectorLine item in _vectorLineStore)
		{
			item.active = false;
			VectorLine vectorLine = item;
			VectorLine.Destroy(ref vectorLine);
		}
		_vectorLineStore.Clear();
	}
}
