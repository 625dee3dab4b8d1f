/*
 * Drives the in-game helper components through scenes built with Host.Scene. Each test calls
 * Game.Reset first, then loads its scene, advances time with Host.Run, Host.Step or Host.RunUntil,
 * and feeds taps and clicks. It then checks animator states, transforms, texture pixels and the
 * log. The two finger hint tests share Hints, which returns the scene's GameController so they can
 * call HelperStart and HelperStop.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HelperAndPanelTests
{
    [Fact]
    public void InGameMenuButton_OpensAndClosesTheMenuInTurn()
    {
        Game.Reset();
        // A stored value of 1 is expected to leave StaticParams.isMusic false after loading, so
        // the stored flag and the static one are inverse; the sound button test in the menu file
        // shows the same.
        PlayerPrefs.SetInt("isMusic", 1);
        Host.Scene("Level", () =>
        {
            GameObject buttons = Game.Make("Buttons");
            buttons.AddComponent<ButtonsInGame>();
            Game.Make("ButtonMenu", buttons.transform).AddComponent<Button>();
            Game.Make("Menu").AddComponent<Animator>();
        });
        Host.LoadScene("Level");
        Assert.False(StaticParams.isMusic);
        Animator menu = GameObject.Find("Menu").GetComponent<Animator>();
        // Each click moves the menu animator to the next state in turn: opened, closing, then
        // opened again.
        foreach (string state in new[] { "ButtonMenu", "ButtonMenu_exit", "ButtonMenu" })
        {
            Game.Click("ButtonMenu");
            Assert.True(menu.GetCurrentAnimatorStateInfo(0).IsName(state));
        }
    }

    [Fact]
    public void SmallCharacters_CrabWalksBetweenItsPointsOthersPlayOnClick()
    {
        Game.Reset();
        Host.Scene("Level", () =>
        {
            Game.Camera();
            foreach (CharacterType type in new[] { CharacterType.Crab, CharacterType.Fish })
            {
                // The crab is placed at x 0 and the fish at x 3, so the later taps at (0, -2) and
                // (3, -2) each land on one character.
                PlayerController pc = Game.Character("Character", PlayerType.other, type == CharacterType.Crab ? 0 : 3);
                pc.gameObject.AddComponent<BoxCollider2D>();
                pc.gameObject.AddComponent<SmallPlayersController>().CurrentCharacterType = type;
            }
            Game.Make("CrabWalkPos1", null, -2, -2);
            Game.Make("CrabWalkPos2", null, 1.5f, -2);
        });
        Host.LoadScene("Level");
        Host.Step();
        Transform crab = GameObject.Find("Crab").transform;
        // Tapping the crab at x 0 sends it to the second walk point at 1.5. Tapping it there sends
        // it back to -2, so it moves between the two points and does not return to its start.
        Host.Tap(new Vector3(0, -2));
        Host.Run(2);
        Assert.Equal(1.5f, crab.position.x);
        Host.Tap(new Vector3(1.5f, -2));
        Host.Run(2);
        Assert.Equal(-2f, crab.position.x);

        Host.Tap(new Vector3(3, -2));
        Assert.True(GameObject.Find("Fish").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("OnClick"));
        Game.NoExceptions();
    }

    [Fact]
    public void AnimalPanel_ShowsItemsOneByOneAndPointsAtTheTarget()
    {
        Game.Reset();
        Game.Clip("Button - Click", 0.2f);
        Host.Scene("Level", () =>
        {
            Game.Camera();
            GameObject panel = Game.Make("Panel_Animals");
            panel.AddComponent<Panel_Animals>();
            Transform items = Game.Make("Panel_AnimalsObj", panel.transform).transform;
            Game.Box<Panel_AnimalsItem>("OrangeFox", items, -2, 0).gameObject.AddComponent<Animator>();
            Game.Box<Panel_AnimalsItem>("GreenFrog", items, 2, 0).gameObject.AddComponent<Animator>();
        });
        Host.LoadScene("Level");
        Assert.False(GameObject.Find("OrangeFox"));
        Panel_Animals.instance.ShowHide(true, "OrangeFox");
        Animator fox = GameObject.Find("OrangeFox").GetComponent<Animator>();
        Animator frog = GameObject.Find("GreenFrog").GetComponent<Animator>();
        // The fox should be shown after 3.1 seconds while the frog is not, and the frog after
        // another 3, so items appear one at a time about three seconds apart.
        Host.Run(3.1f);
        Assert.True(fox.GetBool("Show"));
        Assert.False(frog.GetBool("Show"));
        Host.Run(3);
        Assert.True(frog.GetBool("Show"));
        // Once the items are shown, a finger should appear over the target named in ShowHide, the
        // fox at x -2, with its scale pulsing below 1.
        Assert.True(Host.RunUntil(() => GameObject.Find("Finger").transform.localScale.x < 1, 1));
        Assert.Equal(-2f, GameObject.Find("Finger").transform.position.x);

        Host.Tap(new Vector3(-2, 0));
        Assert.True(fox.GetBool("Pressed"));
        Assert.True(Game.Logged("Playing: Button - Click"));
        Assert.False(GameObject.Find("Finger"));
        Panel_Animals.instance.ShowHide(false, string.Empty);

        // Hiding the panel after 2 seconds, before the finger is due, must keep it from appearing
        // later. Helpers.Find also finds inactive objects, so even an inactive leftover finger
        // fails the check.
        Panel_Animals.instance.ShowHide(true, "OrangeFox");
        Host.Run(2);
        Panel_Animals.instance.ShowHide(false, string.Empty);
        Host.Run(6);
        Assert.False(Helpers.Find("Finger"));
        Game.NoExceptions();
    }

    [Fact]
    public void BasicPainting_TakesTheTargetBelowTheTopFortyRows()
    {
        Game.Reset();
        // Both textures are 2 by 50, with the original all red and the target all blue, so each
        // result pixel shows which source it came from.
        Texture2D original = new Texture2D(2, 50), target = new Texture2D(2, 50);
        for (int y = 0; y < 50; y++)
        {
            for (int x = 0; x < 2; x++)
            {
                original.SetPixel(x, y, new Color(1, 0, 0));
                target.SetPixel(x, y, new Color(0, 0, 1));
            }
        }
        Host.Scene("Paint", () =>
        {
            GameObject go = Game.Make("Picture");
            go.AddComponent<SpriteRenderer>();
            BasicPainting painting = go.AddComponent<BasicPainting>();
            painting.originalTexture = original;
            painting.targetTexture = target;
        });
        Host.LoadScene("Paint");
        Host.Step();
        Texture2D painted = GameObject.Find("Picture").GetComponent<SpriteRenderer>().material.mainTexture;
        // Texture rows count up from the bottom. Rows 0 to 9 (blue at y 9) come from the target
        // and rows 10 to 49 keep the original red, which is the area below the top forty rows.
        Assert.Equal(1, painted.GetPixel(1, 9).b);
        Assert.Equal(1, painted.GetPixel(1, 10).r);
        Assert.Equal(1, painted.GetPixel(0, 49).r);
    }

    static GameController Hints()
    {
        Host.Scene("Level", () =>
        {
            Game.Camera();
            Game.Make("Helpers").AddComponent<GameController>();
            Game.Make("Part", null, -3, -1);
            Game.Make("Firefly", null, 2, 2);
        });
        Host.LoadScene("Level");
        // Part sits at (-3, -1) and Firefly at (2, 2); the tests use them as a fixed target and as
        // a moving one.
        return Object.FindObjectOfType<GameController>();
    }

    [Fact]
    public void FingerHint_TapsTheTargetUntilATapAndIsRemovedOnStop()
    {
        Game.Reset();
        GameController game = Hints();
        game.HelperStart(HelperType.Tap, GameObject.Find("Part").transform);
        // The finger is due between 3.9 and 4.5 seconds after HelperStart. It then appears at the
        // target, and its scale is still below 1 a second later.
        Host.Run(3.9f);
        Assert.False(GameObject.Find("Finger"));
        Host.Run(0.6f);
        Transform finger = GameObject.Find("Finger").transform;
        Assert.Equal("(-3.0, -1.0, 0.0)", finger.position.ToString());
        Assert.True(finger.localScale.x < 1);
        Host.Run(1);
        Assert.True(finger.localScale.x < 1);

        // A tap anywhere, here at the origin, removes the finger. After HelperStop it must not
        // come back within five seconds.
        Host.Tap(new Vector3(0, 0));
        Assert.False(GameObject.Find("Finger"));
        game.HelperStop();
        Host.Run(5);
        Assert.False(GameObject.Find("Finger"));
        Game.NoExceptions();
    }

    [Fact]
    public void FingerHint_DragsFromThePartToThePlaceAndFollowsAMovingParent()
    {
        Game.Reset();
        GameController game = Hints();
        game.HelperStart(HelperType.DragNDrop, GameObject.Find("Part").transform, new Vector2(3, 1), 2);
        Host.Run(4.2f);
        Transform finger = GameObject.Find("Finger").transform;
        Assert.Equal("(-3.0, -1.0, 0.0)", finger.position.ToString());
        // On a drag from x -3 to x 3, the finger should be near the midpoint, x 0 to one decimal,
        // 1.1 seconds after it appears at the part. After another 1.1 seconds it should be at the
        // place (3, 1).
        Host.Run(1.1f);
        Assert.Equal(0f, finger.position.x, 1);
        Host.Run(1.1f);
        Assert.Equal("(3.0, 1.0, 0.0)", finger.position.ToString());

        Transform firefly = GameObject.Find("Firefly").transform;
        // The firefly is also passed as the third argument. After the firefly moves to (-1, 3),
        // the finger should be there after a single frame.
        game.HelperStart(HelperType.Tap, firefly, firefly);
        Host.Run(4.5f);
        firefly.position = new Vector3(-1, 3);
        Host.Step();
        Assert.Equal("(-1.0, 3.0, 0.0)", GameObject.Find("Finger").transform.position.ToString());
        Game.NoExceptions();
    }
}
