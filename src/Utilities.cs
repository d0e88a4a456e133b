/*
 * Static cursor helpers: locking follows the fullscreen flag except in the editor, where the
 * cursor is never locked, and fullscreen changes always hide the cursor.
 */
using UnityEngine;
public class Utilities : MonoBehaviour {
	public static void LockAndHideCursor(bool isLocked, bool isVisible) {
		if (isLocked) {
			Cursor.lockState = CursorLockMode.Locked;
		} else {
			Cursor.lockState = CursorLockMode.None;
		}
		Cursor.visible = isVisible;
	}
	public static void SetCursorSettingsIsFullscreen(bool isFullscreen) {
		if (Application.isEditor) {
			isFullscreen = false;
		}
		LockAndHideCursor(isFullscreen, false);
	}
}
