/*
 * Tests CMenu layout and the current option on menus built from scratch. Menu resets the engine
 * first, so FindAll returns only the new menu's buttons, and the assertions rely on them coming
 * back in creation order. Test parallelization is disabled for the assembly because these tests
 * share the static engine state.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class MenuTests
{
    /// <summary>
    /// Buttons b0, b1 and so on get the text "Level i" and an action that does nothing.
    /// </summary>
    private static CMenu Menu(int count, bool horizontal)
    {
        EngineLoop.Reset();
        CMenu menu = new CMenu();
        menu.SetHorizontal(horizontal);
        for (int i = 0; i < count; i++)
        {
            menu.AddOption(CMenuButton.Create("b" + i, () => { }).SetText("Level " + i));
        }
        return menu;
    }

    private static Vector3[] Positions() =>
        EngineLoop.FindAll<CMenuButton>().Select(b => b.transform.localPosition).ToArray();

    [Fact]
    public void ListRunsDownOrSidewaysOneSpacingApart()
    {
        // Vertical layout steps y down by the spacing of 30 (20, -10, -40), and horizontal layout
        // steps x up (10, 40, 70).
        Menu(3, false).RecalculatePosition(new Vector3(10, 20, 0), 30);
        Assert.Equal(new[] { new Vector3(10, 20, 0), new Vector3(10, -10, 0), new Vector3(10, -40, 0) }, Positions());

        Menu(3, true).RecalculatePosition(new Vector3(10, 20, 0), 30);
        Assert.Equal(new[] { new Vector3(10, 20, 0), new Vector3(40, 20, 0), new Vector3(70, 20, 0) }, Positions());
    }

    [Fact]
    public void CentredGridFillsRowsOfTheGivenCount()
    {
        // Seven buttons with spacing 10: the first row of five spans x -20 to 20 around 0, and the
        // two left over centre at ±5 one row lower, at y -80.
        Menu(7, true).RecalculateCenterPosition(new Vector3(0, -75, 0), 10, 5, 5);
        Assert.Equal(new[]
        {
            new Vector3(-20, -75, 0), new Vector3(-10, -75, 0), new Vector3(0, -75, 0), new Vector3(10, -75, 0), new Vector3(20, -75, 0),
            new Vector3(-5, -80, 0), new Vector3(5, -80, 0)
        }, Positions());
    }

    [Fact]
    public void CurrentOptionIsTheButtonLastPressed()
    {
        CMenu menu = Menu(3, false);
        CMenuButton second = EngineLoop.FindAll<CMenuButton>()[1];
        // Before any press there is no current option.
        Assert.Null(menu.GetCurrentOption());

        PointerInput.Click(second.gameObject);

        Assert.Same(second, menu.GetCurrentOption());
        Assert.Equal("Level 1", menu.GetCurrentOption().GetText());
    }
}
