/*
 * Runs the game's scripts against the host stub with xUnit. Each test resets the host, builds the
 * shared scene parts, adds only the objects its case needs, and then drives time with Host.Frame
 * and Host.Run and input with VirtualDevice. Parallel runs are turned off because the host's
 * objects, clock and input device are static and shared by every test.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test builds the few objects that its job needs, as the example's level does, and runs frames.
/// </summary>
public class GameTests
{
    readonly GameScene scene;

    /// <summary>
    /// The reset comes first, because the new scene's field initializers already add objects to the
    /// host.
    /// </summary>
    public GameTests()
    {
        Host.Reset();
        scene = new GameScene();
    }

    [Fact]
    public void StickSetsVelocityMovesAndTurnsThePlayer()
    {
        Rigidbody player = scene.Player(Vector3.zero).GetComponent<Rigidbody>();
        // Running one frame first lets each new script run Start before the stick moves.
        Host.Frame(Host.Step);
        VirtualDevice.Set(Program.Stick, new Vector2(1, 0));
        Host.Run(1);
        // This is playerSpeed 5 times a stick x of 1.
        Assert.Equal(new Vector3(5, 0, 0), player.velocity);
        // Fifty 0.02 s frames at 5 units per second cover at most 5 units.
        Assert.InRange(player.transform.position.x, 4.8f, 5);
        // Facing +x is a 90 degree turn about y, well within one second at 720 degrees per second.
        Assert.True(Quaternion.Angle(player.transform.rotation, Quaternion.Euler(0, 90, 0)) < 0.5f);
        VirtualDevice.Set(Program.Stick, new Vector2(0, -1));
        Host.Frame(Host.Step);
        Assert.Equal(new Vector3(0, 0, -5), player.velocity);
        VirtualDevice.Set(Program.Stick, new Vector2(0, 0));
        Host.Frame(Host.Step);
        Assert.Equal(Vector3.zero, player.velocity);
    }

    [Fact]
    public void BatteriesInRangeAreCountedUpToTheCapShownAndFlyToThePlayer()
    {
        Host.Set(scene.Player(Vector3.zero), ("maxBatteries", 2));
        // Three batteries lie 1 unit away, inside collectRange 1.5, and one lies 3 away, so with
        // maxBatteries 2 only two are taken.
        Collectable[] batteries = { scene.Battery(new Vector3(1, 0, 0)), scene.Battery(new Vector3(-1, 0, 0)), scene.Battery(new Vector3(0, 0, 1)), scene.Battery(new Vector3(3, 0, 0)) };
        Host.Frame(Host.Step);
        Assert.Equal("2", scene.batteryCount.text);
        Host.Run(0.5f);
        // The first two have flown in and gone, so the third is now the first Collectable found.
        Assert.Same(batteries[2], Object.FindObjectOfType<Collectable>());
        Assert.False(batteries[2].isCollected || batteries[3].isCollected);
    }

    [Fact]
    public void HoldingWithABatteryConvertsTheNearestTileAndLettingGoResetsIt()
    {
        scene.Player(Vector3.zero);
        TileController near = scene.Tile(0, 0);
        GameObject slider = GameObject.Find("Conversion slider");
        Host.Frame(Host.Step);
        VirtualDevice.Set(Program.Button, 1f);
        Host.Run(1);
        Assert.True(near.isSelected);
        Assert.Equal(0, near.conversionValue);

        scene.Battery(Vector3.zero);
        Host.Run(0.2f);
        // 0.2 s at conversionSpeed 2 gives about 0.4.
        Assert.InRange(near.conversionValue, 0.1f, 0.5f);
        Assert.True(slider.activeSelf);
        VirtualDevice.Set(Program.Button, 0f);
        Host.Frame(Host.Step);
        Assert.Equal(0, near.conversionValue);
        Assert.False(slider.activeSelf);

        VirtualDevice.Set(Program.Button, 1f);
        Host.Run(1);
        VirtualDevice.Set(Program.Button, 0f);
        Host.Frame(Host.Step);
        Assert.True(near.isConverted);
        // One converted tile adds 2.5 progress, and the battery is used up.
        Assert.Equal(2.5f, scene.manager.terraformProgress);
        Assert.Equal("0", scene.batteryCount.text);
    }

    [Fact]
    public void ConvertedTileLeftAloneDecaysBackAndTakesItsProgress()
    {
        TileController tile = scene.Tile(0, 0);
        Host.Frame(Host.Step);
        tile.conversionValue = 1;
        tile.Convert();
        // With conversionBackSpeed 1/30, a full tile needs 30 s to decay, so it still counts at 29
        // s but no longer after 31 s.
        Host.Run(29);
        Assert.Equal(2.5f, scene.manager.terraformProgress);
        Host.Run(2);
        Assert.False(tile.isConverted);
        Assert.Equal(0, scene.manager.terraformProgress);
        Assert.Equal("Broken tile(Clone)", Assert.Single(tile.currentTileObject).name);
    }

    [Fact]
    public void FourConvertedTilesInASquareLockIntoOneBigTile()
    {
        // The first four form a 2 by 2 square, and the tile at (4, 0) stays unconverted and must
        // not lock.
        TileController[] tiles = { scene.Tile(0, 0), scene.Tile(2, 0), scene.Tile(0, 2), scene.Tile(2, 2), scene.Tile(4, 0) };
        Host.Frame(Host.Step);
        foreach (TileController tile in tiles.SkipLast(1))
        {
            tile.Convert();
        }
        Host.Run(0.9f);
        Assert.NotNull(GameObject.Find("Merge particles(Clone)"));
        // The particles clone lives one second. After 31 s the locked tiles are still converted,
        // which gives 4 times 2.5 = 10.
        Host.Run(31);
        Assert.Null(GameObject.Find("Merge particles(Clone)"));
        Assert.Equal(new[] { true, true, true, true, false }, tiles.Select(tile => tile.isLocked && tile.isConverted));
        Assert.Equal(10, scene.manager.terraformProgress);
        Assert.Equal(new Vector3(1, 0, 1), GameObject.Find("Big tile(Clone)").transform.position);
    }

    [Fact]
    public void RadiationTimerStartsWhenTheTutorialEndsAndLosesWhenFull()
    {
        Host.Run(10);
        Assert.Equal(0, scene.radiationTimer.value);
        Object.FindObjectOfType<TutorialScript>().TutorialEnd();
        Host.Run(179.9f);
        Assert.Equal(180, scene.radiationTimer.maxValue);
        Assert.InRange(scene.radiationTimer.value, 179.8f, 180);
        Assert.False(scene.lose.activeSelf);
        Host.Run(0.2f);
        // Passing the 180 secondsToLose shows the lose screen and hides the UI listed in
        // uiToDisable.
        Assert.True(scene.lose.activeSelf && !scene.success.activeSelf && !scene.radiationTimer.gameObject.activeSelf);
    }

    [Fact]
    public void ProgressMovesTheBarAndTheLightAndWinsAtHundred()
    {
        scene.manager.terraformProgress = 50;
        Host.Run(0.5f);
        Assert.InRange(scene.progressBar.value, 10, 49);
        // The sun starts at 4000 and shifts by lightTemperatureShiftValue 20 per unit of bar
        // value.
        Assert.Equal(4000 + 20 * scene.progressBar.value, scene.sun.colorTemperature, 1);
        scene.manager.terraformProgress = 100;
        Host.Set(scene.manager, ("secondsToLose", 0f));
        Host.Frame(Host.Step);
        Assert.True(scene.success.activeSelf && !scene.lose.activeSelf && !scene.progressBar.gameObject.activeSelf);
    }

    [Fact]
    public void CameraFollowsItsTargetAndBillboardsTakeItsRotation()
    {
        GameObject target = new GameObject();
        target.transform.position = new Vector3(5, 0, 3);
        CameraMovement camera = scene.Follow(target.transform);
        LookAtCamera billboard = new GameObject().AddComponent<LookAtCamera>();
        Host.Run(3);
        // (5, 0, 3) plus the offset (0, 10, -7) is (5, 10, -4).
        Assert.True(Vector3.Distance(camera.transform.position, new Vector3(5, 10, -4)) < 0.01f);
        Assert.True(Quaternion.Angle(billboard.transform.rotation, camera.transform.rotation) < 0.5f);
    }

    [Fact]
    public void BarrierReplacesItsDefaultTileWithAPrefabAtAQuarterTurn()
    {
        BarrierTile barrier = scene.Barrier(Vector3.zero);
        Host.Frame(Host.Step);
        GameObject chosen = GameObject.Find("Rock(Clone)") ?? GameObject.Find("Wall(Clone)");
        Assert.Same(barrier.transform, chosen.transform.parent);
        // The check accepts either prefab and any of the four quarter turns about y.
        Assert.Contains(new[] { 0, 90, 180, 270 }, turn => Quaternion.Angle(chosen.transform.rotation, Quaternion.Euler(0, turn, 0)) < 0.5f);
        Assert.Null(GameObject.Find("Default barrier"));
    }

    [Fact]
    public void TypedCommandsPlayTheLevel()
    {
        StringWriter output = new StringWriter();
        // Only wait prints. "move 1" has one number, so its key is move12, it is skipped, and its
        // message becomes the second line.
        Program.Run(new StringReader("tutorial\nhold\nwait 2.5\nmove 1\n"), output);
        string[] lines = output.ToString().Split('\n');
        // After 2.5 s of holding from the start on a stack of four batteries, four tiles are
        // converted and locked.
        Assert.Contains("radiation=2.5/180 converted=4 locked=4", lines[0]);
        Assert.StartsWith("skipped 'move 1'", lines[1]);
    }
}
