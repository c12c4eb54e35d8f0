// The host's part, 1 of 2: the game's seven scenes and its Resources, with just the objects, names,
// tags, fields, PhotonViews (scene view IDs, the same on every client) and UI events that the scripts
// look up or call, wired as the Unity scenes would wire them. Art and audio are blank placeholders: a
// renderer without a mesh, a clip with only a name.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnitySampleAssets.Cameras;
using Object = UnityEngine.Object;

public static class Scenes
{
    /// <summary>
    /// Templates registered under a null path, so Resources.Load can't find them by name; the scene
    /// builders hand them to scripts through fields instead.
    /// </summary>
    static GameObject deathCamera, killCam, messageText, roomLine;
    /// <summary>
    /// Each name serves as the Resources path Prefabs/Traps/NAME, the object's name and the script
    /// type to add; position i in the array also sets the trap's place and view ID in RoomScene.
    /// </summary>
    static readonly string[] trapNames = { "BananaPeel", "Decoy", "Fist", "Geyser", "Crocodile" };

    public static void Register()
    {
        foreach (string icon in new[] { "ingame_minimap_icon_player1", "ingame_minimap_icon_player2" })
            Host.Asset("UI/" + icon, () => new Sprite { name = icon });
        foreach (string clip in new[] { "SoundEffects/banaan_explosie", "SoundEffects/vuistuitvloer", "SoundEffects/geiser", "Music/theme" })
            Host.Asset("Audio/" + clip, () => new AudioClip { name = clip.Split('/')[1] });
        Host.Asset("Player1", () => Player("Player1"));
        Host.Asset("Player2", () => Player("Player2"));
        // Short-lived networked effects remove themselves after 2 s.
        foreach (string effect in new[] { "Explosion", "CrocodileEatCat", "Fist", "Geyser" })
            Host.Asset(effect, () => new GameObject(effect, typeof(PhotonView), typeof(MeshRenderer), typeof(destructPhysics)));
        Host.Asset("CrocodileSwing", () =>
        {
            // The swing's own object has no collider; the 2 × 2 × 2 trigger sits on the Jaws
            // child, next to the CrocodileSwing script.
            GameObject swing = new GameObject("CrocodileSwing", typeof(PhotonView), typeof(MeshRenderer));
            GameObject jaws = Part("Jaws", swing.transform, typeof(CrocodileSwing));
            Solid(jaws, true).size = new Vector3(2, 2, 2);
            return swing;
        });
        Host.Asset("Prefabs/Minimap", () =>
        {
            GameObject minimap = new GameObject("Minimap", typeof(Camera));
            Part("Minimap Image", minimap.transform, typeof(Canvas));
            return minimap;
        });
        foreach (string trap in trapNames)
            Host.Asset("Prefabs/Traps/" + trap, () =>
            {
                // Type.GetType with ", Assembly-CSharp" picks the game script whose class has the
                // trap's name, such as Geyser; each trap also gets a view, renderer, Grid and a
                // trigger box.
                GameObject t = new GameObject(trap, typeof(PhotonView), typeof(MeshRenderer), typeof(Grid), Type.GetType(trap + ", Assembly-CSharp"));
                Solid(t, true);
                return t;
            });
        // The death camera carries the GameOverCamera tag and DeleteOnRoomSwitch; it and the kill
        // cam reach TrapSingleton through its fields in RoomScene.
        deathCamera = Host.Asset<GameObject>(null, () => new GameObject("DeathCamera", typeof(Camera), typeof(DeleteOnRoomSwitch)) { tag = "GameOverCamera" });
        killCam = Host.Asset<GameObject>(null, () => new GameObject("KillCam", typeof(Camera)));
        messageText = Host.Asset<GameObject>(null, () => new GameObject("Message", typeof(RectTransform), typeof(Text)));
        roomLine = Host.Asset<GameObject>(null, () => new GameObject("RoomLine", typeof(RectTransform), typeof(Text)));

        // Keys are the scene names that Host.Launch and scene loads ask for, so they must match
        // exactly, spaces included, as in Room for 4.
        Host.Scenes["Launcher"] = LauncherScene;
        Host.Scenes["Credits"] = CreditsScene;
        Host.Scenes["SettingsScreen"] = () => { Audio(); SettingsPanel("AllSettings", Canvas()); };
        Host.Scenes["Lobby"] = LobbyScene;
        Host.Scenes["Room for 4"] = RoomScene;
        Host.Scenes["Win"] = () => EndScene("YOU WIN");
        Host.Scenes["Defeat"] = () => EndScene("DEFEAT");
    }

    /// <summary>
    /// Builds one player prefab: a Player-tagged object whose movement scripts start disabled and
    /// whose third-person camera starts inactive, with a mesh, a minimap icon and a camera rig as
    /// children.
    /// </summary>
    static GameObject Player(string name)
    {
        GameObject p = new GameObject(name, typeof(PhotonView), typeof(PlayerManager)) { tag = "Player" };
        ThirdPersonUserControl control = p.AddComponent<ThirdPersonUserControl>();
        control.enabled = false;
        control.initialMoveSpeed = 3;
        // No ThirdPersonCharacter or CapsuleCollider is added by hand; GetComponent expects the
        // components added above to have brought them, so these lines must stay after those
        // additions.
        p.GetComponent<ThirdPersonCharacter>().enabled = false;
        CapsuleCollider capsule = p.GetComponent<CapsuleCollider>();
        // A 1.8-tall capsule centred at 0.9 runs from y 0 to 1.8, so the player's position is at
        // its feet.
        capsule.height = 1.8f;
        capsule.center = new Vector3(0, 0.9f, 0);
        capsule.radius = 0.3f;
        p.AddComponent<PlayerTimer>();
        Part("kat", p.transform, typeof(SkinnedMeshRenderer));
        Part("Minimap_object", p.transform, typeof(SpriteRenderer)).transform.localPosition = new Vector3(0, 10, 0);
        GameObject rig = Part("FreeLookCameraRig", p.transform, typeof(FreeLookCam));
        control.ThirdPersonCam = Part("PlayerCamera", rig.transform, typeof(Camera));
        // The camera sits 2 up and 4 behind the rig, in local terms, because Part keeps local
        // coordinates.
        control.ThirdPersonCam.transform.localPosition = new Vector3(0, 2, -4);
        control.ThirdPersonCam.SetActive(false);
        return p;
    }

    static GameObject Part(string name, Transform parent, params Type[] components)
    {
        GameObject part = new GameObject(name, components);
        // worldPositionStays false keeps the part's local values, so a localPosition set
        // afterwards is relative to the parent.
        part.transform.SetParent(parent, false);
        return part;
    }

    static BoxCollider Solid(GameObject go, bool trigger)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.isTrigger = trigger;
        // Centred 0.5 up, a box of the default unit size rests on the object's ground point
        // instead of sinking half below it.
        box.center = new Vector3(0, 0.5f, 0);
        return box;
    }

    static void Audio()
    {
        // The name matters: RoomScene's GameManager finds SoundEffects with GameObject.Find, so
        // Audio must run before that lookup.
        new GameObject("Music", typeof(AudioSource), typeof(musicControl));
        new GameObject("SoundEffects", typeof(AudioSource), typeof(SoundEffectControl));
    }

    static Transform Canvas() { return new GameObject("Canvas", typeof(RectTransform), typeof(Canvas)).transform; }

    static GameObject Ui(string name, Transform parent) { return Part(name, parent, typeof(RectTransform)); }

    static Text Label(string name, Transform parent, string text)
    {
        Text label = Ui(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static GameObject Button(string name, Transform parent, Action onClick)
    {
        GameObject button = Ui(name, parent);
        button.AddComponent<Button>().onClick.AddListener(onClick);
        // The label child is named Text and shows the button's name, which is the text Program's
        // show prints for the button.
        Label("Text", button.transform, name);
        return button;
    }

    static InputField Field(string name, Transform parent)
    {
        InputField field = Ui(name, parent).AddComponent<InputField>();
        // textComponent points at the child label, which the lobby is given directly.
        field.textComponent = Label("Text", field.transform, "");
        return field;
    }

    static GameObject SettingsPanel(string name, Transform parent)
    {
        GameObject panel = Ui(name, parent);
        setSettings settings = panel.AddComponent<setSettings>();
        settings.allSettings = panel;
        foreach ((string slider, Action<float> set) in new (string, Action<float>)[] { ("MasterVolumeSlider", settings.setMasterControl), ("BackgroundVolumeSlider", settings.setBackgroundMusic), ("SoundEffectsVolumeSlider", settings.setSoundEffectVolume) })
        {
            Slider s = Ui(slider, panel.transform).AddComponent<Slider>();
            // Each slider is set to 1 before its listener is added, so this start value calls no
            // settings method.
            s.value = 1;
            s.onValueChanged.AddListener(set);
        }
        Dropdown resolutions = Ui("Resolutions", panel.transform).AddComponent<Dropdown>();
        // An option's index is its place in the list: Resolutions 2 is 1280 x 720, and Graphics 3
        // is Good.
        resolutions.options.AddRange(new[] { "1024 x 576", "1152 x 648", "1280 x 720", "1366 x 768", "1600 x 900", "1920 x 1080" }.Select(o => new Dropdown.OptionData(o)));
        resolutions.onValueChanged.AddListener(settings.setResolution);
        Dropdown graphics = Ui("Graphics", panel.transform).AddComponent<Dropdown>();
        graphics.options.AddRange(new[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" }.Select(o => new Dropdown.OptionData(o)));
        graphics.onValueChanged.AddListener(settings.setGraphics);
        // Both toggles share one ToggleGroup, so turning one on turns the other off.
        ToggleGroup group = panel.AddComponent<ToggleGroup>();
        foreach ((string toggle, Action<bool> set) in new (string, Action<bool>)[] { ("FullScreen", settings.setFullscreen), ("Windowed", settings.setWindowedScreen) })
        {
            Toggle t = Ui(toggle, panel.transform).AddComponent<Toggle>();
            t.group = group;
            t.onValueChanged.AddListener(set);
        }
        Button("Apply", panel.transform, settings.applyChanges);
        Button("Back", panel.transform, settings.goBack);
        return panel;
    }

    static void LauncherScene()
    {
        // The settings are a first-scene object that SettingsSingleton keeps across scenes.
        new GameObject("Settings", typeof(SettingsSingleton));
        Audio();
        Launcher launcher = new GameObject("Launcher").AddComponent<Launcher>();
        Transform ui = Canvas();
        Label("Title", ui, "MAIN MENU");
        InputField name = Field("PlayerName", ui);
        // Every change to the name field goes straight to PlayerNameInputField.SetPlayerName.
        name.onValueChanged.AddListener(name.gameObject.AddComponent<PlayerNameInputField>().SetPlayerName);
        Button("Start", ui, launcher.StartButton);
        Button("Settings", ui, launcher.loadSettings);
        Button("Credits", ui, launcher.Credits);
        Button("Exit", ui, launcher.ExitButton);
    }

    static void CreditsScene()
    {
        Credits credits = new GameObject("Credits").AddComponent<Credits>();
        Transform ui = Canvas();
        Label("Title", ui, "CREDITS");
        foreach ((string name, Action click) in new (string, Action)[] { ("Home", credits.Home), ("Web", credits.Web), ("Facebook", credits.Facebook), ("Instagram", credits.Instagram), ("Twitter", credits.Twitter), ("Youtube", credits.Youtube) })
            Button(name, ui, click);
    }

    static void LobbyScene()
    {
        GameObject go = new GameObject("Lobby");
        Lobby lobby = go.AddComponent<Lobby>();
        lobby.serverList = new[] { "app-id-0", "app-id-1", "app-id-2" };
        Transform ui = Canvas();
        Label("Title", ui, "LOBBY");
        // The lobby gets the field's Text child, not the InputField itself.
        lobby.roomName = Field("RoomName", ui).textComponent;
        Button("Join", ui, () => lobby.Connect(2));
        Button("Random", ui, lobby.JoinRandomRoom);
        Button("CreateRoom", ui, lobby.CreateRoomOverlayToggle);
        Button("Back", ui, lobby.BackToMenu);
        Button("Disconnect", ui, lobby.disconnect);
        lobby.createRoomOverlay = Ui("CreateRoomOverlay", ui);
        Button("Create", lobby.createRoomOverlay.transform, lobby.CreateRoom);
        Button("Close", lobby.createRoomOverlay.transform, lobby.CreateRoomOverlayToggle);
        // The overlay is built with its Create and Close buttons and then hidden, so only
        // CreateRoomOverlayToggle brings it up.
        lobby.createRoomOverlay.SetActive(false);

        DisplayRoomBlocks blocks = go.AddComponent<DisplayRoomBlocks>();
        blocks.roomBlockPanel = (RectTransform)Ui("RoomBlocks", ui).transform;
        // Five fixed slots, RoomBlock1 to RoomBlock5, each a button wired to its own RoomBlock's
        // JoinClickedRoom, with a label that RoomBlock holds.
        for (int i = 1; i <= 5; i++)
        {
            GameObject slot = Ui("RoomBlock" + i, blocks.roomBlockPanel);
            RoomBlock block = slot.AddComponent<RoomBlock>();
            block.roomName = Label("Room name", slot.transform, "");
            slot.AddComponent<Button>().onClick.AddListener(block.JoinClickedRoom);
        }
        DisplayRoomList list = go.AddComponent<DisplayRoomList>();
        list.myPanel = (RectTransform)Ui("RoomList", ui).transform;
        // roomLine is a template for DisplayRoomList, not an object in the scene.
        list.myTextPrefab = roomLine;
    }

    static void RoomScene()
    {
        Audio();
        new GameObject("Janitor", typeof(Janitor));
        TrapSingleton traps = new GameObject("TrapSingleton").AddComponent<TrapSingleton>();
        traps.deathCamera = deathCamera;
        traps.killCam = killCam;
        // The effect prefabs are fetched with Resources.Load, the same lookup
        // PhotonNetwork.Instantiate uses to make them on every client.
        traps.explosionParticals = Resources.Load<GameObject>("Explosion");
        traps.crocodileSwingPrefab = Resources.Load<GameObject>("CrocodileSwing");
        traps.crocodileEatCatPrefab = Resources.Load<GameObject>("CrocodileEatCat");
        traps.fistPrefab = Resources.Load<GameObject>("Fist");
        traps.geyserPrefab = Resources.Load<GameObject>("Geyser");
        new GameObject("Main Camera", typeof(Camera), typeof(AudioListener)) { tag = "MainCamera" }.GetComponent<Camera>().enabled = false;

        // Crates stand in a row ahead of both spawn points, traps in a row behind the master's.
        for (int i = 0; i < 5; i++)
        {
            GameObject crate = new GameObject("Crate" + (i + 1), typeof(MeshRenderer)) { tag = "Pickup" };
            // Crates stand at x = -8, -4, 0, 4, 8 with z 8 and hold view IDs 11 to 15; traps get
            // the same x values at z -6 and IDs 21 to 25, GameManager 1 and MessageManager 2. All
            // stay below 1000, while PhotonNetwork.Instantiate numbers from actor × 1000 + 1 (1001
            // for actor 1), so scene and spawned views never share an ID for actors numbered 1 or
            // more.
            crate.transform.position = new Vector3(-8 + 4 * i, 0, 8);
            Solid(crate, true);
            crate.AddComponent<PhotonView>().viewID = 11 + i;
            crate.AddComponent<pickTrap>();
            crate.AddComponent<randomPickupCreate>();
        }
        GameObject trapLocations = new GameObject("TrapLocations");
        // The holder is made inactive before the traps go under it, so every trap starts inactive
        // in the hierarchy until trapLocations is activated.
        trapLocations.SetActive(false);
        for (int i = 0; i < trapNames.Length; i++)
        {
            GameObject trap = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Traps/" + trapNames[i]));
            // Renamed so the clone's name has no (Clone) suffix and equals the trap name.
            trap.name = trapNames[i];
            trap.transform.SetParent(trapLocations.transform);
            trap.transform.position = new Vector3(-8 + 4 * i, 0, -6);
            trap.GetComponent<PhotonView>().viewID = 21 + i;
        }

        GameObject gm = new GameObject("GameManager", typeof(PhotonView));
        gm.GetComponent<PhotonView>().viewID = 1;
        GameManager manager = gm.AddComponent<GameManager>();
        manager.playerPrefab = Resources.Load<GameObject>("Player1");
        manager.player2 = Resources.Load<GameObject>("Player2");
        manager.trapLocations = trapLocations;
        // GameObject.Find sees only active objects, so this relies on Audio() at the top of this
        // scene.
        manager.soundEffects = GameObject.Find("SoundEffects");
        GameObject mm = new GameObject("MessageManager", typeof(PhotonView));
        mm.GetComponent<PhotonView>().viewID = 2;
        MessageManager messages = mm.AddComponent<MessageManager>();
        messages.textPrefab = messageText;

        Transform ui = Canvas();
        Label("timer", ui, "90.00");
        messages.MessagePanel = (RectTransform)Ui("Messages", ui).transform;
        Label("Waiting", ui, "Waiting for the other player").gameObject.tag = "Waiting";
        manager.overlay = Ui("Overlay", ui);
        Label("RoomName", manager.overlay.transform, "");
        foreach ((string name, Action click) in new (string, Action)[] { ("Continue", manager.ContinueGame), ("Settings", manager.Navigate_Settings), ("Menu", manager.Navigate_Menu), ("Exit", manager.Navigate_Exit), ("Volume", manager.ToggleVolume) })
            Button(name, manager.overlay.transform, click);
        // The pause overlay, the in-room settings panel and the kill-cam canvas are built whole
        // and then hidden; GameManager holds each through its fields.
        manager.overlay.SetActive(false);
        manager.settings = SettingsPanel("SettingsPanel", ui);
        manager.settings.SetActive(false);
        manager.killCamCanvas = Ui("KillCamCanvas", ui);
        Label("KillCamText", manager.killCamCanvas.transform, "KILL CAM");
        manager.killCamCanvas.SetActive(false);
    }

    /// <summary>
    /// Win and Defeat differ only in the title; both get a TimeLeft label carrying TimeView and a
    /// Lobby button bound to its toMainMenu.
    /// </summary>
    static void EndScene(string title)
    {
        Transform ui = Canvas();
        Label("Title", ui, title);
        TimeView score = Label("TimeLeft", ui, "").gameObject.AddComponent<TimeView>();
        Button("Lobby", ui, score.toMainMenu);
    }
}
