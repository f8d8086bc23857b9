/*
 * Plays a sprite-sheet flipbook exactly as SpriteSequence does, adding nothing.
 */
using UnityEngine;

public class MoteSequence : SpriteSequence {
}
