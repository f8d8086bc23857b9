/// <summary>
/// Abstract trigger region that counts players inside it and marks itself done once enough have
/// entered: one player normally, or both when twoCreavure is set in a two-player scene. Subclasses
/// react through the PlayerEntered, PlayerExited, RegionBlocking and RegionDone hooks, and can
/// raise or drop the optional blocking wall with ActivateBlock and DeactivateBlock.
/// </summary>
public abstract class GatedRegion : InterObject {
    public bool twoCreavure;
    public bool blocking;
    public UnityEngine.GameObject blockWall;

    public enum ForceBlockSetting
    {
        None = 0,
        BlockLeft = 1,
        BlockRight = 2
    }

    public ForceBlockSetting forceBlock;

    protected bool done;
    protected int playerCount;

    protected virtual void Start()
    {
        // A region that is not blocking starts with its wall hidden.
        if (!blocking)
            DeactivateBlock();
    }

    protected override void Enter(InterObject inter)
    {
        var player = inter as InterPlayer;
        if (player != null) {
            PlayerEntered(player);

            // After the region is done, players still get PlayerEntered but no longer change the
            // count or the checkpoint effects.
            if (!done) {
                ++playerCount;
                player.ClearCheckpointEffects();

                // Example: with twoCreavure set in a two-player scene, the first entry gives
                // playerCount 1 and calls RegionBlocking, and the second gives 2 and completes the
                // region.
                if (playerCount >= 2 || !LevelManager.Instance.TwoPlayerScene || !twoCreavure) {
                    done = true;
                    RegionDone(player);
                } else {
                    RegionBlocking(player);
                }
            }
        }
    }

    protected override void Exit(InterObject inter)
    {
        var player = inter as InterPlayer;
        if (player != null) {
            PlayerExited(player);
            // Decremented on every exit, even after the region is done.
            --playerCount;
        }
    }

    protected virtual void PlayerEntered(InterPlayer player)
    {
        player.RestoreHealth();
    }

    protected virtual void PlayerExited(InterPlayer player)
    {
    }

    protected virtual void RegionBlocking(InterPlayer player)
    {
    }

    protected virtual void RegionDone(InterPlayer player)
    {
    }

    protected void ActivateBlock(InterPlayer player)
    {
        if (blockWall != null) {
            // The wall shows only if the region blocks and the player's checkpoint is some other
            // object.
            blockWall.active = blocking && player.checkpoint != this;

            if (blockWall.active) {
                var playerZ = player.checkpoint.position.z;
                // The wall's collider must be a BoxCollider, because box is used without a null
                // check.
                var box= blockWall.collider as UnityEngine.BoxCollider;
                var center = box.center;
                switch (forceBlock) {
                    case ForceBlockSetting.None:
                        // Only the sign of center.z changes: a region at z 10 and a checkpoint at
                        // z 4 give sign +1, so center.z becomes +|center.z|.
                        center.z = MathLib.Abs(center.z) * MathLib.Sign(this.position.z - playerZ);
                    break;
                    case ForceBlockSetting.BlockLeft:
                        center.z = -MathLib.Abs(center.z);
                    break;
                    case ForceBlockSetting.BlockRight:
                        center.z = MathLib.Abs(center.z);
                    break;
                }
                box.center = center;
            }
        }
    }

    protected void DeactivateBlock()
    {
        if (blockWall)
            blockWall.active = false;
    }
}
