/*
 * Builds the game and editor scenes in code for Engine.Load. UI creates named objects with a 100 x
 * 100 RectTransform under an optional parent, and Prefab registers a finished object with the
 * engine. The scene methods then wire the same fields an inspector would fill. The block,
 * character, tile and effect objects are built first and handed to a SpawnPool as prefabs, and the
 * Access object carries map data read from a JSON resource. Popups start inactive, so
 * Player.Screen reports "popup: none" until one opens.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The two scenes as Unity would load them: the objects, their scripts and the references the inspector holds.
/// </summary>
public static class Scenes
{
    static GameObject UI(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject { name = name };
        go.AddComponent<RectTransform>().sizeDelta = new Vector2(100, 100);
        if (parent != null) go.transform.parent = parent;
        go.SetActive(active);
        return go;
    }

    static T UI<T>(string name, Transform parent, bool active = true) where T : Component
    {
        return UI(name, parent, active).AddComponent<T>();
    }

    static Transform Prefab(GameObject go, string resourcePath = null)
    {
        Engine.MakePrefab(go, resourcePath);
        return go.transform;
    }

    static T Popup<T>(string name, Transform canvas) where T : BasePopup
    {
        var popup = UI<T>(name, canvas, false);
        // Each popup gets an inactive background named after it, placed beside it on the canvas
        // rather than inside it.
        popup.bg = UI(name + "_bg", canvas, false);
        return popup;
    }

    public static void Game()
    {
        // The templates are created without a parent, so they sit outside the canvas before
        // becoming spawn pool prefabs.
        var block = UI<Block>("Block", null);
        // Player.Screen reads each block's colour through this image.
        block.image = block.gameObject.AddComponent<Image>();
        var character = UI<Character>("Character", null);
        character.gameObject.AddComponent<Image>();
        // The cast holds because UI always adds a RectTransform.
        character.rectTransform = (RectTransform)character.transform;

        var access = new GameObject { name = "Access" }.AddComponent<Access>();
        // The map data is read from the GameData_Map JSON resource and stored on Access before the
        // object becomes a prefab.
        access.mapDataManager = JsonHelper.Deserialize<GameData_MapManager>(access.LoadResourceJsonContext(Access.PATH_RESOURCE_JSON + "GameData_Map"));
        Prefab(access.gameObject, "GameData/Access");

        var canvas = UI("Canvas").transform;
        new GameObject { name = "MapManager" }.AddComponent<MapManager>();

        var ui = UI<UIManager>("UIManager", canvas);
        ui._spawnPooll = UI<SpawnPool>("SpawnPool", canvas);
        ui._spawnPooll.prefabs.AddRange(new[] { Prefab(block.gameObject), Prefab(character.gameObject), Prefab(UI("score_star")), Prefab(UI("Endpopup_StarEffect")) });
        ui.rectTransform_boardSize = UI("Board", canvas).GetComponent<RectTransform>();
        // The board alone is 600 x 600; every other object keeps the 100 x 100 size given by UI.
        ui.rectTransform_boardSize.sizeDelta = new Vector2(600, 600);
        ui.rectTransform_clearPosition = UI("ClearPosition", canvas).GetComponent<RectTransform>();
        ui.rectTransform_clearPosition.localPosition = new Vector3(0, 400, 0);
        ui.hp = UI<HP>("HP", canvas);
        // Three HP images, which Player.Screen prints as three fill values.
        ui.hp.images = new[] { UI<Image>("HP0", ui.hp.transform), UI<Image>("HP1", ui.hp.transform), UI<Image>("HP2", ui.hp.transform) };
        ui.sprite_BestIcon = UI<Image>("sprite_BestIcon", canvas);
        ui.label_BestLevel = UI<Text>("label_BestLevel", canvas);
        ui.label_Level = UI<Text>("label_Level", canvas);
        ui.label_moveCount = UI<Text>("label_moveCount", canvas);
        ui.label_hpTime = UI<Text>("label_hpTime", canvas);
        ui.sprite_hpTimeGloryEffect = UI<Image>("sprite_hpTimeGloryEffect", canvas);
        ui.sprite_Sound = UI<Image>("sprite_Sound", canvas);
        // These sprite names are what Player.Screen prints for the sound icons.
        ui.onSoundSprite = new Sprite { name = "sound_on" };
        ui.offSoundSprite = new Sprite { name = "sound_off" };

        UI<UICharacterController>("UICharacterController", canvas);

        var popups = UI<PopupManager>("PopupManager", canvas);
        popups.popup_option = Popup<PopupOption>("popup_option", canvas);
        popups.popup_option.sprite_Sound = UI<Image>("sprite_Sound", popups.popup_option.transform);
        // The option popup shares the same two sprites, so both icons report the same names.
        popups.popup_option.onSoundSprite = ui.onSoundSprite;
        popups.popup_option.offSoundSprite = ui.offSoundSprite;
        popups.popup_continue = Popup<PopupContinue>("popup_continue", canvas);
        popups.popup_review = Popup<PopupReview>("popup_review", canvas);
        popups.popup_success = Popup<PopupSuccess>("popup_success", canvas);

        new GameObject { name = "GameCenter" }.AddComponent<GameCenter>();
        popups.popup_continue.unityAds = UI<UnityAdsExample_1>("UnityAds", canvas);
    }

    public static void Editor()
    {
        var tile = UI<UIBlockEditor>("BlockEditor", null);
        tile.gameObject.AddComponent<Image>();
        // The editor is the only object on its canvas. The tile template with its Image becomes
        // the editor pool's one prefab, and Player.Screen reads tile colours from that Image.
        var editor = UI<UIMapEditor>("UIMapEditor", UI("Canvas").transform);
        editor._spawnPooll = UI<SpawnPool>("SpawnPool", editor.transform);
        editor._spawnPooll.prefabs.Add(Prefab(tile.gameObject));
    }
}
