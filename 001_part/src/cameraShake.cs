using UnityEngine;

/// <summary>
/// Sits on a camera. Setting shake to 1 shakes the camera about its rest position for a short
/// moment, then puts it back there and sets shake back to 0.
/// </summary>
public class cameraShake : MonoBehaviour {
	public int shake;
	public float duration = 0.5f;	// seconds a shake lasts
	public float amount = 0.2f;		// largest offset, fading to nothing by the end

	private Vector3 restPosition;
	private float timeLeft;
	private bool shaking;

	void Update () {
		if (shake != 1)
			return;
		if (!shaking) {
			// The rest position is taken when each shake begins, so a camera moved since keeps its place.
			restPosition = transform.localPosition;
			timeLeft = duration;
			shaking = true;
		}
		timeLeft -= Time.deltaTime;
		if (timeLeft > 0) {
			float size = amount * timeLeft / duration;
			transform.localPosition = restPosition + new Vector3(Random.Range(-size, size), Random.Range(-size, size), 0);
		} else {
			transform.localPosition = restPosition;
			shaking = false;
			shake = 0;
		}
	}
}
