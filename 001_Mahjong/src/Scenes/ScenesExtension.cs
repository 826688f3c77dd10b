/*
 * Returns the Camera on the scene object whose name matches the enum value's name.
 */
using UnityEngine;

namespace Mahjong.Scenes
{
    public static class ScenesExtension
    {
        public static Camera FindCamera(this CameraNames cameraName)
        {
            return GameObject.Find(cameraName.ToString()).GetComponent<Camera>();
        }
    }
}
