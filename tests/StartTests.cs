using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Jobs 1-7: the game started the way the player starts it, from boot to the title and its menus.
public class StartTests
{
	static Player Start(StringWriter log)
	{
		Player p = new Player(log);
		p.Frames(60);
		return p;
	}

	[Fact]
	public void BootShowsTheLogoThenTheLanguageChoice()
	{
		StringWriter log = new StringWriter();
		Player p = Start(log);
		Assert.Contains("PHASE_logo", log.ToString());
		Assert.Equal("PHASE_demo", p.PhaseGame);
	}
}
