/*
 * Runs the sample scenes, set up through the samples flag in the base constructor, and checks
 * their behaviour. The checks cover a dropdown result message, the digit and phone validators, a
 * toggle driving an animator, how LaserSegment colours a material, and saving then reading back
 * all levels.
 */
using System.Linq;
using Scrpts.Game_Level;
using UnityEngine;
using Xunit;

public class SampleTests : GameTest
{
    public SampleTests() : base(samples: true)
    {
    }

    [Fact]
    public void Job20_samples_dropdown_validators_toggle_and_laser_segment()
    {
        // Pressing Show before any choice gives the error text.
        Run("click Show");
        Assert.Equal("Error: Please make a selection", Text("Result"));
        Run("choose Dropdown 2", "choose DropdownPlaceholder 1", "click Show");
        Assert.Equal("Selected values:\n2 - 1", Text("Result"));

        // Letters and spaces are dropped from Digits, and ten digits in Phone come out fully
        // formatted.
        Run("type Digits a1 b2", "type Phone 1234567890");
        Assert.Equal("12", Find("Digits").GetComponent<TMPro.TMP_InputField>().text);
        Assert.Equal("(123) 456-7890", Find("Phone").GetComponent<TMPro.TMP_InputField>().text);

        // Turning the toggle on sets the animator's "On" bool.
        Run("toggle Toggle on");
        Assert.True(Find("Animated").GetComponent<Animator>().GetBool("On"));

        var segment = new GameObject("Segment", typeof(MeshRenderer)).AddComponent<LaserSegment>();
        var shared = new Material { color = Color.white };
        // The shared material stays white. The renderer's own material turns blue, with emission
        // enabled and coloured blue.
        segment.ApplyColor(Color.blue, shared);
        var material = segment.GetComponent<MeshRenderer>().material;
        Assert.NotSame(shared, material);
        Assert.Equal((Color.blue, Color.white), (material.color, shared.color));
        Assert.True(material.IsKeywordEnabled("_EMISSION"));
        Assert.Equal(Color.blue, material.GetColor("_EmissionColor"));
    }

    [Fact]
    public void Job21_every_level_is_saved_and_read_back_at_once()
    {
        var levels = Enumerable.Range(0, 3).Select(_ => new GameLevelData()).ToArray();
        levels[2].gridData.Rows[4].Cells[7] = new CellData
        {
            ObjectType = ObjectType.Mirror,
            MirrorObject = new MirrorData { Position = new Vector2Int(7, 4), WorldPosition = new Vector3(1, 2), PointsReward = 30 },
        };
        levels[1].shopData.Rows[0].Cells[1].ObjectType = ObjectType.Star;
        // SaveData writes the three levels, with their grid, inventory and shop data, into files
        // under Data.
        levels.SaveData();
        // ReadData counts half the files of a folder as levels: in Unity each file has its .meta beside it.
        foreach (var folder in new[] { "Grid", "Inventory", "Shop" })
            foreach (var file in System.IO.Directory.GetFiles($"Data/{folder}"))
                System.IO.File.WriteAllText(file + ".meta", "");

        var read = GameLevelHandler.ReadData();
        // ReadData returns 1000 levels although only three were saved. The saved cells come back
        // intact, and level 0's inventory cells default to None.
        Assert.Equal(1000, read.Length);
        Assert.Equal(30, read[2].gridData.Rows[4].Cells[7].MirrorObject.PointsReward);
        Assert.Equal(ObjectType.Star, read[1].shopData.Rows[0].Cells[1].ObjectType);
        Assert.Equal(ObjectType.None, read[0].inventoryData.Rows[3].Cells[5].ObjectType);
    }
}
