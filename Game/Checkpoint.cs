/*
 * A checkpoint gate that records where players respawn and whether it has been completed. Awake
 * registers it with the level manager, and Start disables its balk region. While the region is
 * blocking, the balk region is enabled behind the block wall. When the region is done, the block
 * is removed and the players' last checkpoint is set. When a player leaves, that player's queued
 * idle animations are cleared.
 */
using UnityEngine;

[MuseCopyable]
public class Checkpoint : FlowerGate
{
    public bool Complete { get; set; }

    public Vector3 RestorePoint
    {
        get
        {
            return position;
        }
    }

    public bool autoRename = false;

    public BalkRegion balkRegion;

    [SerializeField]
    AudioSource completeSound;

    public float secondPlayerSpawnDistance = -3f;

    /// <summary>
    /// The returned point is shifted along z by the player index. With the default -3, player 0
    /// gets the restore point itself and player 1 gets it 3 units lower in z.
    /// </summary>
    public Vector3 GetRestorePoint(int playerIndex)
    {
        Vector3 pos = RestorePoint;
        pos.z += secondPlayerSpawnDistance * playerIndex;
        return pos;
    }

    public string checkpointId = "REPLACE THIS";

    public override CState GetPlayerState()
    {
        return CState.ECheckpoint;
    }

    protected override void Start()
    {
        base.Start();
        if (balkRegion != null)
        {
            balkRegion.enabled = false;
        }
        Complete = false;
    }

    /// <summary>
    /// Sets the renderer material's _TintColor to the selected or unselected colour; without a
    /// cached renderer it does nothing.
    /// </summary>
    public void SetSelected(bool selected)
    {
        Renderer rend = cachedRenderer;
        if (rend != null)
        {
            rend.material.SetColor("_TintColor", selected ? selectedColor : unselectedColor);
        }
    }
    
    protected override void Exit( InterObject inter )
	{
        base.Exit(inter);
        InterPlayer player = inter as InterPlayer;

        if(player != null)
        {
            // This drops any animations queued here, including the Happy animation queued when the
            // region is done.
            player.CurrentControl.idleAnimationQueue.Clear();
        }
	}

    protected override void Awake()
    {
        base.Awake();
        LevelManager.RegisterCheckpoint(this);
    }

    protected override void RegionBlocking(InterPlayer player)
    {
        base.RegionBlocking(player);
        ActivateBlock(player);
        if (blockWall && blockWall.active && balkRegion != null)
        {
            balkRegion.enabled = true;
            // The z position is 1.5 minus half the sign of the wall collider's centre z. A
            // positive sign gives 1.0, and a negative sign gives 2.0.
            balkRegion.localPosition = new Vector3(balkRegion.localPosition.x, balkRegion.localPosition.y, 1.5f - MathLib.Sign(((BoxCollider)blockWall.collider).center.z) * 0.5f);
        }
    }

    protected override void RegionDone(InterPlayer player)
    {
        base.RegionDone(player);
        DeactivateBlock();

        if (balkRegion != null)
        {
            balkRegion.enabled = false;
        }
        // With twoCreavure set, every registered player gets the checkpoint and a Happy animation,
        // and the checkpoint id is saved to prefs. Otherwise only the triggering player is
        // updated, and only if it does not already hold this checkpoint.
        if (twoCreavure)
        {
            foreach (InterPlayer p in LevelManager.GetPlayers())
            {
                p.CurrentControl.EnqueueIdleAnimation(AnimType.Happy);
                p.SetLastCheckpoint(this);
            }

            PrefsDB.HasSave = true;
            PrefsDB.LastCheckpoint = checkpointId;
        }
        else if(player.checkpoint != this)
        {
            player.SetLastCheckpoint(this);
        }
        Complete = true;
        completeSound.Play();
    }

    protected override void OnDrawGizmos()
    {
        base.OnDrawGizmos();
        Vector3 pos = position;
        Gizmos.color = new Color(0, 0.75f, 0, 1f);
        Gizmos.DrawSphere(pos, 0.35f);

        // The second sphere marks where player index 1 would respawn.
        pos.z += secondPlayerSpawnDistance;
        Gizmos.DrawSphere(pos, 0.35f);
    }
}
