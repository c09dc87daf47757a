/*
 * Drives a full game launch through Play.Start and checks the shared G state afterwards: settings
 * are loaded, the first story step is on screen with its placeholders filled, and an empty server
 * root leaves the game unloaded until the reconnect button is used.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace MyStalker.Tests
{
	public class StartTests
	{
		[Fact]
		public void FirstLaunchLoadsTheSettingsThenShowsTheFirstStoryStep()
		{
			Play.Start();

			Assert.NotNull(G.PreLaunch.appData);
			// The expected text is the first step of the level 1 story, with %d filled by 3 and
			// each literal \n turned into a real line break.
			Assert.Equal(G.GM.GetStoryByLevel(1).Sequences[0].Text.Replace("%d", "3").Replace("\\n", System.Environment.NewLine), G.Talk.frameText.text);
			Assert.True(G.Talk.talkPanel.gameObject.activeSelf);
			Assert.Contains("music: bgm1", Play.Screen());
		}

		[Fact]
		public void WithoutTheServerTheReconnectButtonShowsAndLoadsTheGameOnceItIsBack()
		{
			string empty = Play.NewDataPath();
			Play.Start(serverRoot: empty);

			Assert.Null(G.GM);
			Assert.True(G.PreLaunch.reconnectButton.activeSelf);

			// Pointing the root back at the test server folder before the click is what lets the
			// reconnect succeed.
			Engine.ServerRoot = Path.Combine(System.AppContext.BaseDirectory, "server");
			Play.Do("click OnReconnect.TouchOnReconnect", "wait 0.2");

			Assert.NotNull(G.GM);
			Assert.False(G.PreLaunch.reconnectButton.activeSelf);
			Assert.True(G.Talk.talkPanel.gameObject.activeSelf);
		}
	}
}
