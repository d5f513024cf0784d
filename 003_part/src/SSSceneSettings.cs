/*
 * Inspector bundle of cameras, ambient color and skybox that SSMenuManager.ApplySceneSettings
 * applies.
 */
using UnityEngine;

public class SSSceneSettings : MonoBehaviour
{
    public Camera rayCamera;
    public EZCameraSettings[] uiCameras;
    public Color ambientLight;
    public Material sceneSkybox;
}
