/*
 * Runs the activation code box and ads against a GameServer on a free port, named in GAME_SERVER.
 * Send types a code, clears the clue label and waits up to five seconds for a new message. Two
 * tests swap the server out: one for a listener giving unreadable answers, one for an ad-off
 * config.
 */
using System;
using System.Buffers.Binary;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

/// <summary>
/// The activation code box and the ads, against the server stand-in on a free port.
/// </summary>
public class ServerTests : IDisposable
{
	readonly GameServer server = GameServer.Start(0, null);

	/// <summary>
	/// Each test's scene is built with the server set and the code box already open.
	/// </summary>
	public ServerTests()
	{
		Environment.SetEnvironmentVariable("GAME_SERVER", server.Url);
		Play.Start("is_first_run=0");
		Play.Click("UI Root/Game/CodeBtn");
	}

	public void Dispose()
	{
		server.Stop();
	}

	static string Send(string code)
	{
		Play.Get<UIInput>("UI Root/ActivityCodeBox/Input").value = code;
		UILabel clue = Play.Get<UILabel>("UI Root/MessageBox/Clue");
		// Clearing the clue first lets the loop tell a new message from an old one.
		clue.text = "";
		Play.Click("UI Root/ActivityCodeBox/Send");
		// At most 100 waits of 0.05 s; an empty clue after that is returned as is.
		for (int i = 0; i < 100 && clue.text == ""; i++) Play.Wait(0.05f);
		return clue.text;
	}

	static string Text(string n)
	{
		return TxtReader.LocalString("activityCodeBox_prompt_desc" + n);
	}

	[Fact]
	public void EmptyCodeAsksForOne()
	{
		Assert.Equal(Text(""), Send(""));
	}

	[Fact]
	public void CoinCodePaysOnceAndTheUsedMessageStays()
	{
		Assert.Equal(Text("5") + "500金幣!", Send("COIN500"));
		Assert.Equal(500UL, Factory.TotalCoin);
		// A reused code gets message 6, which is still shown 0.3 s later, and pays no more coins.
		Assert.Equal(Text("6"), Send("COIN500"));
		Play.Wait(0.3f);
		Assert.Equal(Text("6"), Play.Get<UILabel>("UI Root/MessageBox/Clue").text);
		Assert.Equal(500UL, Factory.TotalCoin);
	}

	[Fact]
	public void OpenCodeUnlocksBuildingsFiveToEight()
	{
		Assert.True(Factory.IsLevelLimit(5));
		Assert.Equal(Text("4"), Send("OPEN58"));
		// OPEN58 lifts the limit on 5 through 8 but not 9; a second use gets message 8.
		for (int level = 5; level <= 8; level++) Assert.False(Factory.IsLevelLimit(level));
		Assert.True(Factory.IsLevelLimit(9));
		Assert.Equal(Text("8"), Send("OPEN58"));
	}

	[Fact]
	public void UnknownCodeShowsTheServersMessage()
	{
		Assert.Equal(Text("3") + "激活碼不存在!", Send("NOSUCHCODE"));
	}

	[Fact]
	public void StoppedServerCannotBeReached()
	{
		// With the server stopped the request fails, message 2 shows and nothing is paid.
		server.Stop();
		Assert.Equal(Text("2"), Send("COIN500"));
		Assert.Equal(0UL, Factory.TotalCoin);
	}

	[Theory]
	[InlineData("<html>busy</html>")]
	[InlineData("{\"errno\":5}")]
	public void BadAnswerCannotBeRead(string answer)
	{
		// Binding a TcpListener to port 0 and stopping it yields a free port for the HttpListener.
		TcpListener tcp = new TcpListener(IPAddress.Loopback, 0);
		tcp.Start();
		int port = ((IPEndPoint)tcp.LocalEndpoint).Port;
		tcp.Stop();
		HttpListener own = new HttpListener();
		own.Prefixes.Add("http://127.0.0.1:" + port + "/");
		own.Start();
		// Every request gets the answer: the ads' downloads may come here too.
		Task.Run(() =>
		{
			while (true)
			{
				HttpListenerContext ctx = own.GetContext();
				ctx.Response.OutputStream.Write(Encoding.UTF8.GetBytes(answer));
				ctx.Response.Close();
			}
		});
		// Pointed here after the scene started, the game gets an answer it cannot read and shows
		// message 2.
		Environment.SetEnvironmentVariable("GAME_SERVER", "http://127.0.0.1:" + port);
		Assert.Equal(Text("2"), Send("COIN500"));
		own.Close();
	}

	/// <summary>
	/// Each pair is an ad's object name under UI Root/Ad and the name of its image and link.
	/// </summary>
	static readonly string[][] Ads = { new[] { "Down", "down" }, new[] { "TopL", "top_l" }, new[] { "TopR", "top_r" }, new[] { "Boutique", "boutique" } };

	[Fact]
	public void AdsOnHoldTheImagesAtTheirSizesAndATapOpensTheirAddress()
	{
		Func<bool> loaded = () => Array.TrueForAll(Ads, a => Play.Get<UITexture>("UI Root/Ad/" + a[0]).mainTexture != null);
		for (int i = 0; i < 100 && !loaded(); i++) Play.Wait(0.05f);
		foreach (string[] a in Ads)
		{
			byte[] png = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "data", "img", a[1] + ".png"));
			UITexture tex = Play.Get<UITexture>("UI Root/Ad/" + a[0]);
			// A PNG's IHDR holds the width at byte 16 and the height at byte 20, big-endian; each
			// texture must match its file.
			Assert.Equal(BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(16)), tex.width);
			Assert.Equal(BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(20)), tex.height);
			Play.Click("UI Root/Ad/" + a[0]);
			Assert.Contains("OpenURL: http://ads.studio.example/go/" + a[1], Play.Log.ToString());
		}
	}

	[Fact]
	public void AdsOffDownloadNoneAndOpenNothing()
	{
		// ad_off.json makes the config say no ads; finally clears it so later tests get ads again.
		Environment.SetEnvironmentVariable("GAME_AD_CONFIG", "ad_off.json");
		try
		{
			Play.Start("is_first_run=0");
			// Waits up to 5 s for the no-ads log line, then 0.2 s more so a late download would
			// show in the log.
			for (int i = 0; i < 100 && !Play.Log.ToString().Contains("服务器配置不需要显示广告"); i++) Play.Wait(0.05f);
			Play.Wait(0.2f);
			Assert.Contains("服务器配置不需要显示广告", Play.Log.ToString());
			Assert.DoesNotContain("开始下载广告", Play.Log.ToString());
			foreach (string[] a in Ads) Assert.Null(Play.Get<UITexture>("UI Root/Ad/" + a[0]).mainTexture);
			Play.Click("UI Root/Ad/Down");
			Assert.DoesNotContain("OpenURL", Play.Log.ToString());
		}
		finally
		{
			Environment.SetEnvironmentVariable("GAME_AD_CONFIG", null);
		}
	}
}
