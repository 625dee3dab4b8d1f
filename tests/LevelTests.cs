/*
 * Plays each level scene from start to finish and checks what follows it: the completion record
 * from MapProgressController, the next scene loaded and PlayerPrefs keys that carry story versions
 * between levels. Game.Level gets the level type, its scene and a callback that adds the objects
 * the level needs. Input goes through Place, which taps in tap mode or presses, drags and releases
 * in drag mode. The star-joining mini game is built by StarPoints and played by TapStars. Each
 * theory runs with controlSwipe 1 (tap) and 0 (drag), the two values the menu's age buttons store.
 */
using System.Linq;
using OBTAVEL_Prototype;
using UnityEngine;
using Xunit;

public class LevelTests
{
    /// <summary>
    /// GameObject.Find returns only active objects and null otherwise, so this throws when the name
    /// is missing or inactive.
    /// </summary>
    static Transform At(string name)
    {
        return GameObject.Find(name).transform;
    }

    /// <summary>Taps from, or drags from onto to, as a child would in tap or drag mode.</summary>
    static void Place(Vector3 from, Vector3 to, bool drag)
    {
        // In tap mode the to argument is not used.
        if (!drag)
        {
            Host.Tap(from);
            return;
        }
        // One frame separates the press from the move, and the pointer rests on the destination
        // for 45 frames. One more frame follows the release, so the drop has been processed when
        // Place returns.
        Host.Press(from);
        Host.Step();
        Host.Move(to);
        Host.Step(45);
        Host.Release();
        Host.Step();
    }

    static void Frozen(string name, float x)
    {
        PlayerController pc = Game.Character(name, PlayerType.other, x);
        // Adds a character of type other at x, with a child FreezeCharacterR that has an Animator.
        // The Scene1 ending, Scene2 and Scene16 each get a fox built this way.
        Game.Make("FreezeCharacterR", pc.transform).AddComponent<Animator>();
    }

    static void StarPoints()
    {
        // The mini game root starts inactive, so TapStars can wait for it to be switched on.
        Game.Make("SmallGame").AddComponent<LineRenderer>().gameObject.SetActive(false);
        for (int i = 0; i < 6; i++)
        {
            // Points 0 to 5 lie at x -5, -3, -1, 1, 3 and 5 along y 0.5. Only Point0 starts
            // active, so each later point is expected to switch on after the one before it is
            // tapped.
            Transform point = Game.Box<Transform>("Point" + i, null, -5 + 2 * i, 0.5f);
            Game.Make("Sparkle", point).AddComponent<ParticleSystem>();
            point.gameObject.SetActive(i == 0);
        }
        Game.Make("MagicEffectPos").SetActive(false);
    }

    static void TapStars(int count)
    {
        // GameObject.Find sees only active objects, so these waits end when the mini game, then
        // each star, becomes active. Each wait allows up to 30 seconds.
        Assert.True(Host.RunUntil(() => GameObject.Find("SmallGame"), 30));
        for (int i = 0; i < count; i++)
        {
            Assert.True(Host.RunUntil(() => GameObject.Find("Point" + i), 30));
            Host.Tap(At("Point" + i).position);
        }
    }

    [Fact]
    public void Scene1_TellsTheStartThenTheEndingAfterScene16()
    {
        Game.Reset();
        // Clip names must match exactly, trailing spaces included; each clip lasts 2 seconds.
        foreach (string line in new[] { "n - 1", "hp - 1 ", "hp - 2 ", "hp - 44" }) Game.Clip(line, 2);
        // With no Scene1Version stored, the level plays its first three lines in order and returns
        // to the map marked completed.
        Game.Level<Scene1>(Scenes.Scene1, level => { });
        Assert.True(Game.Loaded("Map", 15));
        Assert.True(MapProgressController.CheckIsLevelCompleted(Scenes.Scene1));
        Assert.Equal(new[] { "Playing: n - 1", "Playing: hp - 1 ", "Playing: hp - 2 " }, Host.Log.Where(l => l.StartsWith("Playing")));

        // Scene16 stores version 1 when it finishes. With it set, Scene1 plays its closing line,
        // goes to the main menu instead of the map and resets the version to 0.
        PlayerPrefs.SetInt("Scene1Version", 1);
        Game.Level<Scene1>(Scenes.Scene1, level => Frozen("Fox", 0));
        Assert.True(Game.Loaded("MainMenu", 15));
        Assert.True(Game.Logged("Playing: hp - 44"));
        Assert.Equal(0, PlayerPrefs.GetInt("Scene1Version", -1));
        Game.NoExceptions();
    }

    [Theory]
    [InlineData(1)]
    [InlineData(0)]
    public void Scene2_CandlesCountedThenStarsJoinedAfterAMiss(int controlSwipe)
    {
        Game.Reset();
        PlayerPrefs.SetInt("controlSwipe", controlSwipe);
        foreach (string line in new[] { "one", "two", "three", "four", "five", "hp - 36" }) Game.Clip(line, 0.2f);
        Game.Level<Scene2>(Scenes.Scene2, level =>
        {
            level.effect = Game.Prefab("Stars");
            StarPoints();
            Transform cake = Game.Box<Scene2_Cake>("CakeBIG", null, 0, -3).transform;
            for (int i = 1; i <= 5; i++)
            {
                // Candles stand on the cake at x -4, -2, 0, 2 and 4. The candle places lie close
                // together between x -1 and 1.
                Game.Box<Scene8_VaseChild>("TheCandle" + i, cake, -6 + 2 * i, 3).gameObject.AddComponent<SpriteRenderer>();
                Game.Make("CandlePos" + i, cake, -1.5f + 0.5f * i, -2.5f).AddComponent<Scene8_VaseParent>().gameObject.AddComponent<SpriteRenderer>();
            }
            Game.Make("Cake2");
            Game.Make("Plates");
            Game.Make("Candle_Fire1").SetActive(false);
            Frozen("Fox", 0);
        });
        Host.Run(2.5f);
        for (int i = 1; i <= 5; i++)
        {
            // In drag mode each candle is dragged onto the cake at (0, -3); in tap mode tapping
            // the candle is enough.
            Place(At("TheCandle" + i).position, new Vector3(0, -3), controlSwipe == 0);
        }
        Host.Run(1);
        // Log lines read "Playing: " followed by the clip name. Substring(9) drops that
        // nine-character prefix, leaving one counting clip per candle, in order.
        Assert.Equal(new[] { "one", "two", "three", "four", "five" }, Host.Log.Where(l => l.StartsWith("Playing")).Select(l => l.Substring(9)));
        // TheCandle1 stays a child of the cake after being placed, and the first flame should
        // switch on within 10 seconds.
        Assert.True(At("TheCandle1").parent == At("CakeBIG"));
        Assert.True(Host.RunUntil(() => Helpers.Find("Candle_Fire1").activeSelf, 10));

        Assert.True(Host.RunUntil(() => GameObject.Find("SmallGame"), 20));
        // Leaving the first star untapped for 15.5 seconds should play the hp - 36 clip; only
        // after that are the five stars tapped.
        Host.Run(15.5f);
        Assert.True(Game.Logged("Playing: hp - 36"));
        TapStars(5);
        Assert.True(Game.Logged("SOLVED"));
        Assert.True(Game.Loaded("Map", 20));
        Assert.True(MapProgressController.CheckIsLevelCompleted(Scenes.Scene2));
        Game.NoExceptions();
    }

    [Fact]
    public void AnimalScene15_WrongAnimalIsToldOffThenTheRightOneTransforms()
    {
        Game.Reset();
        Game.Clip("hp - 14 ", 0.5f);
        Game.Clip("wrong(3)", 0.2f);
        Game.Level<Scene15>(Scenes.Scene15, level =>
        {
            level.effect = Game.Prefab("Bubbles");
            level.effectBloomIpad = Game.Prefab("Bloom");
            GameObject bird = Game.Prefab("PepaBird");
            bird.AddComponent<Animator>();
            bird.AddComponent<PlayerController>().playerType = PlayerType.other;
            level.sourceTransformationObj = bird;
            Transform panel = Game.Make("Panel_Animals").AddComponent<Panel_Animals>().transform;
            Transform items = Game.Make("Panel_AnimalsObj", panel).transform;
            Game.Box<Panel_AnimalsItem>("OrangeFox", items, -2, 2).gameObject.AddComponent<Animator>();
            Game.Box<Panel_AnimalsItem>("WhiteBird", items, 2, 2).gameObject.AddComponent<Animator>();
            Game.Make("TransPos", null, 0, -2);
            Game.Make("Glaza (2)").SetActive(false);
            Game.Make("tablet");
        });
        Assert.True(Host.RunUntil(() => GameObject.Find("WhiteBird"), 5));
        // The fox at (-2, 2) is the wrong animal and plays both clips. After a second, the bird at
        // (2, 2) is tapped.
        Host.Tap(new Vector3(-2, 2));
        Assert.True(Game.Logged("Playing: hp - 14 ") && Game.Logged("Playing: wrong(3)"));
        Host.Run(1);
        Host.Tap(new Vector3(2, 2));
        Assert.True(Host.RunUntil(() => GameObject.Find("PepaBird(Clone)"), 3));
        // Once the bird copy exists, the object named pepa has zero scale. Finishing stores
        // Scene2Version 1, the flag the Scene16 test then sees cleared.
        Assert.Equal(Vector3.zero.ToString(), At("pepa").localScale.ToString());
        Assert.True(Game.Loaded("Map", 30));
        Assert.True(MapProgressController.CheckIsLevelCompleted(Scenes.Scene15));
        Assert.Equal(1, PlayerPrefs.GetInt("Scene2Version"));
        Game.NoExceptions();
    }

    [Fact]
    public void Scene4_EachDirtSpotCleanedThenThePurchaseScreenWhileUnpaid()
    {
        Game.Reset();
        Game.Level<Scene4>(Scenes.Scene4, level =>
        {
            level.effect = Game.Prefab("Shine");
            Transform dirt = Game.Make("AllDirt").transform;
            Game.Box<SpriteRenderer>("Dirt1a", dirt, 2, 1);
            Game.Box<SpriteRenderer>("Dirt1b", dirt, -4, -3);
            Game.Make("Point1", null, 3, -2);
            Game.Make("Point2", null, -1, -2);
        });
        Host.Run(1.5f);
        foreach (string dirt in new[] { "Dirt1a", "Dirt1b" })
        {
            Host.Tap(At(dirt).position);
            // Each tap on a dirt spot makes pepa walk, and the wait ends once WalkCheck reports
            // the walk is over.
            Assert.True(Host.RunUntil(() => !GameObject.Find("pepa").GetComponent<PlayerController>().WalkCheck(), 5));
            // MoveTowards from the dirt toward pepa, by at most 1.91, returns pepa's own x only
            // when pepa is within 1.91 of the dirt. So this checks that pepa stopped that close.
            // With the dirt at 2, pepa at 3.5 passes; pepa at 4.5 gives 3.91 and fails to three
            // decimals.
            Assert.Equal(Mathf.MoveTowards(At(dirt).position.x, At("pepa").position.x, 1.91f), At("pepa").position.x, 3);
            Host.Run(1.5f);
        }
        // No purchase is recorded in this test, so the finished level is expected to open the
        // purchase screen instead of the map.
        Assert.True(Game.Loaded("CompulsoryPurchase", 10));
        Assert.True(MapProgressController.CheckIsLevelCompleted(Scenes.Scene4));
        Game.NoExceptions();
    }

    [Fact]
    public void Scene6_EveryPaintedPartThenThePicture()
    {
        Game.Reset();
        Game.Level<Scene6>(Scenes.Scene6, level =>
        {
            level.winEffect = Game.Prefab("Win");
            Game.Make("Kartina");
            for (int i = 0; i < 2; i++)
            {
                Scene6_OnPaint paint = Game.Box<Scene6_OnPaint>("Roof" + i + "_paint", null, -2 + 4 * i, 1);
                paint.gameObject.AddComponent<SpriteRenderer>();
                Game.Make("Drop", Game.Make("PaintEffect", paint.transform).transform).AddComponent<ParticleSystem>();
                Game.Make(paint.name + "_True").AddComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
            }
        });
        Host.Run(4);
        // The roof parts sit at (-2, 1) and (2, 1). Painting one reveals its _True overlay, whose
        // alpha starts at 0, but the level must stay loaded until the other part is painted too.
        Host.Tap(new Vector3(2, 1));
        Host.Run(1);
        Assert.True(GameObject.Find("Roof1_paint_True").GetComponent<SpriteRenderer>().color.a > 0);
        Host.Run(5);
        Assert.Equal("Scene6", Application.loadedLevelName);
        Host.Tap(new Vector3(-2, 1));
        Assert.True(Game.Loaded("Map", 10));
        Assert.True(MapProgressController.CheckIsLevelCompleted(Scenes.Scene6));
        Game.NoExceptions();
    }

    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    public void Scene8_VasePartsGoToTheirPlacesAWrongOneGoesBack(int controlSwipe)
    {
        Game.Reset();
        PlayerPrefs.SetInt("controlSwipe", controlSwipe);
        // With four recorded attempts, CompulsoryPurchase.CheckIsShowAllowed is false, as the
        // purchase test in the menu file shows, so this level should finish on the map.
        PlayerPrefs.SetInt("CompulsoryPurchaseAttempts", 4);
        Game.Level<Scene8>(Scenes.Scene8, level =>
        {
            level.winEffect = Game.Prefab("Win");
            Game.Make("VaseParent");
            Game.Make("DragonWay_1", null, 5, -2);
            for (int i = 1; i <= 2; i++)
            {
                Scene8_VaseChild part = Game.Box<Scene8_VaseChild>("part" + i, null, -4 + 3 * i, 3);
                part.number = i;
                part.gameObject.AddComponent<SpriteRenderer>();
                Game.Box<Scene8_VaseParent>("Slot" + i, null, -4 + 3 * i, -1).number = i;
            }
        });
        Host.Run(2);
        // Only drag mode can drop a part on the wrong slot. Part1, at (-1, 3), dropped on Slot2 at
        // (2, -1) must return to its start unplaced.
        if (controlSwipe == 0)
        {
            Place(At("part1").position, At("Slot2").position, true);
            Host.Run(1);
            Assert.Equal("(-1.0, 3.0, 0.0)", At("part1").position.ToString());
            Assert.False(At("part1").GetComponent<Scene8_VaseChild>().placed);
        }
        Place(At("part1").position, At("Slot1").position, controlSwipe == 0);
        Place(At("part2").position, At("Slot2").position, controlSwipe == 0);
        Host.Run(2);
        // Part1 ends at Slot1's position and part2 becomes a child of Slot2.
        Assert.Equal("(-1.0, -1.0, 0.0)", At("part1").position.ToString());
        Assert.True(At("part2").parent == At("Slot2"));
        Assert.True(Game.Loaded("Map", 10));
        Assert.True(MapProgressController.CheckIsLevelCompleted(Scenes.Scene8));
        Game.NoExceptions();
    }

    [Fact]
    public void Scene10_RubbingTheDirtOffCompletesTheLevel()
    {
        Game.Reset();
        Game.Level<Scene10>(Scenes.Scene10, level =>
        {
            level.winEffect = Game.Prefab("Win");
            // The mask's collider is 2 by 2 at the origin, so it spans -1 to 1 on both axes.
            Game.Box<MaskCamera>("Mask", null, 0, 0).GetComponent<BoxCollider2D>().size = new Vector2(2, 2);
            Game.Make("Moch").AddComponent<Scene10_Moch>();
            Game.Make("Dirt", At("Moch")).AddComponent<SpriteRenderer>();
            Game.Make("WipeFingerTutor");
            Game.Make("Elements");
        });
        Host.Run(3);
        MaskCamera mask = Object.FindObjectOfType<MaskCamera>();
        Assert.True(mask.isGameStarted);
        Host.Press(new Vector3(-1, -0.8f));
        // The pointer sweeps rows at y -0.8, -0.3, 0.2 and 0.7, with nine points 0.25 apart from x
        // -1 to 1 on each. The task is still open after the first two rows and is complete from
        // the third, the first row with y above 0.
        for (float y = -0.8f; y < 1; y += 0.5f)
        {
            for (float x = -1; x <= 1; x += 0.25f)
            {
                Host.Move(new Vector3(x, y));
                Host.Step();
            }
            Assert.Equal(y > 0, mask.isTaskCompleted);
        }
        Host.Release();
        Assert.True(Game.Loaded("Map", 15));
        Assert.True(MapProgressController.CheckIsLevelCompleted(Scenes.Scene10));
        Game.NoExceptions();
    }

    [Fact]
    public void Scene12_EveryFireflyCaughtThenTheMapWhenPaid()
    {
        Game.Reset();
        Game.Level<Scene12>(Scenes.Scene12, level =>
        {
            level.effect = Game.Prefab("Spark");
            Game.Make("FollowPoints");
            Game.Make("bg1").AddComponent<SpriteRenderer>();
            for (int i = 1; i <= 3; i++) Game.Box<Transform>("Firefly" + i, null, -3 + 2 * i, 2);
        });
        // Recording the SKU_ADMOB purchase before the level ends lets it go to the map, where
        // Scene4 reaches the purchase screen.
        BillingManager.RecordPurchase(BillingManager.Products.SKU_ADMOB);
        Host.Run(2);
        for (int i = 1; i <= 3; i++)
        {
            // The finish message must not appear before the third firefly is tapped, and it must
            // appear one frame after.
            Assert.False(Game.Logged("Game finished"));
            Host.Tap(At("Firefly" + i).position);
        }
        Host.Step();
        Assert.True(Game.Logged("Game finished"));
        Assert.True(Game.Loaded("Map", 10));
        Assert.True(MapProgressController.CheckIsLevelCompleted(Scenes.Scene12));
        Game.NoExceptions();
    }

    [Theory]
    [InlineData(1)]
    [InlineData(0)]
    public void Scene14_EachDroppedSockHangsBesideItsPairAWrongHangerIsToldOff(int controlSwipe)
    {
        Game.Reset();
        PlayerPrefs.SetInt("controlSwipe", controlSwipe);
        Game.Clip("hp - 36", 0.3f);
        Game.Level<Scene14>(Scenes.Scene14, level =>
        {
            level.effectGood = Game.Prefab("Good");
            level.effectBad = Game.Prefab("Bad");
            level.winEffect = Game.Prefab("Win");
            Game.Make("WinEffectPos");
            Game.Make("WayPointDragon_1", null, 5, -2);
            for (int pair = 1; pair <= 2; pair++)
            {
                foreach (string side in new[] { "a", "b" })
                {
                    // Pair 1's socks lie at x -4 and -2, and pair 2's at x 0 and 2. Hanger 1 is at
                    // x -4 and hanger 2 at x 4, each with a place 0.3 to either side.
                    Scene14_Sock sock = Game.Box<Scene14_Sock>("Sock" + pair + side, null, pair * 4 - 8 + (side == "a" ? 0 : 2), -3);
                    sock.gameObject.AddComponent<Animator>();
                    sock.pairNumber = pair;
                    sock.primary = side == "a";
                }
                Transform hanger = Game.Box<Scene14_Hanger>("Hanger" + pair, null, pair * 8 - 12, 2).transform;
                Game.Make("Place1", hanger, hanger.position.x - 0.3f, 2.5f);
                Game.Make("Place2", hanger, hanger.position.x + 0.3f, 2.5f);
                Game.Make("EffectPos", hanger);
            }
        });
        // In drag mode the sock is dragged onto the hanger; in tap mode only the hanger is tapped
        // and the sock name goes unused.
        System.Action<string, string> hang = (sock, hanger) =>
        {
            if (controlSwipe == 0) Place(At(sock).position, At(hanger).position, true);
            else Host.Tap(At(hanger).position);
        };
        Assert.True(Host.RunUntil(() => Camera.main.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Zoom_IN"), 3));
        // Tapping a hanger before the zoom has settled, with no sock in play yet, must not play
        // the telling-off clip.
        Host.Tap(At("Hanger1").position);
        Assert.False(Game.Logged("Playing: hp - 36"));
        Host.Run(2);
        // Hanger2 is wrong for Sock1b, so the clip plays and the sock is left in state nowhere. On
        // its own hanger, each b sock ends up in Place2.
        hang("Sock1b", "Hanger2");
        Host.Run(1);
        Assert.True(Game.Logged("Playing: hp - 36"));
        Assert.Equal(SockState.nowhere, At("Sock1b").GetComponent<Scene14_Sock>().currentSockState);
        hang("Sock1b", "Hanger1");
        Host.Run(2);
        Assert.True(At("Sock1b").parent == At("Hanger1").Find("Place2"));
        hang("Sock2b", "Hanger2");
        Host.Run(2);
        Assert.True(At("Sock2b").parent == At("Hanger2").Find("Place2"));
        Assert.True(Game.Loaded("Map", 15));
        Assert.True(MapProgressController.CheckIsLevelCompleted(Scenes.Scene14));
        Game.NoExceptions();
    }

    [Theory]
    [InlineData(1)]
    [InlineData(0)]
    public void Scene16_StarsThenCakesOnPlatesThenTheEndingIsSet(int controlSwipe)
    {
        Game.Reset();
        PlayerPrefs.SetInt("controlSwipe", controlSwipe);
        PlayerPrefs.SetInt("Scene2Version", 1);
        Game.Level<Scene16>(Scenes.Scene16, level =>
        {
            level.effect = Game.Prefab("Stars");
            StarPoints();
            Game.Make("CakeBIG");
            Transform cakes = Game.Make("Cake2").transform;
            Transform plates = Game.Make("Plates").transform;
            for (int i = 1; i <= 5; i++)
            {
                Game.Box<Scene8_VaseChild>("Cake_" + i, cakes, -6 + 2 * i, 3).gameObject.AddComponent<SpriteRenderer>();
                Game.Box<Scene8_VaseParent>("CharPlate" + i, plates, -6 + 2 * i, -3.5f);
            }
            Frozen("Fox", 0);
        });
        // All six star points are tapped here, one more than Scene2 needs.
        TapStars(6);
        Host.Run(3);
        for (int i = 1; i <= 5; i++)
        {
            // Each Cake_i at x -6 + 2i is placed on CharPlate i directly below it, at y -3.5.
            Place(At("Cake_" + i).position, At("CharPlate" + i).position, controlSwipe == 0);
        }
        Host.Run(1);
        // A placed cake becomes a child of a plate and moves to that plate's exact position.
        Assert.StartsWith("CharPlate", At("Cake_1").parent.name);
        Assert.Equal(At("Cake_1").parent.position.ToString(), At("Cake_1").position.ToString());
        // Finishing sets Scene1Version to 1 and Scene2Version to 0 and loads Scene1, which then
        // plays its ending, as the Scene1 test shows.
        Assert.True(Game.Loaded("Scene1", 10));
        Assert.Equal(1, PlayerPrefs.GetInt("Scene1Version"));
        Assert.Equal(0, PlayerPrefs.GetInt("Scene2Version", -1));
        Assert.True(MapProgressController.CheckIsLevelCompleted(Scenes.Scene16));
        Game.NoExceptions();
    }
}
