using UnityEngine;

[ExecuteInEditMode]
public class LockWorldTransform : MonoBehaviour {

	public bool runInEditor;

	public bool lockPosition = true;
	public Vector3 pos = Vector3.zero;

	public bool lockRotation = true;
	public Quaternion rot = Quaternion.identity;

	[ContextMenu("Apply Current Transform")]
	void RememberTransform () {
		pos = this.transform.position;
		rot = this.transform.rotation;
	}

	void Refresh () {
		// Position and rotation lock independently, and each is written only when it differs.
		if (lockPosition && this.transform.position != pos) {
			this.transform.position = pos;
		}
		if (lockRotation && this.transform.rotation != rot) {
			this.transform.rotation = rot;
		}
	}

	void LateUpdate () {
		// Edit mode also calls this, so runInEditor decides whether locking applies outside play.
		if (!(Application.isPlaying || runInEditor)) {
			return;
		}

		Refresh();
	}
}
