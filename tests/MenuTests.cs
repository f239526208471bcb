/*
 * Checks the main menu and the objects kept between scenes by driving the program with commands
 * and reading scene indices, player data, UI state and the saved player file. The asserts show
 * scene 0 as the menu, 1 as the game and 2 as the editor. Player data is changed directly before
 * buttons are pressed, so each test sets up the progress it needs.
 */
using System.Linq;
using Scrpts;
using Scrpts.Game_Level;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void Job1_menu_buttons_open_the_scenes_and_exit_saves_the_player()
    {
        // NewGame resets LastLevel from 3 to 0 as it opens the game scene.
        PlayerData.LastLevel = 3;
        Run("click NewGame", "wait 3");
        Assert.Equal(1, Scene);
        Assert.Equal(0, PlayerData.LastLevel);

        // With level 2 unlocked and set as last, Continue opens the game at level 2.
        PlayerData.UnlockedLevels.Add(2);
        PlayerData.LastLevel = 2;
        Run("click Leave", "wait 3", "click Continue", "wait 5");
        Assert.Equal(1, Scene);
        Assert.Equal(2, GameLevel.GetLevelIndex());

        Run("click Leave", "wait 3", "click Editor", "wait 3");
        Assert.Equal(2, Scene);
        // Exit ends the session and writes the player file with LastLevel still 2.
        Run("click Leave", "wait 3", "click Exit");
        Assert.True(Session.Ended);
        Assert.Contains("\"LastLevel\":2", Data("Player/PlayerData.json"));
    }

    [Fact]
    public void Job2_an_open_panel_refuses_scene_buttons_until_escape_closes_it()
    {
        Run("click Settings");
        Assert.True(Find("SettingsPanel").activeSelf);
        // While the settings panel is open, NewGame leaves the program in scene 0. Escape closes
        // the panel, and the same click then loads the game.
        Run("click NewGame", "wait 3");
        Assert.Equal(0, Scene);
        Run("key Escape");
        Assert.False(Find("SettingsPanel").activeSelf);
        Run("click NewGame", "wait 3");
        Assert.Equal(1, Scene);
    }

    [Fact]
    public void Job3_a_chosen_tile_is_marked_alone_and_its_sprite_reaches_every_scene()
    {
        Run("click Settings", "click MenuBackgrounds/2", "click Fields/1");
        var tiles = Find("MenuBackgrounds").transform;
        // Only the chosen tile's Image is enabled, which marks it; the other two are off.
        Assert.Equal(new[] { false, false, true }, Enumerable.Range(0, 3).Select(i => tiles.GetChild(i).GetComponent<Image>().enabled));
        // After 50 frames the menu background shows MenuBackground2, and the game scene later
        // shows Field1, so both choices carry across a scene load.
        Run("wait 50");
        Assert.Equal("MenuBackground2", Image("Background").sprite.name);
        Run("key Escape", "click NewGame", "wait 50");
        Assert.Equal("Field1", Image("FieldsBackground").sprite.name);
    }

    [Fact]
    public void Job4_the_menu_laser_grows_to_the_star_which_turns_four_times_before_it_starts_over()
    {
        var line = Find("MenuLaser").GetComponent<LineRenderer>();
        var star = Find("MenuStar").transform;
        // After 20 frames the laser has two points, and its end lies between x 2.5 and 5.5 while
        // it grows.
        Run("wait 20");
        Assert.Equal(2, line.positionCount);
        Assert.InRange(line.GetPosition(1).x, 2.5f, 5.5f);

        int frames = 0;
        while (Mathf.RoundToInt(star.eulerAngles.z) == 30 && frames++ < 500) Run("wait 1");
        Assert.Equal(4, line.positionCount);
        Assert.Equal(10, line.GetPosition(3).x, 0.2);
        int spinning = 0;
        while (line.positionCount == 4 && spinning++ < 1000) Run("wait 1");
        Assert.InRange(spinning, 4 * 144 - 2, 4 * 144 + 2);
        Assert.Equal(2, line.positionCount);
        // The star ends back at 30 degrees, ready for the next round.
        Assert.InRange(star.eulerAngles.z, 29.9f, 30.1f);
    }

    [Fact]
    public void Job18_input_reaches_the_static_events_and_one_of_each_kept_object_survives_scene_loads()
    {
        string received = "";
        // The handlers are local lambdas, removed right after the input because static events
        // would otherwise keep them for later tests.
        InputManager.EscapeDelegate escape = () => received += "escape ";
        InputManager.ArrowsDelegate arrows = v => received += $"arrows {v.x} {v.y} ";
        InputManager.MouseWheelDelegate wheel = v => received += $"wheel {v} ";
        InputManager.DeleteDelegate delete = () => received += "delete";
        InputManager.OnEscape += escape;
        InputManager.OnArrows += arrows;
        InputManager.OnMouseWheel += wheel;
        InputManager.OnDelete += delete;
        Run("key Escape", "arrows -1 0", "wheel -120", "wheel 0", "wheel 3", "key Delete");
        InputManager.OnEscape -= escape;
        InputManager.OnArrows -= arrows;
        InputManager.OnMouseWheel -= wheel;
        InputManager.OnDelete -= delete;
        // Wheel amounts reach handlers as their sign: -120 gives -1, 0 stays 0 and 3 gives 1.
        Assert.Equal("escape arrows -1 0 wheel -1 wheel 0 wheel 1 delete", received);

        // After three scene loads there is one of each kept object, not one per visit to a scene.
        Run("click NewGame", "wait 3", "click Leave", "wait 3", "click Editor", "wait 3");
        Assert.Single(Object.FindObjectsOfType<InputManager>());
        Assert.Single(Object.FindObjectsOfType<Player>());
        Assert.Single(Object.FindObjectsOfType<MessageHandler>());
        Assert.Single(Object.FindObjectsOfType<SpriteSettings>());
    }

    [Fact]
    public void Job19_a_message_shows_a_tenth_of_a_second_a_character_and_replaces_the_one_shown()
    {
        // The 14-character first message would last 1.4 s, or 70 frames, but it is replaced after
        // 10 frames.
        MessageHandler.ShowMessage("A long message");
        Run("wait 10");
        MessageHandler.ShowMessage("Hello");
        Run("wait 1");
        var shown = GameObject.FindGameObjectsWithTag("Message");
        // Only one Message-tagged object exists, and it holds the new text two children down.
        Assert.Equal("Hello", Assert.Single(shown).transform.GetChild(0).GetChild(0).GetComponent<TMPro.TMP_Text>().text);
        // Hello lasts 5 × 0.1 s = 0.5 s, or 25 frames. It is still shown 21 frames after it was
        // sent and is gone by frame 31.
        Run("wait 20");
        Assert.Single(GameObject.FindGameObjectsWithTag("Message"));
        Run("wait 10");
        Assert.Empty(GameObject.FindGameObjectsWithTag("Message"));
    }
}
