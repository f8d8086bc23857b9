/// <summary>
/// Initialize sets the base isInitialize flag on the first call and only logs on later calls.
/// AddNewColletible logs its entry and exit and ignores its data.
/// </summary>
public class CollectibleSystem : SystemBase<CollectibleSystem> {
    public CollectibleSystem() {
    }
    public override void Initialize() {
        MuseLog.Log("[Enter] CollectibleSystem::Initialize()");
        if (base.isInitialize) {
            MuseLog.Log("[Info] CollectibleSystem is Initialized.");
            return;
        }
        base.isInitialize = true;
        MuseLog.Log("[Leave] CollectibleSystem::Initialize()");
    }
    public void AddNewColletible(LitJson.JsonData in_data) {
        MuseLog.Log("[Enter] CollectibleSystem::AddNewColletible()");
        MuseLog.Log("[Leave] CollectibleSystem::AddNewColletible()");
    }
}
