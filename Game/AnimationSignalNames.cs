/// <summary>
/// Holds the string names of animation signals as compile-time constants, grouped into core, boss
/// and character sections. Each boss value is its constant's name prefixed with BOSS_, and each
/// other value is its name prefixed with CHARACTER_, so following that pattern keeps values unique
/// across sections.
/// </summary>
public static class AnimationSignalNames
{
    ////////////////////
    //  CORE SIGNALS  //
    ////////////////////
    public const string HIT_DONE        = "CHARACTER_HIT_DONE";
    /// <summary>
    /// Being const, these values are copied into every assembly that uses them, so changing one
    /// means rebuilding those users.
    /// </summary>
    public const string ENTRANCE_DONE   = "CHARACTER_ENTRANCE_DONE";
    public const string EXIT_DONE       = "CHARACTER_EXIT_DONE";


    ///////////////////
    //  BOSS SIGNALS //
    ///////////////////
    public const string TROUT_LOB_GRAB  = "BOSS_TROUT_LOB_GRAB";
    /// <summary>
    /// Lob and throw each have grab, throw and done signals, named in parallel and kept distinct by
    /// their LOB or THROW part.
    /// </summary>
    public const string TROUT_LOB_THROW = "BOSS_TROUT_LOB_THROW";
    public const string TROUT_LOB_DONE  = "BOSS_TROUT_LOB_DONE";

    public const string TROUT_THROW_GRAB    = "BOSS_TROUT_THROW_GRAB";
    public const string TROUT_THROW_THROW   = "BOSS_TROUT_THROW_THROW";
    public const string TROUT_THROW_DONE    = "BOSS_TROUT_THROW_DONE";
    public const string TROUT_ROAR_DONE     = "BOSS_TROUT_ROAR_DONE";
    public const string TROUT_DRINK_DONE    = "BOSS_TROUT_DRINK_DONE";
    public const string TROUT_WSHOT_FIRE    = "BOSS_TROUT_WSHOT_FIRE";
    public const string TROUT_WSHOT_DONE    = "BOSS_TROUT_WSHOT_DONE";
    public const string TROUT_STAND_DONE    = "BOSS_TROUT_STAND_DONE";




    public const string FALCON_SMASH    = "BOSS_FALCON_SMASH";
    public const string FALCON_SMASH_DONE = "BOSS_FALCON_SMASH_DONE";
    public const string FALCON_SPAWN    = "BOSS_FALCON_SPAWN";

    public const string FALCON_SPAWN_DONE = "BOSS_FALCON_SPAWN_DONE";
    public const string FALCON_SUMMON   = "BOSS_FALCON_SUMMON";
    public const string FALCON_SUMMON_DONE = "BOSS_FALCON_SUMMON_DONE";
    


    ///////////////////////
    //  CHARACTER SIGNALS  //
    ///////////////////////
    public const string POKEY_SPAWN_SPIKE   = "CHARACTER_POKEY_SPAWN_SPIKE";
    public const string SPIKE_CLIMB_DONE    = "CHARACTER_SPIKE_CLIMB_DONE";
}
