/*
 * Full-screen post effect that also runs in the editor: Start pushes newColor and distance into
 * material m and turns on the camera's depth texture, then each rendered frame is blitted through
 * m.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MainCamera : MonoBehaviour
{
    public Material m;
    private Camera mainCamera;
    public Color newColor;
    public float distance;

    // Use this for initialization
    void Start()
    {
        m.SetColor("_Color", newColor);
        m.SetFloat("_ChangeDis", distance);
        GetComponent<Camera>().depthTextureMode = DepthTextureMode.Depth;
    }


    void Update()
    {
    }

    void OnRenderImage(RenderTexture src, RenderTexture dest)
    {
        Graphics.Blit(src, dest, m);

    }
}
