// The Gameplay scene: the level's services, the camera rig and the HUD, joined as the scene file would.
using UnityEngine;

public static class GameplayScene
{
    public static void Build()
    {
        // The stage named on the command line is for the first load only, picked with its area as the map does.
        if (Scenes.Stage >= 0)
        {
            GlobalStatsManager.SelectArea(Scenes.Stage / 11);
            GlobalStatsManager.SelectedStage = GlobalStatsManager.AllStages[Scenes.Stage];
            Scenes.Stage = -1;
        }

        SceneKit.Build("""
            {"name": "CameraPoint", "position": [0,0,-10], "components": [{"type": "CinemachineVirtualCamera", "id": "vcam"}, {"type": "CameraPointController", "id": "camera", "fields": {"_virtualCamera": {"ref": "vcam"}}}],
             "children": [{"name": "Main Camera", "tag": "MainCamera", "components": [{"type": "Camera"}]}]}
            """);
        SceneKit.Build("""
            {"name": "Level", "components": [{"type": "LevelManager", "id": "level", "fields": {"_camera": {"ref": "camera"}, "_lootSystem": {"ref": "loot"}, "_portalModel": "Prefabs/Portal"}},
             {"type": "LevelLootManager"}, {"type": "LootSystem", "id": "loot"}]}
            """);
        SceneKit.Build("""
            {"name": "GameplaySceneInitializer", "components": [{"type": "GameplaySceneInitializer", "id": "init", "fields": {"_endGamePrefab": "Prefabs/EndGame", "_playerLostPrefab": "Prefabs/EndGameLost", "_playerPrefab": "Prefabs/Player",
             "_levelManager": {"ref": "level"}, "_camera": {"ref": "camera"}, "_navmeshBackgroundModel": "Prefabs/Navmesh/Background", "_navMeshElementModel": "Prefabs/Navmesh/Element"}}]}
            """);
        SceneKit.Build("""
            {"name": "Services", "components": [{"type": "NavMeshSurface"}, {"type": "EdgeArrowController"}, {"type": "PortalTrack"}, {"type": "InteractablesManager"},
             {"type": "TimeController"}, {"type": "EffectsManager"}, {"type": "ProjectilesManager"}, {"type": "ScreenShakeController", "fields": {"_virtualCamera": {"ref": "vcam"}}}],
             "children": [{"name": "InteractionCanvas", "components": [{"type": "Canvas"}, {"type": "InteractionCanvas", "fields": {"_indicatorModel": {"ref": "indicator"}}}],
              "children": [{"name": "Indicator", "id": "indicator", "active": false, "components": [{"type": "Image"}]}]}]}
            """);
        SceneKit.Build("""
            {"name": "HUD", "components": [{"type": "RectTransform"}, {"type": "Canvas"},
             {"type": "GameUIManager", "fields": {"_dynamicStick": {"ref": "dstick"}, "_fixedStick": {"ref": "fstick"}, "_shotButton": {"ref": "shot"}}},
             {"type": "LootCollectDisplayManager", "fields": {"_dropCollectDisplayElement": "Prefabs/UI/LootToast", "_ammoCollectDisplayElement": "Prefabs/UI/LootToast",
              "_bountyCollectDisplay": {"ref": "bounty"}, "_rebelPtsCollectDisplay": {"ref": "rebel"}}},
             {"type": "WeaponDisplay", "fields": {"_weaponIcons": [{"ref": "icon0"}, {"ref": "icon1"}, {"ref": "icon2"}], "_ammos": [{"ref": "ammo1"}, {"ref": "ammo2"}]}}],
             "children": [
              {"name": "DynamicStick", "components": [{"type": "RectTransform"}, {"type": "CanvasGroupAlphaAnimator", "id": "alpha"},
               {"type": "DynamicVirtualAnalogStick", "id": "dstick", "fields": {"_alphaAnimator": {"ref": "alpha"}}},
               {"type": "EventTrigger", "fields": {"m_Delegates": [{"eventID": "PointerDown", "callback": [{"target": "dstick", "method": "StartTouch"}]},
                {"eventID": "PointerUp", "callback": [{"target": "dstick", "method": "EndTouch"}]}]}}]},
              {"name": "FixedStick", "components": [{"type": "RectTransform"}, {"type": "FixedVirtualAnalogStick", "id": "fstick"}]},
              {"name": "ShotButton", "components": [{"type": "RectTransform"}, {"type": "Image"}, {"type": "EventTrigger", "id": "shot"}]},
              {"name": "Bounty", "prefab": "Prefabs/UI/LootToast", "id": "bounty"},
              {"name": "Rebel", "prefab": "Prefabs/UI/LootToast", "id": "rebel"},
              {"name": "Slot0", "children": [{"name": "Icon", "components": [{"type": "Image", "id": "icon0"}]}]},
              {"name": "Slot1", "children": [{"name": "Icon", "components": [{"type": "Image", "id": "icon1"}]}, {"name": "Ammo", "components": [{"type": "Image", "id": "ammo1"}]}]},
              {"name": "Slot2", "children": [{"name": "Icon", "components": [{"type": "Image", "id": "icon2"}]}, {"name": "Ammo", "components": [{"type": "Image", "id": "ammo2"}]}]}]}
            """);
    }
}
