/*
 * Renders the layers in renderMask through the attached camera into its target texture, copies the
 * pixels into a new Texture2D and shows them on a given MeshRenderer through the shared material.
 * RenderView does this synchronously and hides the receiving renderer during the render, so the
 * renderer cannot appear in its own snapshot. It then disables the maze's renderer, starts the UI
 * fade-out and deactivates this GameObject. Capture repeats the sequence as a coroutine that reads
 * after end of frame, using the renderer stored by the last RenderView call. The camera needs a
 * target texture assigned.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ZALVALIX;
using System.Linq;
public class FakeCamera : ZALVALIX.Singleton<FakeCamera>
{
    /// <summary>
    /// The component is looked up again on every access and is not cached.
    /// </summary>
    public Camera Cam
    {
        get
        {
            return GetComponent<Camera>();
        }
    }
    public LayerMask renderMask;
    public Material material;

    private MeshRenderer mr;

    /// <summary>
    /// A transparent solid clear colour leaves empty areas with zero alpha in the captured texture.
    /// </summary>
    private void Start()
    {
        Cam.clearFlags = CameraClearFlags.SolidColor;
        Cam.backgroundColor = Color.clear;
    }

    public void RenderView(ref MeshRenderer mr)
    {
        this.mr = mr;

        mr.enabled = false;
        Cam.enabled = true;
        Cam.cullingMask = renderMask;
        Cam.targetTexture.DiscardContents();
        // The target texture is sized to the screen, so the snapshot has the screen's pixel
        // dimensions and the quad's 0..1 UVs map it across the whole image.
        Cam.targetTexture.width = Screen.width;
        Cam.targetTexture.height = Screen.height;
        Cam.Render();

        RenderTexture rt = Cam.targetTexture;

        // ReadPixels copies from RenderTexture.active, so that must be set first. Apply then
        // uploads the copied pixels so the material can sample them.
        RenderTexture.active = rt;
        Texture2D myTexture2D = new Texture2D(rt.width, rt.height, TextureFormat.ARGB32, false);
        myTexture2D.ReadPixels(new Rect(0, 0, rt.width, rt.height), 0, 0);
        myTexture2D.Apply();
        // Every call allocates a fresh Texture2D and assigns it to the shared material.
        material.SetTexture("_MainTex", myTexture2D);

        mr.material = material;

        mr.enabled = true;

        // Once the quad shows the captured image, the maze's own renderer is turned off.
        Maze.instance.GetComponent<MeshRenderer>().enabled = false;

        UI.instance.FadeOut();
        gameObject.SetActive(false);
    }

    IEnumerator Capture()
    {
        mr.enabled = false;
        Cam.enabled = true;
        Cam.cullingMask = renderMask;
        Cam.targetTexture.DiscardContents();
        Cam.targetTexture.width = Screen.width;
        Cam.targetTexture.height = Screen.height;
        Cam.Render();

        // The read is delayed until the frame has finished rendering.
        yield return new WaitForEndOfFrame();

        RenderTexture t = Cam.targetTexture;

        RenderTexture.active = t;
        Texture2D myTexture2D = new Texture2D(t.width, t.height);
        myTexture2D.ReadPixels(new Rect(0, 0, t.width, t.height), 0, 0);
        myTexture2D.Apply();

        material.SetTexture("_MainTex", myTexture2D);
        mr.material = material;

        mr.enabled = true;
        
        Maze.instance.GetComponent<MeshRenderer>().enabled = false;

        Debug.Log("Step 5");
        yield return new WaitForEndOfFrame();
        UI.instance.FadeOut();
        Debug.Log("Step 6");
    }
    Texture2D ProcessTexture(Texture2D input)
    {
        Vector2 min = new Vector2(0, 0);
        Vector2 max = Vector2.zero;

        Vector2 minBox = Vector2.zero;
        Vector2 maxBox = Vector2.zero;

        int width = input.width;
        int height = input.height;
        List<Color> pixels = input.GetPixels().ToList();

        int pixelCount = pixels.Count - 1;
        return input;
    }
}
