/*
 * Plays level 0, either as MakeLevel built it or as the game starts without it, and checks how
 * pieces, the beam, points, trophies, level buttons and tutorials behave. Most tests call
 * PlayLevel first. Results are read from the scene, from PlayerData and from the JSON files that
 * leaving the level writes.
 */
using System.Linq;
using Scrpts.Game_Level;
using UnityEngine;
using Xunit;

public class PlayTests : GameTest
{
    /// <summary>
    /// Lists a line's points as (x, y) with at most two decimals, so a whole beam path compares as
    /// one string.
    /// </summary>
    static string Line(string path)
    {
        var line = Find(path).GetComponent<LineRenderer>();
        return string.Join(" ", Enumerable.Range(0, line.positionCount).Select(i => $"({line.GetPosition(i).x:0.##}, {line.GetPosition(i).y:0.##})"));
    }

    [Fact]
    public void Job5_level_buttons_show_progress_open_unlocked_levels_and_switch_pages()
    {
        Run("click NewGame", "wait 3");
        // Levels 1, 2 and 24 are unlocked and level 0 is completed by hand after the game scene is
        // open.
        PlayerData.UnlockedLevels.AddRange(new[] { 1, 2, 24 });
        PlayerData.CompletedLevels.Add(0);
        // Button 4 belongs to a level that is still locked, so the open level stays 0.
        Run("click LevelButtons/ButtonPage0/Buttons/0/4", "wait 3");
        Assert.Equal(0, GameLevel.GetLevelIndex());

        Run("click LevelButtons/ButtonPage0/Buttons/0/1", "wait 5");
        Assert.Equal(1, GameLevel.GetLevelIndex());
        // Switching away from level 0 writes its grid file.
        Assert.True(System.IO.File.Exists(System.IO.Path.Combine(Folder, "Data/Grid/GridLevelData_0.json")));
        var colours = Enumerable.Range(0, 4).Select(i => Find($"LevelButtons/ButtonPage0/Buttons/0/{i}/0").GetComponent<TMPro.TMP_Text>());
        // Labels count from 1. The colours match level 0 completed, level 1 now open, level 2
        // unlocked and level 3 locked.
        Assert.Equal(new[] { "1", "2", "3", "4" }, colours.Select(t => t.text));
        Assert.Equal(new[] { Color.green, Color.white, Color.yellow, Color.red }, colours.Select(t => t.color));

        Run("click NextPage", "wait 3");
        Assert.False(Find("ButtonPage0").activeSelf);
        // The first button on page 1 opens level 24, which puts 24 levels on page 0.
        Run("click LevelButtons/ButtonPage1/Buttons/0/0", "wait 5");
        Assert.Equal(24, GameLevel.GetLevelIndex());
        // With two pages, NextPage from page 1 wraps to page 0, and PreviousPage from page 0 wraps
        // to page 1.
        Run("click NextPage");
        Assert.True(Find("ButtonPage0").activeSelf);
        Run("click PreviousPage");
        Assert.True(Find("ButtonPage1").activeSelf);
    }

    [Fact]
    public void Job6_a_level_is_built_from_its_files_and_its_tutorial_opens()
    {
        PlayLevel();
        foreach (var cell in new[] { "Grid/10/2", "Grid/10/8", "Grid/14/8", "Grid/17/8", "Backpack/0/0", "Shop/0/0" })
            Assert.True(HasPiece(cell), cell);
        // The 45-degree turn set in the editor is read back from the files.
        Assert.Equal(45, Find("Grid/10/8/0").transform.eulerAngles.z, 2);
        Assert.True(Find("Tutorial").activeSelf);
        Assert.Equal("Tutorial1-1", Image("Tutorial").sprite.name);
    }

    [Fact]
    public void Job7_the_beam_lights_mirrors_and_stars_whose_rewards_unlock_and_complete_the_level()
    {
        PlayLevel();
        // The beam runs six units right, from column 2 to the mirror at column 8 at one unit per
        // column, and then turns down.
        Assert.Equal("(13.11, 15) (19.11, 15) (19.11, 4.5)", Line("Grid/10/2/0/0"));
        // A lit star hides its own image and turns its child.
        Assert.Equal(0, Image("Grid/14/8/0").color.a);
        Assert.NotEqual(0, Find("Grid/14/8/0/0").transform.eulerAngles.z);
        // The balance of 70 is the rewards 20 + 30 + 20 of the lit mirror and stars, which meets
        // the gold threshold lowered to 70. Level 1 is then unlocked and level 0 completed.
        Assert.Equal("70", Text("Balance"));
        Assert.Equal(new[] { "70", "100", "50" }, new[] { "GoldTrophy", "SilverTrophy", "BronzeTrophy" }.Select(Text));
        Assert.Equal(1, Image("RedStarImage").color.a);
        Assert.Contains(1, PlayerData.UnlockedLevels);
        Assert.Contains(0, PlayerData.CompletedLevels);

        Run("drag Backpack/0/0 Grid/10/5", "wait 10");
        // The backpack mirror at column 5 sends the beam back left, so the other mirror and the
        // stars lose light. The balance falls to 0, and the unlock and completion are taken back.
        Assert.Equal("(13.11, 15) (16.11, 15) (10.61, 15)", Line("Grid/10/2/0/0"));
        Assert.Equal("0", Text("Balance"));
        Assert.Equal(1, Image("Grid/14/8/0").color.a);
        Assert.DoesNotContain(1, PlayerData.UnlockedLevels);
        Assert.DoesNotContain(0, PlayerData.CompletedLevels);
    }

    [Fact]
    public void Job8_pieces_move_from_the_backpack_and_between_cells_editor_pieces_stay_and_shop_pieces_are_bought()
    {
        PlayLevel();
        // A backpack piece can't be dropped into the shop, so it stays.
        Run("drag Backpack/0/0 Shop/1/1", "wait 3");
        Assert.True(HasPiece("Backpack/0/0"));
        Run("drag Backpack/0/0 Grid/2/2", "wait 3", "drag Grid/2/2 Grid/3/3", "wait 3");
        Assert.False(HasPiece("Backpack/0/0") || HasPiece("Grid/2/2"));
        Assert.True(HasPiece("Grid/3/3"));

        // The laser placed by the editor can't be moved.
        Run("drag Grid/10/2 Grid/4/4", "wait 3");
        Assert.True(HasPiece("Grid/10/2"));
        Assert.False(HasPiece("Grid/4/4"));

        // Buying places a copy and leaves the shop piece, and the balance falls by the price: 70 -
        // 10 = 60.
        Run("drag Shop/0/0 Grid/5/5", "wait 3");
        Assert.True(HasPiece("Grid/5/5") && HasPiece("Shop/0/0"));
        Assert.Equal(60, GameLevel.GetPointsBalance(0));

        // Moving a piece within the shop is refused.
        Run("drag Shop/0/0 Shop/1/1", "wait 3");
        Assert.False(HasPiece("Shop/1/1"));
        Assert.True(HasPiece("Shop/0/0"));

        Run("click Leave", "wait 3");
        var grid = Data("Grid/GridLevelData_0.json");
        // The saved grid holds six pieces: the four from the editor plus Grid/3/3 and the bought
        // Grid/5/5. Counting only parts that begin with 0, 1 or 2 skips the text before the first
        // key.
        Assert.Equal(6, grid.Split("\"ObjectType\":").Count(c => c.StartsWith("0") || c.StartsWith("1") || c.StartsWith("2")));
    }

    [Fact]
    public void Job9_reset_reads_the_level_again_from_its_files()
    {
        PlayLevel();
        // Reset rebuilds the level from its files, so the moved piece returns to the backpack.
        Run("drag Backpack/0/0 Grid/2/2", "wait 3", "click Reset", "wait 10");
        Assert.True(HasPiece("Backpack/0/0"));
        Assert.False(HasPiece("Grid/2/2"));
    }

    [Fact]
    public void Job10_the_tutorial_turns_pages_with_the_arrows_and_closes_past_the_last_or_on_escape()
    {
        // Even without MakeLevel, level 0 shows its tutorial. The right and left arrows turn its
        // pages, and Escape closes it.
        Run("click NewGame", "wait 5");
        Assert.Equal("Tutorial1-1", Image("Tutorial").sprite.name);
        Run("arrows 1 0");
        Assert.Equal("Tutorial1-2", Image("Tutorial").sprite.name);
        Run("arrows -1 0");
        Assert.Equal("Tutorial1-1", Image("Tutorial").sprite.name);
        Run("key Escape");
        Assert.False(Find("Tutorial").activeSelf);

        PlayerData.UnlockedLevels.Add(1);
        Run("click LevelButtons/ButtonPage0/Buttons/0/1", "wait 5");
        Assert.Equal("Tutorial2-1", Image("Tutorial").sprite.name);
        // Level 1's tutorial closes on the second right arrow, past its last page, so it has two
        // pages.
        Run("arrows 1 0", "arrows 1 0");
        Assert.False(Find("Tutorial").activeSelf);
    }

    [Fact]
    public void Job11_leave_keeps_the_level_in_its_files_and_the_progress_across_runs()
    {
        PlayLevel();
        Run("click Leave", "wait 3");
        Assert.Equal(0, Scene);
        // Leaving writes the level data, including the lowered gold threshold, and the grid file.
        Assert.Contains("\"pointsRequiredToGoldenTrophy\":70", Data("LevelData/LevelData_0.json"));
        Assert.Contains("\"MirrorType\":0", Data("Grid/GridLevelData_0.json"));

        // A new session in the same folder reads the progress back from the player file.
        Restart();
        Assert.Contains(1, PlayerData.UnlockedLevels);
        Assert.Contains(0, PlayerData.CompletedLevels);
        Assert.Equal(0, PlayerData.LastLevel);
    }
}
