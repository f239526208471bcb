/*
 * Drives the level editor with text commands and checks the pieces, on-screen values and saved
 * JSON that result. Most tests first call PlaceMirror, which drops a piece from the second spawner
 * slot onto Grid/5/5 and clicks it, so that later wheel, arrow, Delete and button input acts on
 * that piece. Leaving the editor or switching levels writes the level files, which Data then reads
 * back.
 */
using System.Linq;
using Scrpts;
using Scrpts.Game_Level;
using UnityEngine;
using Xunit;

public class EditorTests : GameTest
{
    /// <summary>
    /// Reads a piece's world z angle in degrees, the only angle the turn asserts compare.
    /// </summary>
    static float Turn(string piece) => Find(piece).transform.eulerAngles.z;

    /// <summary>
    /// Waits after opening the editor and after the drop before clicking the dropped piece,
    /// Grid/5/5/0, so the later commands act on it.
    /// </summary>
    void PlaceMirror() => Run("click Editor", "wait 5", "drag Spawners/0/1 Grid/5/5", "wait 3", "click Grid/5/5/0", "wait 2");

    [Fact]
    public void Job12_spawners_place_new_pieces_and_stay_and_the_game_plays_what_the_editor_wrote()
    {
        Run("click Editor", "wait 5", "drag Spawners/0/1 Grid/3/3", "drag Spawners/0/2 Backpack/0/2", "drag Spawners/0/0 Shop/0/2", "wait 3");
        // The spawner cells are checked as well: taking a piece from a spawner leaves the
        // spawner's own piece in place.
        Assert.True(new[] { "Spawners/0/0", "Spawners/0/1", "Spawners/0/2", "Grid/3/3", "Backpack/0/2", "Shop/0/2" }.All(HasPiece));

        // Opening another level from the editor writes level 0's grid and inventory files, which
        // the next two asserts read.
        Run("click LevelButtons/ButtonPage0/Buttons/0/1", "wait 5");
        Assert.Contains("\"ObjectType\":0", Data("Editor_Grid/Editor_GridLevelData_0.json"));
        Assert.Contains("\"ObjectType\":1", Data("Editor_Inventory/Editor_InventoryLevelData_0.json"));
        // New Game opens level 0, so finding the three pieces again shows the game built the level
        // from what the editor wrote.
        Run("click Leave", "wait 3", "click NewGame", "wait 10");
        Assert.True(new[] { "Grid/3/3", "Backpack/0/2", "Shop/0/2" }.All(HasPiece));
    }

    [Fact]
    public void Job13_the_wheel_turns_the_chosen_piece_by_the_step_of_the_degree_type_which_wraps()
    {
        PlaceMirror();
        Assert.Equal("0", Text("Rotation"));
        // The degree step starts at 0, so one wheel notch leaves the turn at 0.
        Run("wheel 1");
        Assert.Equal(0, Turn("Grid/5/5/0"), 2);
        // DegreesUp moves to the 22.5 step, and one notch then turns the piece by 22.5 degrees.
        Run("click DegreesUp", "wheel 1");
        Assert.Equal("22.5", Text("Rotation"));
        Assert.Equal(22.5, Turn("Grid/5/5/0"), 2);
        // The notch back returns the turn to 0. At the next step, 26.6, two notches are expected
        // to give a turn of 45.
        Run("wheel -1", "click DegreesUp", "wheel 1", "wheel 1");
        Assert.Equal("26.6", Text("Rotation"));
        Assert.Equal(45, Turn("Grid/5/5/0"), 2);
        // The step after that is 45, so one more notch takes the turn from 45 to 90.
        Run("click DegreesUp", "wheel 1");
        Assert.Equal(90, Turn("Grid/5/5/0"), 2);
        // Past the last step the type wraps to 0, and DegreesDown from 0 wraps back to 45, so the
        // steps 0, 22.5, 26.6 and 45 form a ring.
        Run("click DegreesUp");
        Assert.Equal("0", Text("Rotation"));
        Run("click DegreesDown");
        Assert.Equal("45", Text("Rotation"));
    }

    [Fact]
    public void Job14_arrows_move_the_chosen_piece_with_its_data_and_delete_removes_both()
    {
        PlaceMirror();
        // RewardUp sets the reward to 10. Arrows 1 0 raises the second path index by one and
        // arrows 0 1 lowers the first, taking Grid/5/5 to Grid/4/6.
        Run("click RewardUp", "arrows 1 0", "wait 6", "arrows 0 1", "wait 6");
        Assert.False(HasPiece("Grid/5/5"));
        Assert.True(HasPiece("Grid/4/6"));
        // The reward moves with the piece. The position is given as (6, 4), the reverse of the
        // order in the Grid/4/6 path.
        Assert.Equal(10, GameLevel.GetObjectPointsReward(new Vector2Int(6, 4), true, false, false));

        // Delete removes the stored reward as well as the piece. After leaving, no ObjectType 0
        // entry is left in the saved grid.
        Run("key Delete", "wait 3");
        Assert.False(HasPiece("Grid/4/6"));
        Assert.Equal(0, GameLevel.GetObjectPointsReward(new Vector2Int(6, 4), true, false, false));
        Run("click Leave", "wait 3");
        Assert.DoesNotContain("\"ObjectType\":0", Data("Editor_Grid/Editor_GridLevelData_0.json"));
    }

    [Fact]
    public void Job15_price_and_reward_buttons_step_by_ten_and_are_stored_in_the_level()
    {
        PlaceMirror();
        // Two PriceUp and one PriceDown give 10, and three RewardUp give 30, so each press moves a
        // value by ten.
        Run("click PriceUp", "click PriceUp", "click PriceDown", "click RewardUp", "click RewardUp", "click RewardUp");
        Assert.Equal(new[] { "10", "30" }, new[] { Text("Price"), Text("Reward") });
        Run("click Leave", "wait 3");
        // Reward and price are saved on the piece's entry, reward first.
        Assert.Contains("\"PointsReward\":30,\"PointsPriceValue\":10", Data("Editor_Grid/Editor_GridLevelData_0.json"));
    }

    [Fact]
    public void Job16_trophy_thresholds_refuse_zero_are_shown_and_read_back_after_saving()
    {
        // One GoldDown shows 140. MakeLevel's eight presses reach 70, so gold starts at 150 and
        // moves by 10 per press.
        Run("click Editor", "wait 8", "click GoldDown");
        // Played levels show bronze at 50, so four presses reach 10; the fifth, which would give
        // 0, is refused.
        for (int i = 0; i < 5; i++) Run("click BronzeDown");
        Assert.Equal(new[] { "140", "100", "10" }, new[] { Text("Gold"), Text("Silver"), Text("Bronze") });
        // Leaving and reopening the editor reads the three thresholds back from the saved level.
        Run("click Leave", "wait 3", "click Editor", "wait 8");
        Assert.Equal(new[] { "140", "100", "10" }, new[] { Text("Gold"), Text("Silver"), Text("Bronze") });
    }

    [Fact]
    public void Job17_grids_build_and_rebuild_and_a_drop_lights_its_cell_until_a_cell_is_pressed()
    {
        Run("click Editor", "wait 5");
        var backpack = Find("Backpack").GetComponent<GameGridControler>();
        // The backpack starts as 4 rows of 6 cells. Setting GridSize to (3, 2) rebuilds it within
        // two frames as 2 rows of 3, so x counts cells per row and y counts rows.
        Assert.Equal(4, backpack.GridContainer.childCount);
        Assert.Equal(6, backpack.GridContainer.GetChild(0).childCount);
        backpack.GridSize = new Vector2Int(3, 2);
        Run("wait 2");
        Assert.Equal(2, backpack.GridContainer.childCount);
        Assert.Equal(3, backpack.GridContainer.GetChild(1).childCount);

        Run("drag Spawners/0/1 Grid/5/5", "drag Spawners/0/1 Grid/6/6");
        // Of two drops only the latest lights its image. Pressing that cell turns the light off.
        Assert.Equal((false, true), (Image("Grid/5/5/0").enabled, Image("Grid/6/6/0").enabled));
        Run("click Grid/6/6");
        Assert.Equal((false, false), (Image("Grid/5/5/0").enabled, Image("Grid/6/6/0").enabled));
    }
}
