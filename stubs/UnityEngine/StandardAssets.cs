// Stand-in for the two Standard Assets scripts the game uses: the free-look camera rig's
// FreeLookCam (only its lockCursor is called) and CrossPlatformInputManager, which reads Input.
using UnityEngine;

namespace UnitySampleAssets.Cameras
{
    public class FreeLookCam : MonoBehaviour
    {
        public bool lockCursor;
    }
}

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        public static float GetAxis(string name) { return Input.GetAxis(name); }
        public static bool GetButtonDown(string name) { return Input.GetButtonDown(name); }
    }
}
