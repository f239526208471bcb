/*
 * Drives the game through scripted UI steps and direct calls, then checks its rules against the
 * outcome. The rules covered are: which panels accept drops from each source type, how rotation
 * steps land on fixed angles, how a laser beam reflects, passes and stops, how trophy thresholds
 * unlock and complete levels, shop purchases over the balance, the zero floor on prices and
 * rewards, where level data is read from, and how the phone validator formats input.
 */
using System.Linq;
using Scrpts.Game_Level;
using Scrpts.UI;
using Scrpts.UI.Drag___Drop_System;
using TMPro;
using UnityEngine;
using Xunit;
using Type = Scrpts.UI.Drag___Drop_System.Type;

public class RuleTests : GameTest
{
    /// <summary>
    /// Asks the panel's PanelUIExtension whether it accepts a drop from each source type, in the
    /// order None, Shop, Backpack, GameGrid, EditorSpawner. So {false, false, false, false, true}
    /// reads as: only editor spawners may drop here.
    /// </summary>
    static bool[] Drops(string panel) => new[] { Type.None, Type.Shop, Type.Backpack, Type.GameGrid, Type.EditorSpawner }
        .Select(Find(panel).GetComponent<PanelUIExtension>().CanDropObject).ToArray();

    [Fact]
    public void Panels_take_drops_by_type_and_the_shop_only_in_the_editor()
    {
        Run("click NewGame", "wait 3");
        Assert.Equal(new[] { true, true, true, true, true }, Drops("Grid/0/0"));
        Assert.Equal(new[] { true, true, true, true, true }, Drops("Backpack/0/0"));
        // In a normal game a shop cell accepts only editor spawners, while grid and backpack cells
        // accept every source.
        Assert.Equal(new[] { false, false, false, false, true }, Drops("Shop/0/0"));
        Run("click Leave", "wait 3", "click Editor", "wait 3");
        // In the editor the shop cell opens to every source, and the spawner palette refuses all
        // of them.
        Assert.Equal(new[] { true, true, true, true, true }, Drops("Shop/0/0"));
        Assert.Equal(new[] { false, false, false, false, false }, Drops("Spawners/0/0"));
    }

    [Fact]
    public void Rotation_steps_stop_on_the_angle_table_from_any_angle()
    {
        // Places a spawned piece on grid cell 5,5 and selects it, so the degree buttons and the
        // wheel turn that piece.
        Run("click Editor", "wait 5", "drag Spawners/0/1 Grid/5/5", "wait 3", "click Grid/5/5/0", "wait 2");
        // eulerAngles.z lies in 0..360, so a turn below zero reads as its wrap, such as 333.43 for
        // -26.57.
        float Turn() => Find("Grid/5/5/0").transform.eulerAngles.z;
        Run("click DegreesUp", "click DegreesUp", "wheel 1", "wheel -1");
        Assert.Equal(0, Turn(), 2);
        Run("wheel 1", "click DegreesDown", "wheel 1");
        Assert.Equal(45, Turn(), 2);
        Run("click DegreesUp", "wheel 1");
        Assert.Equal(63.43, Turn(), 2);
        // From 63.43, two steps down pass 45 and land on 26.57.
        Run("wheel -1", "wheel -1");
        Assert.Equal(26.57, Turn(), 2);
        // Two more steps pass 0 and reach 333.43, which is -26.57 wrapped.
        Run("wheel -1", "wheel -1");
        Assert.Equal(333.43, Turn(), 2);
    }

    [Fact]
    public void The_beam_reflects_off_grid_mirrors_snaps_to_the_table_passes_stars_and_stops_at_walls()
    {
        // Builds a bare object carrying the component and a BoxCollider2D of the given size,
        // rotated by angle about z.
        T Piece<T>(Vector3 position, float angle, Vector2 size) where T : MonoBehaviour
        {
            var go = new GameObject(typeof(T).Name, typeof(T), typeof(BoxCollider2D));
            go.transform.position = position;
            go.transform.eulerAngles = new Vector3(0, 0, angle);
            go.GetComponent<BoxCollider2D>().size = size;
            return go.GetComponent<T>();
        }
        var mirror = Piece<MirrorSystem>(new Vector3(5, 0), 30, new Vector2(0.1f, 1));
        mirror.IsOnGrid = true;
        var star = Piece<StarSystem>(new Vector3(2, 0), 0, new Vector2(0.5f, 0.5f));
        star.IsOnGrid = true;
        // This mirror is never flagged IsOnGrid, and the beam passes it: the first bend is at x 5,
        // not at x 3.
        Piece<MirrorSystem>(new Vector3(3, 0), 90, new Vector2(0.1f, 1));
        // A wall 40 wide and 1 thick centred at y -10 has its top face at y -9.5, where the beam
        // is expected to end.
        Piece<NonReflectiveObject>(new Vector3(0, -10), 0, new Vector2(40, 1));

        var data = new GameObject("Laser").AddComponent<LineRenderer>().StartCalculateNewReflect(new Vector3(0.5f, 0), new Vector3(1, 0), 40);
        var points = data.GetSortedPoints();
        // Three points in all: the start, the hit on the mirror and the hit on the wall. The star
        // at x 2 adds no point.
        Assert.Equal(3, points.Length);
        Assert.Equal((5f, 0f), (points[1].x, points[1].y));
        var direction = ((Vector2)(points[2] - points[1])).normalized;
        // The mirror's long side lies at 120 degrees, so an exact reflection of a +x beam would
        // head at 240. atan2 returns -116.57 here, and adding 360 gives the asserted 243.43.
        Assert.Equal(243.43, System.Math.Atan2(direction.y, direction.x) * 180 / System.Math.PI + 360, 1);
        Assert.Equal(-9.5f, points[2].y, 3);
        // Only the on-grid mirror and the star are recorded, each exactly once.
        Assert.Same(mirror, Assert.Single(data.mirrors).Item1);
        Assert.Same(star, Assert.Single(data.stars).Item1);

        // Struck 0.4 off its centre, a mirror is left once; sent back and forth, a beam stops at 100 elements.
        Piece<MirrorSystem>(new Vector3(3, 20.4f), 0, new Vector2(0.1f, 1)).IsOnGrid = true;
        // The mirror spans y 19.9 to 20.9, so a beam at y 20 hits it 0.4 below its centre. The
        // beam returns from x 3 to x -37, a segment of 40 units.
        var offCentre = new GameObject("Laser").AddComponent<LineRenderer>().StartCalculateNewReflect(new Vector3(0.5f, 20), new Vector3(1, 0), 40);
        Assert.Equal("(3.0, 20.0) (-37.0, 20.0)", string.Join(" ", offCentre.GetSortedPoints().Skip(1).Select(p => $"({p.x:0.0}, {p.y:0.0})")));
        Piece<MirrorSystem>(new Vector3(-3, 40), 0, new Vector2(0.1f, 1)).IsOnGrid = true;
        Piece<MirrorSystem>(new Vector3(3, 40), 0, new Vector2(0.1f, 1)).IsOnGrid = true;
        // The beam starts at x 0 between two facing upright mirrors, so nothing but the element
        // cap ends it.
        Assert.Equal(100, new GameObject("Laser").AddComponent<LineRenderer>().StartCalculateNewReflect(new Vector3(0, 40), new Vector3(1, 0), 40).DataSize);
    }

    [Fact]
    public void The_next_level_unlocks_at_bronze_and_the_level_completes_at_gold_both_undone_below()
    {
        PlayLevel();
        // Stopping the hit at cell 8,17 leaves a balance of 50. That unlocks level 1 but does not
        // complete level 0.
        GameLevel.OnStopHitObject(new Vector2Int(8, 17));
        Assert.Equal(50, GameLevel.GetPointsBalance(0));
        Assert.Contains(1, PlayerData.UnlockedLevels);
        Assert.DoesNotContain(0, PlayerData.CompletedLevels);
        // Stopping a second hit drops the score below the unlock point, and level 1 is locked
        // again.
        GameLevel.OnStopHitObject(new Vector2Int(8, 14));
        Assert.DoesNotContain(1, PlayerData.UnlockedLevels);
        GameLevel.OnStartHitObject(new Vector2Int(8, 17));
        // Restarting both hits raises the score far enough to mark level 0 completed.
        GameLevel.OnStartHitObject(new Vector2Int(8, 14));
        Assert.Contains(0, PlayerData.CompletedLevels);
    }

    [Fact]
    public void A_shop_piece_over_the_balance_vanishes_and_costs_nothing()
    {
        PlayLevel();
        // After these steps the balance is 0, so the shop piece dropped on grid 5,5 is refused. It
        // stays in the shop, and the balance is untouched.
        Run("drag Backpack/0/0 Grid/10/5", "wait 10", "drag Shop/0/0 Grid/5/5", "wait 3");
        Assert.False(HasPiece("Grid/5/5"));
        Assert.True(HasPiece("Shop/0/0"));
        Assert.Equal(0, GameLevel.GetPointsBalance(0));
    }

    [Fact]
    public void Price_and_reward_never_go_below_zero_for_lasers_mirrors_and_stars()
    {
        Run("click Editor", "wait 5", "drag Spawners/0/0 Grid/5/2", "drag Spawners/0/1 Grid/5/5", "drag Spawners/0/2 Grid/5/8", "wait 3");
        // x is the row part of each path and matches the Vector2Int(x, 5) used to query GameLevel.
        foreach (var (piece, x) in new[] { ("Grid/5/2/0", 2), ("Grid/5/5/0", 5), ("Grid/5/8/0", 8) })
        {
            // Two RewardDown clicks follow a single RewardUp, so the reward would pass below its
            // start unless it were held at zero. The price gets only a PriceDown.
            Run($"click {piece}", "wait 2", "click RewardUp", "click RewardDown", "click RewardDown", "click PriceDown", "click RewardUp");
            Assert.Equal(new[] { "0", "10" }, new[] { Text("Price"), Text("Reward") });
            // GameLevel reports the same reward for the cell that the Reward text shows.
            Assert.Equal(10, GameLevel.GetObjectPointsReward(new Vector2Int(x, 5), true, false, false));
        }
    }

    [Fact]
    public void A_level_is_read_from_the_players_copy_then_the_editors_then_defaults()
    {
        // One GoldDown in the editor, followed by Leave, leaves 140 as level 0's stored gold
        // threshold.
        Run("click Editor", "wait 8", "click GoldDown", "click Leave", "wait 3");
        Assert.Equal(140, GameLevelHandler.ReadData(0, false).properties.pointsRequiredToGoldenTrophy);

        var player = new GameLevelData();
        player.properties.pointsRequiredToGoldenTrophy = 120;
        player.gridData.Rows[1].Cells[1].ObjectType = ObjectType.Laser;
        // Saving a player copy of level 0 makes reads with false return it, grid included.
        new[] { player }.SaveData(0);
        Assert.Equal(120, GameLevelHandler.ReadData(0, false).properties.pointsRequiredToGoldenTrophy);
        Assert.Equal(ObjectType.Laser, GameLevelHandler.ReadData(0, false).gridData.Rows[1].Cells[1].ObjectType);
        // Passing true skips the player copy and returns the editor's 140.
        Assert.Equal(140, GameLevelHandler.ReadData(0, true).properties.pointsRequiredToGoldenTrophy);
        // Level 5 has no saved copy, so its default of 150 is returned.
        Assert.Equal(150, GameLevelHandler.ReadData(5, false).properties.pointsRequiredToGoldenTrophy);
    }

    [Fact]
    public void The_phone_validator_restores_separators_and_refuses_past_the_last_digit_or_a_letter()
    {
        var validator = ScriptableObject.CreateInstance<TMP_PhoneNumberValidator>();
        // Feeds one character at position 0. A result of 0 counts as refused; otherwise the text,
        // as changed through ref, is returned.
        string Type(string text, char ch)
        {
            int pos = 0;
            return validator.Validate(ref text, ref pos, ch) == 0 ? "refused " + text : text;
        }
        // A missing ") " is restored before the new digit.
        Assert.Equal("(123) 4", Type("(123", '4'));
        Assert.Equal("(123) 4", Type("(123)", '4'));
        // The dash after the first six digits is inserted.
        Assert.Equal("(123) 456-7", Type("(123) 456", '7'));
        // After the tenth digit another digit is not added, and the text comes back unchanged.
        Assert.Equal("(123) 456-7890", Type("(123) 456-7890", '1'));
        Assert.Equal("refused (12", Type("(12", 'x'));
    }
}
