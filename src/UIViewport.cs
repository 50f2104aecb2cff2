using UnityEngine;

/// <summary>
/// Attaching this script to a camera will make it always be positioned and sized to be right behind
/// the specified object on the screen. This is perfect for 3D objects placed within the UI space.
/// </summary>

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
    public Camera sourceCamera;
    public Transform topLeft;
    public Transform bottomRight;
    public float fullSize = 1f;

    Camera mCam;

    void Start()
    {
        mCam = GetComponent<Camera>();
        if (sourceCamera == null) sourceCamera = Camera.main;
    }

    void LateUpdate()
    {
        if (topLeft != null && bottomRight != null)
        {
            if (topLeft.gameObject.activeInHierarchy)
            {
                Vector3 topLeftOnScreen = sourceCamera.WorldToScreenPoint(topLeft.position);
                Vector3 bottomRightOnScreen = sourceCamera.WorldToScreenPoint(bottomRight.position);

                // Viewport coordinates are 0..1 with y measured from the bottom. So bottomRight
                // gives the rect's y, and its height is topLeftOnScreen.y - bottomRightOnScreen.y.
                Rect rect = new Rect(topLeftOnScreen.x / Screen.width, bottomRightOnScreen.y / Screen.height,
                    (bottomRightOnScreen.x - topLeftOnScreen.x) / Screen.width, (topLeftOnScreen.y - bottomRightOnScreen.y) / Screen.height);
                // Size scales with the viewport height. A rect half the screen tall gets half of
                // fullSize.
                float size = fullSize * rect.height;

                // Assigning only on change avoids rewriting the camera every frame.
                if (rect != mCam.rect) mCam.rect = rect;
                if (mCam.orthographicSize != size) mCam.orthographicSize = size;
                mCam.enabled = true;
            }
            else mCam.enabled = false;
        }
    }
}
