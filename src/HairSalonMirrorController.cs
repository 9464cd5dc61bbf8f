using UnityEngine;

public class HairSalonMirrorController : MonoBehaviour
{
    private RenderTexture rt;

    public Camera ca;
    public MeshRenderer mr;
    private Material ma;

    private void Awake()
    {
        int size = 512;
        // Uses a 512 square texture, or 1024 when the screen is wider than 1024 pixels, with a
        // 24-bit depth buffer for the camera.
        if (Screen.width > 1024) size = 1024;

        rt = new RenderTexture(size, size, 24, RenderTextureFormat.Default);
        rt.filterMode = FilterMode.Trilinear;
        ca.targetTexture = rt;

        // Reading material creates an instance for this renderer, so other users of the mirror
        // material do not get this texture.
        ma = mr.material;
        ma.mainTexture = rt;
    }

    private void OnDestroy()
    {
        // The render texture and the material instance are this mirror's own and go with it.
        Destroy(rt);
        Destroy(ma);
        rt = null;
        ma = null;
    }
}
