// Stand-in for 2D Toolkit: sprites are blank one-unit placeholders named by their sprite, text meshes hold text, buttons pass taps on.
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
	public string spriteName = "";
	public Color color = new Color(1, 1, 1, 1);
	public Vector3 scale = Vector3.one;

	void Awake()
	{
		if (GetComponent<MeshRenderer>() == null) gameObject.AddComponent<MeshRenderer>();
	}

	public void SetSprite(string name) { spriteName = name; }

	/// <summary>
	/// A fixed one-unit box whatever the sprite, where 2D Toolkit measures the sprite itself.
	/// </summary>
	public Bounds GetBounds() { return new Bounds(Vector3.zero, new Vector3(1, 1, 0)); }
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";
}

public class tk2dSpriteAnimator : MonoBehaviour
{
	public bool playAutomatically = true;

	public void Play(string clipName)
	{
		Debug.Log("[animation] " + gameObject.name + " plays " + clipName);
	}

	public void Stop() { }
}

public class tk2dButtonScript : MonoBehaviour
{
	public AVButtonHandler buttonHandler;

	void OnMouseDown() { if (buttonHandler != null) buttonHandler.MouseDown(gameObject.name); }
	void OnMouseUp() { if (buttonHandler != null) buttonHandler.MouseUp(gameObject.name); }
}
