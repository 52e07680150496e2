/*
 * Builds a playable scene in code. The constructor makes the parts every level shares, and each
 * helper adds one object, attaches its script and fills that script's serialized fields by name
 * through Host.Set. Objects made with Named join the host's scene active, while Host.Prefab
 * objects stay inactive templates. Host.Reset has to run before construction, because the field
 * initializers already add objects to the scene, so Level calls it first and the tests do too.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the game's scene in code, as Unity would load it, with blank objects for the art.
/// </summary>
public class GameScene
{
    /// <summary>
    /// Layer numbers become masks as 1 &lt;&lt; layer, so tiles answer to mask 64 and batteries to
    /// mask 128 in the physics queries.
    /// </summary>
    const int TileLayer = 6;
    const int CollectableLayer = 7;

    /// <summary>
    /// Each Tile call appends its controller here in creation order, and Program and the tests
    /// count converted and locked tiles from this list.
    /// </summary>
    public readonly List<TileController> tiles = new List<TileController>();
    public readonly Slider radiationTimer = Named("Radiation timer").AddComponent<Slider>();
    public readonly Slider progressBar = Named("Terraform progress").AddComponent<Slider>();
    public readonly Text batteryCount = Named("Battery count").AddComponent<Text>();
    public readonly Light sun = Named("Directional light").AddComponent<Light>();
    public readonly GameObject success = Named("Success screen");
    public readonly GameObject lose = Named("Lose screen");
    public readonly GameObject camera = Named("Main camera");
    public readonly GameManager manager;
    public PlayerScript player;

    /// <summary>
    /// This is one inactive template shared by every tile, and the one-second DestroyInTime set on
    /// it is copied into each clone made from it.
    /// </summary>
    readonly GameObject mergeParticles = Host.Prefab("Merge particles");

    // What every level has: the UI, the GameManager with its light and end screens, the camera.
    public GameScene()
    {
        // Host.Set writes fields by reflection and throws MissingFieldException when a name
        // matches no field, so each name must match the script's field exactly.
        Host.Set(mergeParticles.AddComponent<DestroyInTime>(), ("seconds", 1f));
        progressBar.maxValue = 100;
        batteryCount.text = "0";
        Host.Set(Named("UI", "UI").AddComponent<UIController>(), ("radiationTimer", radiationTimer), ("terraformProgressSlider", progressBar), ("batteryCountText", batteryCount));
        sun.colorTemperature = 4000;
        success.SetActive(false);
        lose.SetActive(false);
        manager = Host.Set(Named("Game manager").AddComponent<GameManager>(), ("secondsToLose", 180f), ("directionalLight", sun), ("lightTemperatureShiftValue", 20f),
            ("endScreenSuccess", success), ("endScreenUnSuccess", lose), ("uiToDisable", new[] { radiationTimer.gameObject, progressBar.gameObject, batteryCount.gameObject }));
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.transform.rotation = Quaternion.Euler(55, 0, 0);
        Named("Tutorial").AddComponent<TutorialScript>();
    }

    // 8 x 8 tiles, four batteries amid each 2x2 block, four barriers, the player on the first block.
    public static GameScene Level()
    {
        Host.Reset();
        GameScene scene = new GameScene();
        for (int i = 0; i < 64; i++)
        {
            // Tiles sit two units apart at even coordinates 0 to 14, so for i = 9 the tile lands
            // at x = 2, z = 2.
            scene.Tile(i % 8 * 2, i / 8 * 2);
            // Only 16 positions come out, with x and z each in 1, 5, 9 and 13, and i, i+4, i+8 and
            // i+12 share one, so four batteries stack on each. For example, i = 0 and i = 4 both
            // give (1, 0, 1), the corner shared by tiles (0,0), (2,0), (0,2) and (2,2).
            scene.Battery(new Vector3(i % 4 * 4 + 1, 0, i / 16 * 4 + 1));
            if (i < 4)
            {
                // These land just outside the grid's corners: i = 0 gives (-2, 0, -2) and i = 3
                // gives (16, 0, 16).
                scene.Barrier(new Vector3(i % 2 * 18 - 2, 0, i / 2 * 18 - 2));
            }
        }
        // The player starts on the first battery stack, and the camera follows its transform.
        scene.Follow(scene.Player(new Vector3(1, 0, 1)).transform);
        return scene;
    }

    public PlayerScript Player(Vector3 position)
    {
        GameObject body = Named("Player", "Player", position);
        body.AddComponent<Rigidbody>();
        // The script is also stored in player, which Program reads after each wait.
        return player = Host.Set(body.AddComponent<PlayerScript>(), ("playerSpeed", 5f), ("rotationSpeed", 720f), ("collectRange", 1.5f),
            ("collectableLayer", (LayerMask)(1 << CollectableLayer)), ("maxBatteries", 8), ("tileSelectRange", 1.5f), ("tileLayer", (LayerMask)(1 << TileLayer)), ("conversionSpeed", 2f));
    }

    public TileController Tile(float x, float z)
    {
        GameObject tile = Named("Tile", position: new Vector3(x, 0, z));
        tile.layer = TileLayer;
        // A 2 by 2 footprint matches the two-unit spacing used in Level, so neighbouring tiles'
        // boxes touch edge to edge.
        tile.AddComponent<BoxCollider>().size = new Vector3(2, 0.2f, 2);
        GameObject slider = Named("Conversion slider", position: new Vector3(x, 1.5f, z));
        slider.transform.parent = tile.transform;
        slider.AddComponent<LookAtCamera>();
        tiles.Add(Host.Set(tile.AddComponent<TileController>(), ("conversionSlider", slider.AddComponent<Slider>()), ("conversionBackSpeed", 1 / 30f),
            ("particleSystem", tile.AddComponent<ParticleSystem>()), ("mergeParticles", mergeParticles), ("lockedBigTile", Host.Prefab("Big tile")),
            ("tileLayer", (LayerMask)(1 << TileLayer)), ("natureTile", Host.Prefab("Nature ground")), ("natureForests", new[] { Host.Prefab("Forest") }),
            ("brokenTiles", new[] { Host.Prefab("Broken tile") }), ("boxScale", new Vector3(0.5f, 0.5f, 0.5f)), ("box1Offset", new Vector3(1, 0, 1)),
            ("box2Offset", new Vector3(1, 0, -1)), ("box3Offset", new Vector3(-1, 0, 1)), ("box4Offset", new Vector3(-1, 0, -1))));
        return tiles[tiles.Count - 1];
    }

    public Collectable Battery(Vector3 position)
    {
        GameObject battery = Named("Battery", position: position);
        battery.layer = CollectableLayer;
        battery.AddComponent<BoxCollider>();
        return Host.Set(battery.AddComponent<Collectable>(), ("flyingSpeed", 8f), ("collectDistanceTreshold", 0.2f));
    }

    public BarrierTile Barrier(Vector3 position)
    {
        GameObject barrier = Named("Barrier", position: position);
        GameObject defaultTile = Named("Default barrier", position: position);
        defaultTile.transform.parent = barrier.transform;
        return Host.Set(barrier.AddComponent<BarrierTile>(), ("barrierTiles", new[] { Host.Prefab("Rock"), Host.Prefab("Wall") }), ("defautlBararierTile", defaultTile));
    }

    public CameraMovement Follow(Transform target)
    {
        // With a target at (5, 0, 3), the camera settles near target plus offset, (5, 10, -4).
        return Host.Set(camera.AddComponent<CameraMovement>(), ("target", target), ("offset", new Vector3(0, 10, -7)), ("drag", 5f));
    }

    static GameObject Named(string name, string tag = "Untagged", Vector3 position = default)
    {
        // Unlike Host.Prefab objects, these are active and in the scene from the start, and they
        // sit at the origin unless a position is given.
        GameObject named = new GameObject(name) { tag = tag };
        named.transform.position = position;
        return named;
    }
}
