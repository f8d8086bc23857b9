/*
 * Keeps a group of LightningBurst components switched on or off in step with this object: enabling
 * or disabling this component enables or disables every non-null entry in the lightning array.
 */
using UnityEngine;

/// <summary>
/// Manages chain lightning effects, enabling and disabling them together
/// </summary>
public class ChainLightningManager : MonoBehaviour
{
    /// <summary>
    /// Must be assigned (at least as an empty array), since both handlers read its Length; null
    /// slots are skipped.
    /// </summary>
    public LightningBurst[] lightning;
	
    public void OnEnable ()
    {
        for ( int i = 0; i < lightning.Length; ++i )
        {
            if ( lightning[i] != null )
            {
                lightning[i].enabled = true;
            }
        }
    }
	
    public void OnDisable ()
    {
        for ( int i = 0; i < lightning.Length; ++i )
        {
            if ( lightning[i] != null )
            {
                lightning[i].enabled = false;
            }
        }
    }
}
