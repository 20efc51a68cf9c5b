// Stand-in for the maker's UI library: the button handler base, the scroll page and the message box.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AVButtonHandler : MonoBehaviour
{
	public virtual void MouseDown(string buttonName) { }
	public virtual void MouseUp(string buttonName) { }
}

public delegate void EventNearestObject(Transform nearest, int index);

public class AVScrollPage : MonoBehaviour
{
	public event EventNearestObject nearestObjectChanged;

	// Centres child page index and reports it as the nearest page.
	public void MoveToIndex(int index, bool animate)
	{
		if (index < 0 || index >= transform.childCount) return;
		Transform page = transform.GetChild(index);
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3(-page.localPosition.x, p.y, p.z);
		if (nearestObjectChanged != null) nearestObjectChanged(page, index);
	}
}

namespace AVSimpleUI
{
	public enum AVMsgBoxType { OK, YES_NO }
	public enum AVMsgBoxResponse { YES, NO, OK }

	// A box stays open until the host answers it; then the box closes (hide fires) and its callback runs.
	public static class AVMsgBox
	{
		class Box { public string title, text; public AVMsgBoxType type; public Action<AVMsgBoxResponse> callback; }
		static List<Box> open = new List<Box>();

		public static event Action hide;

		public static void Show(string title, string text, AVMsgBoxType type, Action<AVMsgBoxResponse> callback)
		{
			open.Add(new Box { title = title, text = text, type = type, callback = callback });
			Debug.Log("[message box] " + title.Trim() + ": " + text.Trim() + " (" + type + ")");
		}

		// Host entries: the open box's text, and the answer to it.
		public static string OpenBox { get { return open.Count == 0 ? null : open[0].title.Trim() + ": " + open[0].text.Trim() + " (" + open[0].type + ")"; } }

		public static bool Answer(AVMsgBoxResponse response)
		{
			if (open.Count == 0) return false;
			Box box = open[0];
			open.RemoveAt(0);
			if (hide != null) hide();
			if (box.callback != null) box.callback(response);
			return true;
		}

		internal static void Reset() { open.Clear(); hide = null; }
	}
}
