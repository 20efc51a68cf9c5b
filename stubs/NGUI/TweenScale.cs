// Stand-in for NGUI's TweenScale: while enabled it tweens the local scale from one value to another over its duration.
using UnityEngine;

public class TweenScale : MonoBehaviour
{
	public Vector3 from = Vector3.zero;
	public Vector3 to = Vector3.one;
	public float duration = 0.3f;
	float factor;

	public void ResetToBeginning()
	{
		factor = 0;
		transform.localScale = from;
	}

	void Update()
	{
		factor = Mathf.Min(1, factor + Time.deltaTime / duration);
		transform.localScale = Vector3.Lerp(from, to, factor);
	}
}
