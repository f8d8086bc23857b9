using UnityEngine;

/// <summary>
/// Runs in the editor too. Blurs the image at quarter size and adds it back over the original.
/// </summary>
[ExecuteInEditMode]
public class TwoStageGlow : MonoBehaviour
{
  public Material blur;
  public Material additive;
  Vector2[] vertical = { new Vector2(0, 1), new Vector2(0, -1) };
  Vector2[] horizontal = { new Vector2(1, 0), new Vector2(-1, 0) };

  public void OnRenderImage(RenderTexture source, RenderTexture dest)
  {
    // downsample the screen image to one quarter size
    RenderTexture tab1 = RenderTexture.GetTemporary(source.width / 4, source.height / 4, 0);
    // Dimensions use integer division, so a source under 4 pixels wide or high gives a zero size.
    RenderTexture tab2 = RenderTexture.GetTemporary(source.width / 4, source.height / 4, 0);

    // horizontal blur into one of the quarter-size buffers
    Graphics.BlitMultiTap(source, tab1, blur, horizontal);

    // vertical blur into the other quarter-size buffer
    Graphics.BlitMultiTap(tab1, tab2, blur, vertical);

    // additively blend with the source texture
    additive.SetTexture("_Lightmap", tab2);

    // The additive material must sample _Lightmap for the blurred image to appear.
    Graphics.Blit(source, dest, additive);

    // Released only after the last blit that reads tab2.
    RenderTexture.ReleaseTemporary(tab1);
    RenderTexture.ReleaseTemporary(tab2);
  }
}
