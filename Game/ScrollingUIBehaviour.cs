using UnityEngine;

/// <summary>
/// Moves every listed texture up one pixel per frame from where it started, so speed depends on
/// frame rate.
/// </summary>
public class ScrollingUIBehaviour : MonoBehaviour
{

  public TextureContainer[] textures;

  private int scrollVal;

  private void Start()
  {
    for (int textureIndex = 0; textureIndex < textures.Length; textureIndex++)
    {
      // Saved once so each frame's position comes from the start plus the offset, not from the
      // last frame.
      textures[textureIndex].initialRect = textures[textureIndex].texture.pixelInset;
    }
  }

  //would be better if every ui tex had its own behaviour attached - this does every tex
  private void Update()
  {
    scrollVal++;
    for (int textureIndex = 0; textureIndex < textures.Length; textureIndex++)
    {
      textures[textureIndex].texture.pixelInset = new Rect(textures[textureIndex].initialRect.x, textures[textureIndex].initialRect.y + scrollVal, textures[textureIndex].initialRect.width, textures[textureIndex].initialRect.height);
    }
  }


}
