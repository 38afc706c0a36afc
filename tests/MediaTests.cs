/*
 * Checks sound and music, the cross-promotion tab, image zoom, input routing, the page shimmer,
 * the idle work queue, timeline triggers, web textures and the on-screen keyboard. Tests drive the
 * game with TestGame commands or, where exact timing matters, with EngineHost's frame, time and
 * input calls. They read the log, the screen text and object state. The nested components receive
 * messages by name: EscObserver counts Escape notifications, CountingClipEvent counts triggers,
 * and KeyHandler collects finished keyboard entries. tapOn turns an object's world position into a
 * "tap" command at its screen point.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

public class MediaTests
{
	class EscObserver : MonoBehaviour
	{
		public int count;
		/// <summary>
		/// Called by name whenever the notification this object was registered for is posted.
		/// </summary>
		void BBEscButtonPressed() { count++; }
	}

	class CountingClipEvent : BBClipEvent
	{
		public int count;
		public override void OnClipTrigger() { count++; }
	}

	class KeyHandler : MonoBehaviour
	{
		public string finished = "";
		/// <summary>
		/// It deregisters after each finished entry, so a second entry needs registerForKeyEvents
		/// to be called again, as the keyboard test does.
		/// </summary>
		void reportKeyEventFinish(string text) { finished += text + ";"; BBTouchController.instance.deregisterForKeyEvents(gameObject); }
	}

	static AudioSource music(string name)
	{
		return GameObject.Find(name).GetComponent<AudioSource>();
	}

	static string tapOn(string name, string cameraName)
	{
		// WorldToScreenPoint through the named camera gives pixel coordinates, and only x and y go
		// into the command.
		Vector3 p = GameObject.Find(cameraName).GetComponent<Camera>().WorldToScreenPoint(GameObject.Find(name).transform.position);
		return "tap " + p.x + " " + p.y;
	}

	[Fact]
	public void PageFlipPlaysItsSoundAndMusicCrossfades()
	{
		TestGame.boot();
		Assert.Contains("audio: play backgroundMusic", TestGame.log);
		// Link 6 opens a three-page section, so the right arrow has a page to flip to, and the
		// flip logs its sound.
		TestGame.run("click NewAdventure", "click Autoplay_activeLink 6", "key RightArrow");
		Assert.Contains("audio: play pageFlip", TestGame.log);

		BBNotificationServer.instance.postNotification("BBCrossfadeToCombat");
		// After one second the crossfade has finished: background music stopped and combat music
		// at its full 0.65.
		TestGame.run("wait 1");
		Assert.False(music("BackgroundMusic").isPlaying);
		Assert.True(music("CombatMusic").isPlaying);
		Assert.Equal(0.65f, music("CombatMusic").volume, 2);
		BBNotificationServer.instance.postNotification("BBCrossfadeToBackground");
		TestGame.run("wait 1");
		Assert.True(music("BackgroundMusic").isPlaying);
		Assert.False(music("CombatMusic").isPlaying);
		// Back to the background music while its fade-out still runs: it plays on at full volume.
		BBNotificationServer.instance.postNotification("BBCrossfadeToCombat");
		// Three tenths of a second in, the crossfade is still running when it is turned back.
		EngineHost.RunSeconds(0.3f);
		BBNotificationServer.instance.postNotification("BBCrossfadeToBackground");
		TestGame.run("wait 1");
		Assert.True(music("BackgroundMusic").isPlaying);
		Assert.Equal(0.65f, music("BackgroundMusic").volume, 2);

		// Toggling the sound effects setting turns page sounds off. Clearing the log means only
		// the next flip's entries are checked, and the 3 / 3 marker shows the page did turn.
		TestGame.run("click Settings", "click SoundEffects", "click CloseSettings");
		TestGame.log.Clear();
		TestGame.run("key RightArrow");
		Assert.Contains("PageMarkerLeft: 3 / 3", TestGame.screen());
		Assert.DoesNotContain("audio: play pageFlip", TestGame.log);
	}

	[Fact]
	public void CrossPromoTabLoadsFromLocalServerCachesItsImageAndOpensItsLink()
	{
		// A unique folder per run keeps served files from clashing between runs.
		string served = Path.Combine(Path.GetTempPath(), "gamebook-tests", "promo-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(served);
		// Binding port 0 lets the system pick a free loopback port. The listener is stopped
		// straight away so the Python server can bind that port.
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		int port = ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		string address = "http://127.0.0.1:" + port + "/";
		// The config's "default" block turns the tab on and points its image, its desktop link and
		// its review link at the local server. The file actually served is the "~ipad" variant of
		// tab.png.
		File.WriteAllText(Path.Combine(served, "webConfig.json"), "{\"default\": {\"doShow\": \"YES\", \"tabImageURL\": \"" + address + "tab.png\", \"tabLinkURL_desktop\": \"" + address + "book\", \"reviewLink_desktop\": \"" + address + "review\"}}");
		File.Copy(Path.Combine(EngineHost.ResourcesPath, "Media/crossPromo/tab~ipad.png"), Path.Combine(served, "tab~ipad.png"));
		// Python's built-in http.server serves the folder on the chosen port, bound to loopback
		// only.
		ProcessStartInfo start = new ProcessStartInfo("python3", "-m http.server " + port + " --bind 127.0.0.1 --directory " + served) { RedirectStandardError = true, RedirectStandardOutput = true };
		Process server = Process.Start(start);
		// The config URL is static, so the old value is kept here and restored in finally for the
		// tests that boot after this one.
		string before = Scenes.crossPromoConfigURL;
		try
		{
			// Polls up to 100 times, 50 ms apart (about five seconds), until the server accepts a
			// connection.
			for (int i = 0; i < 100; i++)
			{
				try { new TcpClient("127.0.0.1", port).Close(); break; }
				catch (SocketException) { System.Threading.Thread.Sleep(50); }
			}
			Scenes.crossPromoConfigURL = address + "webConfig.json";
			// boot returns a string that is handed back to boot below, so the second start sees
			// what the first one stored, including the cached image.
			string data = TestGame.boot();
			Assert.Contains("TabImage: <tab~ipad>", TestGame.screen());
			// For a 1024-pixel-wide screen this is 512 + 63 - 126 = 449.
			Assert.Equal(Screen.width / 2 + 63 - 126, GameObject.Find("CrossPromoTab").transform.localPosition.x, 1);
			Assert.Equal(address + "book", BBConfigManager.instance.stringForKey("crossPromoURL"));
			TestGame.run("tap 961 384");
			Assert.Contains("OpenURL: " + address + "book", TestGame.log);
			TestGame.run("click CrossPromoIcon");
			// The tab tap and the list icon both open the same desktop link, so it is logged
			// twice.
			Assert.Equal(2, TestGame.log.FindAll(l => l == "OpenURL: " + address + "book").Count);

			// The list: two icons side by side under the header; a drag scrolls its camera.
			Assert.Equal(new Vector3(-110, -130, 0), GameObject.Find("CrossPromoIcon").transform.localPosition);
			Assert.Equal(new Vector3(110, -130, 0), GameObject.Find("MoreGamebooksIcon").transform.localPosition);
			TestGame.run("drag 500 300 500 400");
			// The drag moves 100 pixels in y, and the list camera follows to y = -100.
			Assert.Equal(-100f, GameObject.Find("CrossPromoCamera").transform.localPosition.y, 1);

			// The image comes from the disk cache once it was loaded.
			File.Delete(Path.Combine(served, "tab~ipad.png"));
			TestGame.boot(data);
			Assert.Contains(TestGame.log, l => l.StartsWith("load cached version"));
			Assert.Contains("TabImage: <127.0.0.1:" + port + "_tab~ipad.png>", TestGame.screen());
		}
		finally
		{
			Scenes.crossPromoConfigURL = before;
			// Killing the server in finally stops it even when an assertion fails.
			server.Kill();
			server.WaitForExit();
		}
	}

	[Fact]
	public void TappedInlineImageOpensBigAndPinchZoomsIt()
	{
		TestGame.newAdventure();
		// Waiting lets the page lay out before its image is tapped.
		TestGame.run("wait 1");
		TestGame.run(tapOn("InlineImage0", "PageCamera"));
		Assert.Contains("Zoomer: <sampleImage>", TestGame.screen());
		Transform zoomer = GameObject.Find("Zoomer").transform;
		Assert.Equal(400f, zoomer.Find("BigImage").renderer.bounds.size.x, 1);
		TestGame.run("pinch 512 384 100 200");
		Assert.Equal(4f, zoomer.localScale.x, 2);
		// The image doubles from 400 to 800 while the zoomer's scale reaches 4, so the pinch
		// doubled a scale of 2.
		Assert.Equal(800f, zoomer.Find("BigImage").renderer.bounds.size.x, 1);
	}

	[Fact]
	public void TouchesReachTouchablesAndKeysPostOnce()
	{
		TestGame.boot();
		EscObserver observer = new GameObject("EscObserver").AddComponent<EscObserver>();
		// Kept across scene loads, so the observer still counts the Escape pressed after the new
		// adventure's scene loads.
		UnityEngine.Object.DontDestroyOnLoad(observer.gameObject);
		BBNotificationServer.instance.addObserver(observer.gameObject, "BBEscButtonPressed");
		TestGame.run("key Escape");
		// One key press posts exactly one notification.
		Assert.Equal(1, observer.count);
		TestGame.run("click NewAdventure", "wait 1", "key Escape");
		Assert.Equal(2, observer.count);

		// A drag over the big image pans it and leaves it open; a tap closes it.
		TestGame.run(tapOn("InlineImage0", "PageCamera"), "pinch 512 384 100 300");
		Transform zoomer = GameObject.Find("Zoomer").transform;
		TestGame.run("drag 512 384 562 334");
		// The drag of +50 in x and -50 in y pans the zoomer by the same amount from its zoom
		// position, and the black backdrop stays.
		Assert.Equal(new Vector3(50, Scenes.zoomPosition.y - 50, 0), zoomer.position);
		Assert.Contains("FullScreenImage(Clone): <black>", TestGame.screen());
		// A tap closes both the big image and its backdrop.
		TestGame.run("tap 512 384", "wait 1");
		Assert.Null(GameObject.Find("FullScreenImage(Clone)"));
		Assert.DoesNotContain("Backdrop", TestGame.screen());

		// "Continue on the next input": typed text runs the action once.
		int runs = 0;
		// The action waits for input: a second of frames without input leaves it unrun, and of two
		// typed entries only the first runs it.
		BBAnimationHelper.playOnNextInputEvent(() => runs++);
		TestGame.run("wait 1");
		Assert.Equal(0, runs);
		TestGame.run("type x", "type y");
		Assert.Equal(1, runs);
	}

	[Fact]
	public void UtilitiesShimmerPagesAndRunQueuedWorkInOrder()
	{
		TestGame.boot();
		// Booting sets the frame rate to 30.
		Assert.Equal(30, Application.targetFrameRate);
		TestGame.run("click NewAdventure", "click Autoplay_activeLink 6");
		Material shimmer = GameObject.Find("PageShimmer").renderer.material;
		// Pressing the key directly and running 0.2 s catches the flip in the middle of its
		// shimmer. The full second then brings _InvFade back to 0.
		EngineHost.KeyDown(KeyCode.RightArrow);
		EngineHost.RunSeconds(0.2f);
		Assert.InRange(shimmer.GetFloat("_InvFade"), 0.01f, 0.99f);
		TestGame.run("wait 1");
		Assert.Equal(0f, shimmer.GetFloat("_InvFade"));

		string order = "";
		IdleWorkQueue.addAction(() => order += "a");
		IdleWorkQueue.addAction(() => order += "b");
		// Added to the front, "c" runs ahead of "a" and "b", which keep their order.
		IdleWorkQueue.addActionToFrontOfQueue(() => order += "c");
		IdleWorkQueue.halt();
		// While halted, a frame runs no queued work.
		EngineHost.Frame();
		Assert.Equal("", order);
		IdleWorkQueue.resume();
		EngineHost.Frame();
		EngineHost.Frame();
		// Two frames after resuming only "c" has run, so the queue is not drained all at once. The
		// next second of frames runs the rest in order.
		Assert.Equal("c", order);
		TestGame.run("wait 1");
		Assert.Equal("cab", order);
		// A task may put another at the front of the queue: it runs next, and the task only once.
		IdleWorkQueue.addAction(() => { order += "d"; IdleWorkQueue.addActionToFrontOfQueue(() => order += "e"); });
		IdleWorkQueue.addAction(() => order += "f");
		TestGame.run("wait 1");
		Assert.Equal("cabdef", order);
	}

	[Fact]
	public void TimelineTriggerWebImageAndTouchKeyboardDrivenDirectly()
	{
		TestGame.boot();
		// A timeline trigger fires its events once, when clip time reaches its trigger time.
		CountingClipEvent clip = new GameObject("Clip").AddComponent<CountingClipEvent>();
		BBTimelineTrigger trigger = new GameObject("Trigger").AddComponent<BBTimelineTrigger>();
		trigger.triggerTime = 2f;
		trigger.eventsToTrigger = new BBClipEvent[] { clip };
		// Clip times below the trigger time fire nothing. Crossing 2 fires the events once, and
		// 2.5 does not fire them again.
		trigger.setClipTime(1f);
		trigger.setClipTime(1.5f);
		Assert.Equal(0, clip.count);
		trigger.setClipTime(2.1f);
		trigger.setClipTime(2.5f);
		Assert.Equal(1, clip.count);

		// A web image loads the address it is given.
		string folder = Path.Combine(TestGame.newDataPath(), "images");
		Directory.CreateDirectory(folder);
		File.Copy(Path.Combine(EngineHost.ResourcesPath, "Media/crossPromo/tab~ipad.png"), Path.Combine(folder, "icon.png"));
		GameObject icon = new GameObject("WebIcon");
		icon.AddComponent<UITexture>();
		BBWebTexture web = icon.AddComponent<BBWebTexture>();
		web.completionDelegate = icon;
		web.loadTexture("file://" + folder + "/icon.png");
		TestGame.run("wait 1");
		Assert.Equal("icon", icon.GetComponent<UITexture>().mainTexture.name);

		// Each key handler that registers gets a new on-screen keyboard.
		KeyHandler handler = new GameObject("KeyHandler").AddComponent<KeyHandler>();
		BBTouchController.instance.registerForKeyEvents(handler.gameObject);
		// A newline finishes the entry, which reaches the handler as "ab".
		EngineHost.TypeText("ab\n");
		TestGame.run("wait 1");
		// The handler deregistered after "ab", so it has to register again before "cd".
		BBTouchController.instance.registerForKeyEvents(handler.gameObject);
		EngineHost.TypeText("cd\n");
		TestGame.run("wait 1");
		Assert.Equal("ab;cd;", handler.finished);
	}
}
