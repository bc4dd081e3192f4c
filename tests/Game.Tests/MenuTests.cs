/*
 * Plays the scene Menu and calls MenuManager's public methods, reading what is drawn as [texture]
 * or "text {style}".
 */
using UnityEngine;
using Xunit;
using static Play;

// The jobs of the scene "Menu".
public class MenuTests
{
	static int Count(string name)
	{
		// Counts objects by name, so sounds that were copied into the scene can be seen.
		return GameObject.scene.FindAll(o => o.name == name).Count;
	}

	[Fact]
	public void LogoGivesWayOnAClickAndSetNextPageSwapsAtFullBlack()
	{
		Start("Menu");
		Assert.Contains("[GarritoLogo]", Do("wait 1"));
		Assert.Contains("NUOVA PARTITA {menuItem}", Do("click 10 10"));
		// The swap happens at full black: 0.5 s in, the main menu is still current, by 1.1 s the
		// logo shows, and by 2.1 s the fade is gone.
		Menu.SetNextPage(MenuManager.MenuPage.GARRITO_LOGO);
		Assert.Contains("[fadingTexture]", Do("wait 0.5"));
		Assert.Equal(MenuManager.MenuPage.MAIN_MENU, Menu.menuPageCurr);
		Assert.Contains("[GarritoLogo]", Do("wait 0.6"));
		Assert.DoesNotContain("[fadingTexture]", Do("wait 1"));
	}

	[Fact]
	public void HoverHighlightsAndSoundsOnceAndAClickLoadsTheGame()
	{
		Start("Menu");
		Do("click 10 10");
		Assert.Contains("NUOVA PARTITA {menuItemSelected}", Do("move 160 215"));
		Do("move 160 220");
		// The original plus one more, although the pointer stayed on the button for two frames.
		Assert.Equal(2, Count("soundOnHover"));
		Assert.Contains("CLASSIFICA {menuItem}", Do("move 160 215"));
		Assert.Contains("[logo]", Do("click 160 215"));
		Assert.Equal("Game", Program.scene);
		Assert.Contains("START {styleButton}", Do("wait 5"));
	}

	[Fact]
	public void PublicCalls()
	{
		// Fractions of seconds are dropped and seconds get two digits: 125.7 gives 2:05.
		Assert.Equal("2:05", MenuManager.FormatTime(125.7f));
		Assert.Equal("1:15", MenuManager.FormatTime(75f));
		Start("Menu");
		Assert.Equal("CLASSIFICA", Menu.GetItemById(MenuManager.ItemId.BUTTON_CLASSIFIC).text);
		Assert.Null(Menu.GetItemById((MenuManager.ItemId)99));
		Assert.Equal(1f, Menu.GetMenuScale());
		Do("wait 0.1");
		Assert.False(MenuManager.HasSkipped());
		Menu.LoadLevel("Game");
		Assert.Contains("[logo]", Do("wait 0.1"));
	}
}
