// Stands in for the engine's scene file: builds the game's objects, their components, references and values in code.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Static builder whose only shared state is the atlas field. Build sets it at the start, and
/// BuildLevels, BuildStore and LevelRow read it afterwards. BuildLevels adds to atlas.spriteList,
/// so calling it before Build has assigned an atlas would throw a NullReferenceException.
/// </summary>
public static class GameScene
{
	/// <summary>
	/// Cost of levels 1 to 10, read as LevelCost[level - 1]. BuildItems also prices each level's
	/// output item at ten times this value. For example, level 3 costs 1100 and its item costs
	/// 11000. The larger entries go past the int range, so the array is double.
	/// </summary>
	static readonly double[] LevelCost = { 15, 100, 1100, 12000, 130000, 1400000, 20000000, 330000000, 5100000000, 75000000000 };
	/// <summary>
	/// Runs parallel to LevelCost. BuildLevels reads both arrays at i - 1 for i from 1 to 10, so
	/// each array needs at least ten entries.
	/// </summary>
	static readonly float[] LevelSpeed = { 0.1f, 1, 8, 47, 260, 1400, 7800, 44000, 260000, 1600000 };

	/// <summary>
	/// Assigned in Build before BuildLevels runs. Each later Build replaces it with the new scene's
	/// atlas.
	/// </summary>
	static UIAtlas atlas;

	/// <summary>
	/// Builds the whole scene; Awake goes in the order the components are added here.
	/// </summary>
	public static void Build()
	{
		// Runs before any component is added. Anything a component puts into Factory's
		// dictionaries during this build therefore goes into fresh, empty ones rather than ones
		// left over from an earlier Build.
		ResetStatics();
		// Paired with Runtime.EndScene further down. Every object of the scene is created between
		// the two calls.
		Runtime.BeginScene();

		// The root has no parent, so it is top level. Everything built below hangs under it,
		// except the PaymentNotifier object.
		Transform root = Go("UI Root", null).transform;
		UICamera.mainCamera = Go("Camera", root).AddComponent<Camera>();
		atlas = Go("Atlas", root).AddComponent<UIAtlas>();

		// Tables, tutorial and message box wake before Factory.
		CSVLoad csv = Go("CSVLoad", root).AddComponent<CSVLoad>();
		// Seven tables, each loaded by resource name through Table. A name with no matching asset
		// puts a null entry into this array.
		csv.files = new TextAsset[] {
			Table("mountain"), Table("achievement"), Table("zhisou_say"), Table("guide"),
			Table("items"), Table("skill"), Table("building")
		};
		// The NewBie reference is passed on to BuildGame, BuildStore, BuildMountain and BuildTabs,
		// which fill in its arrow and scroll fields as they build their screens.
		NewBie newbie = Go("NewBie", root).AddComponent<NewBie>();
		BuildMessageBox(root);

		Factory factory = Go("Factory", root).AddComponent<Factory>();
		factory.counts = new int[] { 10, 2, 2, 3, 3, 4, 4, 5, 5, 6, 6 };

		// Registered with Factory in their Awake, before Factory's Start.
		Level[] levels = BuildLevels(root);
		// BuildStore needs both arrays: one store row per level and one cell per item.
		Item[] items = BuildItems(root);
		BuildMountainSkills(root);

		Go("CoroutineSupport", root).AddComponent<CoroutineSupport>();
		Go("FrameControl", root).AddComponent<FrameControl>();
		BuildSound(root);
		BuildHpCtr(root);
		BuildAchievementData(root);

		// This has to come before BuildStore, which takes game.personPrefab. It also has to come
		// before BuildActivityCodeBox, which looks up the child "Lighting" under the game screen's
		// transform.
		GameUI game = BuildGame(root, newbie);
		// Factory's component already exists at this point, so it gets its game reference only
		// after the game screen has been built.
		factory.game = game;
		UIScrollView storeScroll;
		GameObject store = BuildStore(root, levels, items, newbie, game.personPrefab, out storeScroll);
		GameObject achievements = BuildAchievements(root);
		GameObject mountain = BuildMountain(root, newbie);
		BuildTop(root);

		BuildBuyDialog(root);
		// The code box is built before the level-limit box because that box keeps a reference to
		// it.
		GameObject codeBox = BuildActivityCodeBox(root, game.transform);
		BuildLevelLimitBox(root, codeBox);
		BuildChargeDialog(root, game.transform);
		BuildCoinShop(root);
		BuildAd(root);
		// Built last among the screens because Operate takes references to all four screen objects
		// and to the store's scroll view.
		BuildTabs(root, game.gameObject, store, achievements, mountain, storeScroll, newbie);

		// Created with no parent, so it sits outside the UI Root.
		GameObject pay = Go("PaymentNotifier", null);
		pay.AddComponent<PaymentNotifier>();

		// Every screen is active so that its Awake runs; Operate's Start then shows only the game screen.
		Runtime.EndScene();

		// The mountain tiles are copies of one prefab: numbered so a path reaches each.
		if (Mountain.instance != null)
		{
			// The null check covers a build in which nothing set Mountain.instance again after
			// ResetStatics cleared it. Index i gets the name "Tile" + (i + 1), so obj[0] becomes
			// Tile1 and obj[9] becomes Tile10.
			for (int i = 0; i < Mountain.instance.obj.Count; i++)
				Mountain.instance.obj[i].name = "Tile" + (i + 1);
		}
	}

	/// <summary>
	/// The game's static state back to a fresh process, so a second Build starts clean.
	/// </summary>
	static void ResetStatics()
	{
		// Each dictionary is replaced by a new object rather than cleared. Code still holding the
		// old dictionary keeps its old contents.
		Factory.levels = new Dictionary<int, Level>();
		Factory.items = new Dictionary<int, Item>();
		Factory.mountains = new Dictionary<int, MountainInfo>();
		Factory.mountSkills = new Dictionary<int, MountainSkillInfo>();
		Factory.skillitems = new Dictionary<int, SkillItem>();
		Factory.achievement = new Dictionary<int, int>();
		Factory.levelAdds = new Dictionary<int, int>();
		Factory.achieveCount = 0;
		// Restored to -1, not 0, which is its starting value.
		Factory.PreSpeed = -1;
		Factory.time = 0;
		Factory.IsFirstRun = 0;
		Factory.OverTen = false;
		Factory.Over5000 = false;
		Factory.baijiSpeedAdd = 0;
		Factory.chengjiuSpeedAdd = 0;
		// These listener fields are reset through reflection. ClearStatic finds public and
		// non-public statics alike, and a name that matches no field is skipped without error.
		ClearStatic(typeof(Factory), "attributeChangeListener");
		ClearStatic(typeof(Factory), "achievementListener");
		ClearStatic(typeof(PaymentNotifier), "onFinishPendingTransaction");

		Achievement.allAch = null;
		CSVLoad.instance = null;
		GameUI.instance = null;
		Operate.instance = null;

		Mountain.instance = null;
		Mountain.isOpen = false;
		Mountain.onRewardGetting = false;
		MountainCtr.instance = null;
		MountainCtr.attTimes = 0;
		MountainCtr.lastButton = 0;
		MountainCtr.speedUpCount = 0;
		// Restored to 0.05 rather than zero, which is its starting value.
		MountainCtr.baoji = 0.05f;
		MountainCtr.achivementAddAtk = 0;
		MountainCtr.achivementAddBaoji = 0;
		MountainCtr.achivementclickTimes = 0;
		MountainCtr.achivementbaojiTimes = 0;
		MountainCtr.achivementCost = 0;
		MountainCtr.achivementclick = 0;
		MountainCtr.achivementclickAdd = false;
		MountainCtr.achivementbaoji = 0;
		MountainCtr.skillAddBaoji = 0;

		// Restores both flags to their starting values: eating true, visiual false.
		Eater.eating = true;
		Eater.visiual = false;

		NewBie.arraw1 = null;
		NewBie.arraw4 = null;
		NewBie.arraw5 = null;
		NewBie.arrawCell = null;
		NewBie.arrawSkill = null;
		NewBie.arrawSkillU = null;
		NewBie.arrawHouse = null;

		Stat.clickTimes = 0;
		Stat.manulFuck = 0;
		Stat.autoFuck = 0;
		Stat.eatTimes = 0;
		Stat.maxPeople = 0;
		// The array is zeroed in place rather than replaced, so it keeps its length. This line
		// throws if Stat.eats is null.
		for (int i = 0; i < Stat.eats.Length; i++) Stat.eats[i] = 0;

		// The pool's queue is swapped for a new empty Queue<GameObject>. If the field exists but
		// has an incompatible type, FieldInfo.SetValue throws ArgumentException.
		ClearStatic(typeof(PersonPool), "list", new Queue<GameObject>());
		// Count is reset together with HpPool's queue on the next line, so the counter and the
		// pooled objects start from zero together.
		HpPool.Count = 0;
		ClearStatic(typeof(HpPool), "list", new Queue<GameObject>());
	}

	/// <summary>
	/// Sets a static field found by name, with null as the default value. Because the lookup uses
	/// BindingFlags.Static without BindingFlags.Instance, instance fields of the same name are
	/// never matched.
	/// </summary>
	static void ClearStatic(System.Type type, string field, object value = null)
	{
		// GetField returns null when no static field of that name is declared on the type, or on a
		// base type as a public static. The null check then turns the reset into a no-op.
		FieldInfo f = type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
		if (f != null) f.SetValue(null, value);
	}

	static TextAsset Table(string name)
	{
		// Resources.Load only finds assets under a Resources folder, and it returns null when
		// nothing matches the name.
		return Resources.Load<TextAsset>(name);
	}

	// ---------------------------------------------------------------- data

	static Level[] BuildLevels(Transform root)
	{
		// The level objects are named "1" to "10" under this parent, one Level component each.
		Transform parent = Go("Levels", root).transform;
		Level[] levels = new Level[10];
		for (int i = 1; i <= 10; i++)
		{
			// The loop runs from 1 so that i is the level's own index. Array reads use i - 1; for
			// example, level 10 reads LevelCost[9] and is stored in levels[9].
			Level l = Go(i.ToString(), parent).AddComponent<Level>();
			l.index = i;
			l.cost = LevelCost[i - 1];
			l.speed = LevelSpeed[i - 1];
			// The D2 format pads the index to two digits, so level 3 gets the sprite "10003" and
			// level 10 gets "10010".
			l.itemSprite = string.Format("100{0:D2}", i);
			l.background = "level_bg" + i;
			// Registers each level's item sprite in the atlas at 40 by 40 so that the name the
			// Level holds exists there.
			atlas.spriteList.Add(new UISpriteData { name = l.itemSprite, width = 40, height = 40 });
			levels[i - 1] = l;
		}
		// Adds five more 30-by-40 sprites named 21000, 21005, 21010, 21015 and 21020. BuildStore's
		// level item prefab uses the first of them, "21000".
		for (int k = 0; k < 5; k++)
			atlas.spriteList.Add(new UISpriteData { name = (21000 + 5 * k).ToString(), width = 30, height = 40 });
		return levels;
	}

	static Item[] BuildItems(Transform root)
	{
		// All thirteen Item components go on this single object. The returned array is what tells
		// them apart.
		GameObject go = Go("Items", root);
		List<Item> list = new List<Item>();
		double[] click = { 2, 5, 10 };
		double[] globalAdd = { 1.5, 2, 3 };
		long[] cost = { 500, 5000, 50000 };
		// Three items of type 全局点击 with indices 1 to 3 and sprites "20001" to "20003". Their
		// click, globalAdd and cost values come from the three parallel arrays above.
		for (int i = 0; i < 3; i++)
		{
			Item it = go.AddComponent<Item>();
			it.type = Item.TYPE.全局点击;
			it.index = i + 1;
			it.click = click[i];
			it.globalAdd = globalAdd[i];
			it.cost = cost[i];
			it.sprite = (20000 + it.index).ToString();
			list.Add(it);
		}
		// Ten items of type 增加部分产量, one per level. Index 11 maps to level 1 at 10 × 15 = 150, and
		// index 20 maps to level 10 at 10 × 75000000000 = 750000000000, which still fits in a
		// long.
		for (int i = 11; i <= 20; i++)
		{
			Item it = go.AddComponent<Item>();
			it.type = Item.TYPE.增加部分产量;
			it.index = i;
			it.level = i - 10;
			it.add = 2;
			it.cost = (long)(10 * LevelCost[i - 11]);
			it.sprite = (20000 + it.index).ToString();
			list.Add(it);
		}
		return list.ToArray();
	}

	static void BuildMountainSkills(Transform root)
	{
		// Six MountainSkillInfo components with indices 1000 to 1005. The store's SkillItem cells
		// and the mountain's MoutainSkillCtr buttons use the same 1000 + i numbering.
		GameObject go = Go("MountainSkills", root);
		SKILL_TYPE[] types = { SKILL_TYPE.神之左手, SKILL_TYPE.挖掘精修, SKILL_TYPE.幸运之吻, SKILL_TYPE.金伙金伙, SKILL_TYPE.绝对零度, SKILL_TYPE.智商压制 };
		int[] maxLevel = { 20, 20, 20, 20, 10, 10 };
		int[] costCondition = { 5, 5, 5, 5, 3, 3 };
		float[] baseManCost = { 50000, 100000, 20000, 50000, 100000, 100000 };
		for (int i = 0; i < 6; i++)
		{
			MountainSkillInfo s = go.AddComponent<MountainSkillInfo>();
			s.index = 1000 + i;
			s.skillType = types[i];
			// The skill name is the enum member's own name as returned by ToString.
			s.skillName = types[i].ToString();
			s.maxLevel = maxLevel[i];
			s.costCondition = costCondition[i];
			s.baseManCost = baseManCost[i];
		}
	}

	static void BuildAchievementData(Transform root)
	{
		GameObject go = Go("Achievement", root);
		Achievement ach = go.AddComponent<Achievement>();
		ach.achievementCtr = AchievementCellPrefab(root);

		// One row per AchievementType, in the order the enum values come back, with two tier
		// thresholds per row. The enum must not have more values than there are rows, or values[t,
		// k] throws IndexOutOfRangeException.
		double[,] values = {
			{ 10, 100 },     // Product
			{ 100, 10000 },  // Son
			{ 50, 500 },     // HitCount
			{ 2, 5 },        // Building
			{ 1, 2 },        // Item
			{ 1, 10 },       // Kill
			{ 1, 5 },        // MoveMoutain
			{ 5, 10 },       // OneFinger
			{ 2, 5 },        // Lucky
			{ 100, 1000 },   // SpeedSKing
			{ 1, 5 },        // Excavate
			{ 1, 5 },        // Friend
		};
		// Enum.GetValues returns the members sorted by their underlying value. Row t of the table
		// belongs to the t-th value in that order.
		AchievementType[] types = (AchievementType[])Enum.GetValues(typeof(AchievementType));
		for (int t = 0; t < types.Length; t++)
		{
			for (int k = 0; k < 2; k++)
			{
				AchievementInfo info = go.AddComponent<AchievementInfo>();
				info.type = types[t];
				// The id combines type and tier. The first type gives 101 and 102, and the twelfth
				// gives 1201 and 1202.
				info.id = (t + 1) * 100 + k + 1;
				info.value = values[t, k];
				// The first tier of each type pays 5 gold and the second pays 10.
				info.gold = k == 0 ? 5 : 10;
				info.name = string.Empty;
				info.desc = string.Empty;
				info.shareDesc = string.Empty;
			}
		}
	}

	static GameObject AchievementCellPrefab(Transform root)
	{
		// One 300-by-80 cell: a collider, a background sprite and a Button, so it can be tapped
		// and dragged inside a scroll view. It is turned into a prefab at the end.
		GameObject go = Go("AchievementCell", root);
		go.AddComponent<BoxCollider>().size = new Vector3(300, 80, 0);
		UISprite bg = go.AddComponent<UISprite>();
		bg.spriteName = "achievement_cell";
		bg.width = 300;
		bg.height = 80;
		go.AddComponent<Button>();
		go.AddComponent<UIDragScrollView>();
		AchievementCtr ctr = go.AddComponent<AchievementCtr>();
		// AchievementCtr's name, desc, coinNum and bonus fields receive these labels. The share
		// button, coin icon and reward caption are created without being stored on the controller.
		ctr.name = Label("name", go.transform, "", 0, 20);
		ctr.desc = Label("desc", go.transform, "", 0, -10);
		ctr.coinNum = Label("coinNum", go.transform, "", 110, 0);
		ctr.bonus = Label("bonus", go.transform, "領取", 110, 25);
		Btn("share", go.transform, "share", 60, 30, 110, -25, null);
		Sprite("coin_icon", go.transform, "coin", 24, 24, 80, 0);
		Label("rewarddesc", go.transform, "獎勵", 80, -25);
		Runtime.MakePrefab(go);
		return go;
	}

	// ---------------------------------------------------------------- services

	static void BuildSound(Transform root)
	{
		// Music and effects each get their own AudioSource on a child object.
		GameObject go = Go("SoundPlay", root);
		SoundPlay sp = go.AddComponent<SoundPlay>();
		sp.music = Go("Music", go.transform).AddComponent<AudioSource>();
		sp.effect = Go("Effect", go.transform).AddComponent<AudioSource>();
		// Each clip field gets a freshly constructed AudioClip rather than a loaded asset.
		sp.click = new AudioClip();
		sp.eat = new AudioClip();
		sp.fuck = new AudioClip();
		sp.background = new AudioClip();
		sp.moveMountain = new AudioClip();
	}

	static void BuildHpCtr(Transform root)
	{
		GameObject go = Go("HpCtr", root);
		HpCtr hp = go.AddComponent<HpCtr>();
		// The pop-up prefab is a "+0" label with position and alpha tweens. Both tweens start
		// disabled through Tween.
		GameObject prefab = Go("HpPopup", root);
		Label(prefab, "+0");
		Tween<TweenPosition>(prefab);
		Tween<TweenAlpha>(prefab);
		Runtime.MakePrefab(prefab);
		hp.prefab = prefab;
	}

	// ---------------------------------------------------------------- message box

	static void BuildMessageBox(Transform root)
	{
		GameObject go = Go("MessageBox", root);
		Transform t = go.transform;
		MessageBox mb = go.AddComponent<MessageBox>();
		// A 640-by-960 button behind the frame, covering the whole screen.
		mb.backgroundBtn = Btn("Background", t, "mask", 640, 960, 0, 0, null);
		Sprite("Frame", t, "messagebox_bg", 500, 320, 0, 0);
		mb.icon = Sprite("Icon", t, "", 80, 80, -180, 80);
		mb.titleLabel = Label("Title", t, "", 0, 120);
		mb.clueLabel = Label("Clue", t, "", 0, 30);
		mb.lockLabel = Label("Lock", t, "", 0, -40);
		mb.submitBtn = Btn("Submit", t, "button", 160, 60, 0, -94, "確定");
		// Find("Label") relies on Btn creating a child called "Label" whenever its text is not
		// null. With null text here, Find would return null and GetComponent would throw.
		mb.submitLabel = mb.submitBtn.transform.Find("Label").GetComponent<UILabel>();
		mb.submitBtn2 = Btn("Submit2", t, "button", 160, 60, 105, -94, "取消");
		// The close button is built without text, so unlike Submit it has no "Label" child.
		mb.closeBtn = Btn("Close", t, "close", 50, 50, 230, 140, null);
	}

	// ---------------------------------------------------------------- the game screen

	static GameUI BuildGame(Transform root, NewBie newbie)
	{
		GameObject go = Go("Game", root);
		Transform t = go.transform;
		GameUI game = go.AddComponent<GameUI>();
		Sprite("Bg", t, "game_bg", 640, 960, 0, 0);
		game.totalLabel = Label("Total", t, "", 0, 400);
		game.speedLabel = Label("Speed", t, "", 0, 360);
		game.house = Btn("House", t, "house", 220, 200, 0, 120, null);
		// Persons is the parent the game screen's person objects go under, and personPrefab, built
		// next, is their template.
		game.personRoot = Go("Persons", t).transform;
		game.rect = new Rect(-300, -300, 300, -40);
		game.personPrefab = SonPrefab(root);
		// An arrow sprite at the lower right, kept in GameUI's arraw field.
		game.arraw = Go("Arrow", t, 220, -420);
		Sprite(game.arraw, "arrow");

		// The tutorial's arrows of this screen.
		newbie.arraw0 = Go("Arrow0", t, 0, 260);
		Sprite(newbie.arraw0, "arrow");
		Label("Label", newbie.arraw0.transform, "", 0, 60);
		newbie.arraw2 = Go("Arrow2", t, 0, -60);
		Sprite(newbie.arraw2, "arrow");
		newbie.arraw2_label = Go("Arrow2Label", t, 0, 0);
		Label(newbie.arraw2_label, "點一下老灰阿，把他趕走！");

		// The pest and its speech bubble, under an object that stays active whichever screen is shown: the pest
		// keeps coming and shows itself only on this screen. Then the last attacks.
		Transform pest = Go("Pest", root).transform;
		GameObject bubble = Go("Bubble", pest, 0, 0);
		Sprite(bubble, "bubble");
		UILabel say = Label("Say", bubble.transform, "", 0, 0);
		// The clickable creature, 150 units below its speech bubble. It has a 100-by-120 collider
		// and a Button, and a fade-in from alpha 0 to 1 over half a second that stays disabled
		// until code enables it.
		GameObject eaterGo = Go("Eater", pest, 0, -150);
		Sprite(eaterGo, "30010_1");
		eaterGo.AddComponent<BoxCollider>().size = new Vector3(100, 120, 0);
		eaterGo.AddComponent<Button>();
		Tween<TweenPosition>(eaterGo);
		TweenAlpha ta = Tween<TweenAlpha>(eaterGo);
		ta.from = 0;
		ta.to = 1;
		ta.duration = 0.5f;
		Eater eater = eaterGo.AddComponent<Eater>();
		// Ten slots are created, all starting as null strings.
		eater.sayContent = new string[10];
		eater.say = say;
		eater.deltaTime = 10;
		eater.ratio = 50;

		GameObject lf = Go("LastFuck", t, -320, -380);
		LastFuck last = lf.AddComponent<LastFuck>();
		last.items = new GameObject[4];
		last.buttons = new Button[4];
		// Four rows 128 units apart. Relative to LastFuck at x -320 they land at -192, -64, 64 and
		// 192. Each is kept both as an object in items and as a Button in buttons.
		for (int i = 0; i < 4; i++)
		{
			Button row = Btn("Row" + i, lf.transform, "lastfuck_bg", 110, 90, 128 * (i + 1), 0, null);
			Sprite("auto", row.transform, "auto", 30, 30, 40, 30);
			Sprite("icon", row.transform, "30010_1", 50, 50, 0, 10);
			Label("time", row.transform, "", 0, -25);
			Label("Label", row.transform, "", 0, -45);
			last.items[i] = row.gameObject;
			last.buttons[i] = row;
		}

		// BuildActivityCodeBox later finds this button by its name "Lighting" under the game
		// screen, so renaming it would break that lookup.
		Button lighting = Btn("Lighting", t, "toy", 80, 80, -250, 250, null);
		lighting.gameObject.AddComponent<Lighting>().amountLabel = Label("Amount", lighting.transform, "X0", 0, -45);
		return game;
	}

	static GameObject SonPrefab(Transform root)
	{
		// Two sprite frames, "30001_1" and "30001_2", on a FrameSprite, plus a Man component. The
		// prefab is shared by the game screen and every store level row.
		GameObject go = Go("Son", root);
		Sprite(go, "30001_1");
		go.AddComponent<Man>();
		go.AddComponent<FrameSprite>().frames = new string[] { "30001_1", "30001_2" };
		Runtime.MakePrefab(go);
		return go;
	}

	// ---------------------------------------------------------------- the store

	static GameObject BuildStore(Transform root, Level[] levels, Item[] items, NewBie newbie, GameObject son, out UIScrollView scroll)
	{
		GameObject go = Go("Store", root);
		StoreUI ui = go.AddComponent<StoreUI>();
		Sprite("Bg", go.transform, "store_bg", 640, 960, 0, 0);
		// The same scroll view goes to NewBie here and back to Build through the out parameter,
		// for Operate.
		scroll = Go("Scroll", go.transform).AddComponent<UIScrollView>();
		newbie.scroll = scroll;
		Transform s = scroll.transform;

		GameObject itemPrefab = Go("LevelItem", root);
		// Uses "21000", one of the sprites BuildLevels registers in the atlas, and sets the atlas
		// on the sprite explicitly.
		Sprite(itemPrefab, "21000").atlas = atlas;
		Runtime.MakePrefab(itemPrefab);

		float y = 340;
		ui.levels = new LevelInfo[10];
		// The y decrement also runs after the last row. Rows sit at 340, 170, 0 and so on down to
		// -1190, and y ends at -1360.
		for (int i = 0; i < 10; i++, y -= 170)
			ui.levels[i] = LevelRow(s, levels[i], y, itemPrefab, son);

		ui.items = new ItemCtr[items.Length];
		for (int i = 0; i < items.Length; i++)
		{
			// Five cells per row at x -240, -120, 0, 120 and 240. y drops 130 before the first
			// cell of each row, so thirteen items fill rows at -1490, -1620 and -1750.
			float x = -240 + 120 * (i % 5);
			if (i % 5 == 0) y -= 130;
			ui.items[i] = ItemCell("Item" + items[i].index, s, x, y);
			ui.items[i].item = items[i];
		}

		// The skill row goes 150 units below the last item row (-1900 with thirteen items). The
		// MyItems block goes 180 units further down (-2080), and its ad another 100 below that.
		y -= 150;
		ui.skills = new SkillItem[6];
		for (int i = 0; i < 6; i++)
		{
			// Buttons are named Skill1000 to Skill1005 with sprites k1 to k6, spaced 100 units
			// apart from x -250 to 250.
			Button b = Btn("Skill" + (1000 + i), s, "k" + (i + 1), 100, 100, -250 + 100 * i, y, null);
			b.gameObject.AddComponent<UIDragScrollView>().scrollView = scroll;
			SkillItem si = b.gameObject.AddComponent<SkillItem>();
			si.index = 1000 + i;
			si.spriteName = "k" + (i + 1);
			si.nameLabel = Label("Name", b.transform, "", 0, -60);
			si.levelLabel = Label("Level", b.transform, "", 0, -80);
			ui.skills[i] = si;
			// Only the first skill gets a tutorial arrow, hidden until code shows it.
			if (i == 0)
			{
				GameObject arrow = Go("arraw", b.transform, 0, 90);
				Sprite(arrow, "arrow");
				arrow.SetActive(false);
			}
		}

		y -= 180;
		GameObject mine = Go("MyItems", s, 0, y);
		MyItems my = mine.AddComponent<MyItems>();
		my.itemPrefab = ItemCellPrefab(root);
		my.ad = Go("MyItemsAd", s, 0, y - 100).transform;
		ui.myItems = my;
		return go;
	}

	static LevelInfo LevelRow(Transform parent, Level level, float y, GameObject itemPrefab, GameObject son)
	{
		GameObject go = Go("Level" + level.index, parent, 0, y);
		Transform t = go.transform;
		// The row is 640 by 170, matching the 170-unit spacing BuildStore uses between rows.
		UISprite rowBg = Sprite(go, "level_row");
		rowBg.width = 640;
		rowBg.height = 170;
		LevelInfo info = go.AddComponent<LevelInfo>();
		info.level = level;
		info.atlas = atlas;
		info.background = Sprite("Background", t, level.background, 640, 170, 0, 0);
		info.mask = Sprite("Mask", t, "level_mask", 642, 170, 0, 0).gameObject;
		info.bar = Go("Bar", t, 0, 60);
		Sprite(info.bar, "level_bar").width = 640;
		info.totalLabel = Label("Total", info.bar.transform, "", -200, 0);
		info.speedLabel = Label("Speed", info.bar.transform, "", 100, 0);
		info.addBtn = Btn("Add", t, "add", 120, 60, 240, 60, "增加");
		info.addBtn.gameObject.AddComponent<UIDragScrollView>();
		info.lines = new UISprite[3];
		// Three hidden copies of the level's item sprite at the left edge, at y -40, -75 and -110.
		for (int k = 0; k < 3; k++)
		{
			info.lines[k] = Sprite("Line" + (k + 1), t, level.itemSprite, 40, 40, -320, -40 - 35 * k);
			info.lines[k].gameObject.SetActive(false);
		}
		info.itemRoot = Go("ItemRoot", t).transform;
		info.itemPrefab = itemPrefab;
		info.personRoot = Go("PersonRoot", t).transform;
		info.personPrefab = son;
		info.arraw = Go("Arrow", t, 160, 60);
		Sprite(info.arraw, "arrow");
		info.arrawDesc = Label("Label", info.arraw.transform, "", 0, 50);
		info.arraw.SetActive(false);
		// Built from the minY and maxY values the LevelInfo component holds right after
		// AddComponent, because nothing in this method assigns them.
		info.rect = new Rect(0, info.minY, 0, info.maxY);
		return info;
	}

	static ItemCtr ItemCell(string name, Transform parent, float x, float y)
	{
		Button b = Btn(name, parent, "item_cell", 110, 110, x, y, null);
		UIDragScrollView drag = b.gameObject.AddComponent<UIDragScrollView>();
		// FindInParents climbs from the cell to the nearest UIScrollView. Store cells find the
		// store's scroll view; the prefab, parented directly under the root, finds none and gets
		// null.
		drag.scrollView = NGUITools.FindInParents<UIScrollView>(b.gameObject);
		ItemCtr ctr = b.gameObject.AddComponent<ItemCtr>();
		ctr.icon = Sprite("Icon", b.transform, "", 64, 64, 0, 10);
		ctr.nameLabel = Label("Name", b.transform, "", 0, -40);
		ctr.countLabel = Label("Count", b.transform, "", 35, 35);
		return ctr;
	}

	static GameObject ItemCellPrefab(Transform root)
	{
		// Each call builds a separate ItemCell prefab. BuildStore and BuildAchievements each get
		// their own.
		ItemCtr ctr = ItemCell("ItemCell", root, 0, 0);
		Runtime.MakePrefab(ctr.gameObject);
		return ctr.gameObject;
	}

	// ---------------------------------------------------------------- achievements

	static GameObject BuildAchievements(Transform root)
	{
		GameObject go = Go("Achievements", root);
		Sprite("Bg", go.transform, "achievement_bg", 640, 960, 0, 0);
		UIScrollView scroll = Go("Scroll", go.transform).AddComponent<UIScrollView>();
		// The Types container starts at x -320. Each title and name is offset by +320, which
		// brings them back to the center.
		Transform types = Go("Types", scroll.transform, -320, 380).transform;
		AchievementType[] all = (AchievementType[])Enum.GetValues(typeof(AchievementType));
		float y = 0;
		foreach (AchievementType type in all)
		{
			GameObject tg = Go(type.ToString(), types, 0, y);
			Sprite("Title", tg.transform, "achievement_type", 640, 60, 320, 0);
			Label("Name", tg.transform, type.ToString(), 320, 0);
			AchievementTypeCtr ctr = tg.AddComponent<AchievementTypeCtr>();
			ctr.type = type;
			GameObject detail = Go("Detail", tg.transform, 0, -40);
			Tween<TweenScale>(detail);
			GameObject list = Go("List", detail.transform);
			UISprite ls = Sprite(list, "achievement_list");
			ls.width = 640;
			ls.height = 220;
			ctr.achiRoot = list;
			ctr.achiCount = Sprite("Count", tg.transform, "count_bg", 40, 40, 600, 0);
			Label("Label", ctr.achiCount.transform, "0", 0, 0);
			// Each type group takes 280 units. With n types, y ends at -280 × n, so twelve types
			// put MyAchievement at -3460 and its ad at -3560.
			y -= 280;
		}
		GameObject mine = Go("MyAchievement", scroll.transform, 0, y - 100);
		MyAchievement my = mine.AddComponent<MyAchievement>();
		my.itemPrefab = ItemCellPrefab(root);
		my.ad = Go("MyAchievementAd", scroll.transform, 0, y - 200).transform;
		return go;
	}

	// ---------------------------------------------------------------- the mountain

	static GameObject BuildMountain(Transform root, NewBie newbie)
	{
		GameObject go = Go("Mountain", root);
		Transform t = go.transform;

		Mountain m = go.AddComponent<Mountain>();
		// Fifty MountainInfo components on the Mountain object, with levels 1 to 50 and sprites m1
		// to m50.
		for (int level = 1; level <= 50; level++)
		{
			MountainInfo info = go.AddComponent<MountainInfo>();
			info.level = level;
			// HP grows by a factor of 1.8 per level and is tripled on every fifth level. Level 1
			// has 5000 HP, level 2 has 9000, and level 5 has 5000 × 1.8⁴ × 3 = 157464. The double
			// result is narrowed to float.
			info.maxHP = (float)(5000 * Math.Pow(1.8, level - 1) * (level % 5 == 0 ? 3 : 1));
			info.show = "m" + level;
		}

		m.bg = Sprite("Bg", t, "b1", 640, 960, 0, 0);
		m.moutainB = Sprite("MountainB", t, "m1", 500, 400, 0, 100);
		m.mountainArea = Sprite("Area", t, "d1", 600, 300, 40, -46);
		// The shake tween ends at (40, -46), the position the sprite is placed at, so the area
		// comes to rest where it was built.
		TweenPosition ap = Tween<TweenPosition>(m.mountainArea.gameObject);
		ap.from = new Vector3(46, -40, 0);
		ap.to = new Vector3(40, -46, 0);
		ap.duration = 0.2f;
		TweenAlpha aa = Tween<TweenAlpha>(m.mountainArea.gameObject);
		aa.from = 0.6f;
		aa.to = 1;
		aa.duration = 0.2f;
		m.moutainF = Sprite("MountainF", t, "f1", 640, 200, 0, -200);
		m.mountainName = Label("Name", t, "", 0, 420);
		m.currHp = Label("HP", t, "", 0, 380);
		m.hplength = Sprite("HPLength", t, "hp", 400, 20, 0, 350);
		m.lockSp = Sprite("Lock", t, "lock", 100, 100, 0, 100);
		m.lockedDesc = Label("LockDesc", t, "", 0, 20);

		m.momument = Sprite("Monument", t, "z5", 200, 200, 0, 0);
		m.passData = Label("PassData", m.momument.transform, "", 24, -60);
		m.momument.gameObject.SetActive(false);
		m.baiji = Btn("Baiji", t, "baiji", 120, 120, 200, -100, null);
		GameObject prompt = Go("prompt", m.baiji.transform, 0, 80);
		Label(prompt, "點我領取獎勵！");
		prompt.SetActive(false);
		m.rewardson = RewardPopup("RewardSon", t, "reward_son");
		m.rewardcoin = RewardPopup("RewardCoin", t, "reward_coin");
		m.rewardspeed = RewardPopup("RewardSpeed", t, "reward_speed");

		// Tiles are instances of smallPrefab, arranged by the grid inside this scroll view. Build
		// renames them after the scene is finished.
		UIScrollView tiles = Go("Tiles", t, -155, 0).AddComponent<UIScrollView>();
		m.scrollView = tiles;
		m.grid = Go("Grid", tiles.transform, 0, -380).AddComponent<UIGrid>();
		m.smallPrefab = TilePrefab(root);
		m.next = Btn("Next", t, "next", 60, 80, 290, -380, null);
		m.pre = Btn("Pre", t, "pre", 60, 80, -290, -380, null);
		// Starts as an empty array rather than null.
		m.distance = new float[0];

		// The controller: the mountain to tap, HP bars, pop-ups, skills and the finale.
		MountainCtr ctr = go.AddComponent<MountainCtr>();
		// The tappable mountain sits over the MountainB sprite at (0, 100). Each of its three
		// tweens ends at the button's resting state: position (0, 100), scale 1, alpha 1.
		Button mb = Btn("MountainBtn", t, "m1", 400, 400, 0, 100, null);
		TweenPosition mp = Tween<TweenPosition>(mb.gameObject);
		mp.from = new Vector3(6, 104, 0);
		mp.to = new Vector3(0, 100, 0);
		mp.duration = 0.1f;
		TweenScale ms = Tween<TweenScale>(mb.gameObject);
		ms.from = new Vector3(1.05f, 1.05f, 1);
		ms.to = new Vector3(1, 1, 1);
		ms.duration = 0.2f;
		TweenAlpha ma = Tween<TweenAlpha>(mb.gameObject);
		ma.from = 0.8f;
		ma.to = 1;
		ma.duration = 0.2f;
		ctr.mountainBtn = mb;
		ctr.effect = Sprite("effect", mb.transform, "e1", 120, 120, 0, 0);
		ctr.effect.gameObject.SetActive(false);
		ctr.effstr = new string[] { "e1", "e2", "e3", "e4", "e5" };
		ctr.arraw = Go("MountainArrow", t, 0, 250);
		ctr.arraw.SetActive(false);
		newbie.arrawMB = Go("ArrowMB", t, 0, 260);
		Sprite(newbie.arrawMB, "arrow");
		Label("Label", newbie.arrawMB.transform, "點一下大山，開始移山！", 0, 60);

		ctr.showHProot = Go("HPRoot", t, 0, 100).transform;
		// Two damage pop-up prefabs: HPCostCrit goes in showHPcost and HPCost goes in showHPcostN.
		ctr.showHPcost = DamagePrefab(root, "HPCostCrit");
		ctr.showHPcostN = DamagePrefab(root, "HPCost");
		// Four offsets above and four below the HP root, listed from left to right.
		ctr.hpUp = new List<Vector3> { new Vector3(-60, 80, 0), new Vector3(-20, 100, 0), new Vector3(20, 100, 0), new Vector3(60, 80, 0) };
		ctr.hpDown = new List<Vector3> { new Vector3(-90, -20, 0), new Vector3(-30, -30, 0), new Vector3(30, -30, 0), new Vector3(90, -20, 0) };

		Transform bars = Go("HPBars", t, 0, 320).transform;
		ctr.hplength = Go("Bar1", bars).AddComponent<UIProgressBar>();
		ctr.hplength2 = Go("Bar2", bars).AddComponent<UIProgressBar>();
		ctr.hplength3 = Go("Bar3", bars).AddComponent<UIProgressBar>();
		// All three bars get the same 400-wide "hp_bar" sprite on their own object.
		foreach (UIProgressBar bar in new UIProgressBar[] { ctr.hplength, ctr.hplength2, ctr.hplength3 })
			Sprite(bar.gameObject, "hp_bar").width = 400;
		ctr.currHPlab = Label("CurrHP", bars, "", 0, 25);
		ctr.hpLengthCount = Label("Count", bars, "X1", 220, 0);
		ctr.lastcurrATK = Label("LastATK", t, "", -200, 250);
		ctr.lastcurrCost = Label("LastCost", t, "", 200, 250);

		Transform skills = Go("Skills", t, 0, -270).transform;
		for (int i = 0; i < 6; i++)
		{
			// Buttons are named "1000" to "1005". The same number goes into skillIdx, matching the
			// MountainSkillInfo indices from BuildMountainSkills.
			Button b = Btn((1000 + i).ToString(), skills, "k" + (i + 1), 90, 90, -250 + 100 * i, 0, null);
			Transform bt = b.transform;
			MoutainSkillCtr sc = b.gameObject.AddComponent<MoutainSkillCtr>();
			sc.skillIdx = 1000 + i;
			sc.btn = b;
			sc.mask = Sprite("Mask", bt, "skill_mask", 90, 90, 0, 0);
			sc.mask.gameObject.SetActive(false);
			sc.lockUI = Sprite("Lock", bt, "skill_lock", 90, 90, 0, 0).gameObject;
			sc.time = Label("Time", bt, "", 0, -55);
			sc.desc = Sprite("Desc", bt, "skill_desc", 200, 80, 0, 100);
			Label("Label", sc.desc.transform, "", 0, 0);
			sc.UsingS = Sprite("Using", bt, "skill_using", 90, 90, 0, 0);
			// The Using sprite also carries a progress bar. It is hidden, along with its fire
			// child.
			sc.UsingS.gameObject.AddComponent<UIProgressBar>();
			sc.UsingS.gameObject.SetActive(false);
			sc.fire = Sprite("Fire", sc.UsingS.transform, "z12", 40, 40, 0, 81);
			sc.fire.gameObject.SetActive(false);
			GameObject usetime = Sprite("usetime", bt, "skill_usetime", 90, 90, 0, 0).gameObject;
			usetime.SetActive(false);
			GameObject arrow = Go("arraw", bt, 0, 90);
			Sprite(arrow, "arrow");
			arrow.SetActive(false);
			ctr.skill.Add(b);
			// Only the first skill's arrow is handed to Mountain, as skillarraw.
			if (i == 0) m.skillarraw = arrow;
		}

		// The finale is built under the mountain screen and returned hidden.
		ctr.FinalMask = BuildFinale(t, ctr);
		return go;
	}

	static UISprite RewardPopup(string name, Transform parent, string sprite)
	{
		UISprite s = Sprite(name, parent, sprite, 60, 60, 0, -50);
		Label("Label", s.transform, "", 40, 0);
		s.gameObject.SetActive(false);
		return s;
	}

	static GameObject TilePrefab(Transform root)
	{
		GameObject go = Go("Tile", root);
		go.AddComponent<BoxCollider>().size = new Vector3(70, 70, 0);
		Sprite(go, "z3");
		go.AddComponent<Button>();
		Label("index", go.transform, "", 0, 0);
		Sprite("select", go.transform, "select", 76, 76, 0, 0).gameObject.SetActive(false);
		Sprite("newflag", go.transform, "new", 30, 20, 25, 30).gameObject.SetActive(false);
		Sprite("rewardflag", go.transform, "reward", 30, 30, -25, 30).gameObject.SetActive(false);
		Runtime.MakePrefab(go);
		return go;
	}

	static GameObject DamagePrefab(Transform root, string name)
	{
		GameObject go = Go(name, root);
		Label("Label", go.transform, "", 0, 0);
		Tween<TweenPosition>(go).duration = 0.4f;
		go.AddComponent<DamegeCtr>();
		Runtime.MakePrefab(go);
		return go;
	}

	static GameObject BuildFinale(Transform parent, MountainCtr ctr)
	{
		GameObject mask = Go("FinalMask", parent);
		Sprite(mask, "final_mask").width = 640;
		Transform t = mask.transform;

		Transform bg = Go("FinalBg", t, 0, 90).transform;
		ctr.finalBg = bg;
		// Bg3 starts 300 units down and slides to 0 over three seconds. Its tween is added
		// directly, not through Tween, so it is left enabled, but the object itself is hidden.
		GameObject bg3 = Sprite("Bg3", bg, "final_bg3", 640, 400, 0, -300).gameObject;
		TweenPosition b3 = bg3.AddComponent<TweenPosition>();
		b3.from = new Vector3(0, -300, 0);
		b3.to = new Vector3(0, 0, 0);
		b3.duration = 3;
		bg3.SetActive(false);
		Sprite("Bg4", bg, "final_bg4", 640, 400, 0, 0).gameObject.SetActive(false);

		Transform man = Go("FinalMan", t, 0, -200).transform;
		ctr.finalMan = man;
		string[] frames = { "30001", "30004", "30100", "30040" };
		// Four figures 120 units apart from x -240 to 120. Each ping-pongs 40 units to the right
		// every two seconds and cycles two frames. The fourth starts hidden.
		for (int i = 0; i < 4; i++)
		{
			UISprite s = Sprite("MAN" + (i + 1), man, frames[i] + "_1", 100, 120, -240 + 120 * i, 0);
			TweenPosition tp = s.gameObject.AddComponent<TweenPosition>();
			tp.from = new Vector3(-240 + 120 * i, 0, 0);
			tp.to = new Vector3(-200 + 120 * i, 0, 0);
			tp.duration = 2;
			tp.style = UITweener.Style.PingPong;
			s.gameObject.AddComponent<FrameSprite>().frames = new string[] { frames[i] + "_1", frames[i] + "_2" };
			if (i == 3) s.gameObject.SetActive(false);
		}

		ctr.say = new UILabel[3];
		for (int i = 0; i < 3; i++)
		{
			// Three lines at y 250, 170 and 90. Only the third has starting text, and it starts
			// hidden.
			UILabel l = Label("Say" + i, t, i == 2 ? "網路連線中……" : "", 0, 250 - 80 * i);
			ctr.say[i] = l;
			TweenColor tc = Tween<TweenColor>(l.gameObject);
			tc.to = new Color(1, 0, 0, 1);
			tc.style = UITweener.Style.PingPong;
			TweenPosition tp = Tween<TweenPosition>(l.gameObject);
			// Each line rises the last 20 units into its own place while fading in over half a
			// second.
			tp.from = new Vector3(0, 230 - 80 * i, 0);
			tp.to = new Vector3(0, 250 - 80 * i, 0);
			tp.duration = 0.5f;
			TweenAlpha ta = Tween<TweenAlpha>(l.gameObject);
			ta.from = 0;
			ta.to = 1;
			ta.duration = 0.5f;
			if (i == 2) l.gameObject.SetActive(false);
		}
		// The whole finale is hidden, including the children already set up above.
		mask.SetActive(false);
		return mask;
	}

	// ---------------------------------------------------------------- top bar and dialogs

	static void BuildTop(Transform root)
	{
		GameObject go = Go("Top", root, 0, 450);
		// A coin icon, a count label starting at "x0", and a buy button along the top bar at y
		// 450.
		CoinShow cs = go.AddComponent<CoinShow>();
		Sprite("CoinIcon", go.transform, "coin", 30, 30, 180, 0);
		cs.coinShow = Label("Coins", go.transform, "x0", 230, 0);
		cs.buyBtn = Btn("Buy", go.transform, "coin_add", 40, 40, 290, 0, null);
	}

	static void BuildBuyDialog(Transform root)
	{
		GameObject go = Go("BuyDialog", root);
		Transform t = go.transform;
		Sprite("Frame", t, "dialog_bg", 500, 400, 0, 0);
		BuyDialog d = go.AddComponent<BuyDialog>();
		d.iconSprite = Sprite("Icon", t, "", 80, 80, -150, 100);
		d.titleLabel = Label("Title", t, "", 40, 130);
		d.costLabel = Label("Cost", t, "", 40, 90);
		// Color and scale tweens on the cost label, both disabled, turning it red and growing it
		// to 1.3× in 0.2 seconds.
		TweenColor tc = Tween<TweenColor>(d.costLabel.gameObject);
		tc.to = new Color(1, 0, 0, 1);
		tc.duration = 0.2f;
		TweenScale ts = Tween<TweenScale>(d.costLabel.gameObject);
		ts.to = new Vector3(1.3f, 1.3f, 1);
		ts.duration = 0.2f;
		d.totalLabel = Label("Total", t, "", 40, 50);
		d.descLabel = Label("Desc", t, "", 0, -20);
		d.buy = Btn("Buy", t, "button", 200, 70, 0, -130, "立即派遣!!!");
		d.close = Btn("Close", t, "close", 50, 50, 230, 180, null);
	}

	static GameObject BuildActivityCodeBox(Transform root, Transform game)
	{
		GameObject go = Go("ActivityCodeBox", root);
		Transform t = go.transform;
		Sprite("Frame", t, "dialog_bg", 500, 400, 0, 0);
		ActivityCodeBox box = go.AddComponent<ActivityCodeBox>();
		Label("Title", t, "兌換碼", 0, 150);
		GameObject input = Go("Input", t, 0, 50);
		Sprite(input, "input_bg").width = 360;
		box.activityCode = input.AddComponent<UIInput>();
		Label("Label", input.transform, "", 0, 0);
		box.sendBtn = Btn("Send", t, "button", 160, 60, 0, -60, "兌換");
		box.wechatBtn = Btn("Fans", t, "button", 200, 60, 0, -140, "");
		box.closeBtn = Btn("Close", t, "close", 50, 50, 230, 180, null);
		// The dialog's open button is placed on the game screen, not inside the dialog, so it
		// stays visible while the dialog is hidden.
		box.openBtn = Btn("CodeBtn", game, "code", 80, 80, 250, 250, null);
		// The game screen's two corner buttons, kept in from the screen's edges.
		LeftRight lr = game.gameObject.AddComponent<LeftRight>();
		// Found by name, so it depends on BuildGame having created "Lighting" under this
		// transform.
		lr.l = game.Find("Lighting");
		lr.r = box.openBtn.transform;
		lr.sep = 70;
		return go;
	}

	static void BuildLevelLimitBox(Transform root, GameObject codeBox)
	{
		GameObject go = Go("LevelLimitBox", root);
		Transform t = go.transform;
		Sprite("Frame", t, "dialog_bg", 500, 400, 0, 0);
		LevelLimitBox box = go.AddComponent<LevelLimitBox>();
		box.desc = Label("Desc", t, "", 0, 60);
		box.buyBtn = Btn("Buy", t, "button", 200, 70, 0, -60, "600金幣解鎖");
		box.wechatBtn = Btn("Wechat", t, "button", 200, 60, 0, -140, "兌換碼");
		box.closeBtn = Btn("Close", t, "close", 50, 50, 230, 180, null);
		// Tapping code inside LevelLimitBox can reach the activity code box through this
		// reference.
		box.codebox = codeBox;
	}

	static void BuildChargeDialog(Transform root, Transform game)
	{
		GameObject go = Go("ChargeDialog", root);
		Transform t = go.transform;
		Sprite("Frame", t, "dialog_bg", 500, 400, 0, 0);
		ChargeDialog d = go.AddComponent<ChargeDialog>();
		d.icon = Sprite("Icon", t, "60000", 80, 80, -150, 100);
		d.titleLable = Label("Title", t, "", 40, 130);
		d.descLabel = Label("Desc", t, "", 0, 30);
		TweenColor tc = Tween<TweenColor>(d.descLabel.gameObject);
		tc.to = new Color(1, 0, 0, 1);
		tc.duration = 0.2f;
		TweenScale ts = Tween<TweenScale>(d.descLabel.gameObject);
		ts.to = new Vector3(1.2f, 1.2f, 1);
		ts.duration = 0.2f;
		GameObject offer = Go("Offer", t, 0, -30);
		// ChargeItemInfo sits on its own Offer object, and its func label is a child at the
		// offer's center.
		offer.AddComponent<ChargeItemInfo>().func = Label("Func", offer.transform, "", 0, 0);
		d.submitBtn = Btn("Submit", t, "button", 200, 70, 0, -110, "立即購買！");
		d.restoreBtn = Btn("Restore", t, "button", 120, 50, -150, -170, "恢復購買");
		d.closeBtn = Btn("Close", t, "close", 50, 50, 230, 180, null);
		// Like the code box's button, this one is placed on the game screen, at (250, 150), just
		// below the code button at (250, 250).
		d.openBtn = Btn("ChargeBtn", game, "double", 80, 80, 250, 150, null);
	}

	static void BuildCoinShop(Transform root)
	{
		GameObject go = Go("CoinShop", root);
		Transform t = go.transform;
		Sprite("background", t, "dialog_bg", 500, 600, 0, -100);
		GameObject alert = Go("alert", t, 0, 180);
		Label(alert, "購買金幣");
		alert.SetActive(false);
		CoinShop shop = go.AddComponent<CoinShop>();
		// Five buttons 80 units apart from y 100 down to -220, each labeled with its coin amount.
		shop.coin_400 = Btn("Coin400", t, "coin_400", 400, 70, 0, 100, "400金幣");
		shop.coin_1200 = Btn("Coin1200", t, "coin_1200", 400, 70, 0, 20, "1200金幣");
		shop.coin_3600 = Btn("Coin3600", t, "coin_3600", 400, 70, 0, -60, "3600金幣");
		shop.coin_40000 = Btn("Coin40000", t, "coin_40000", 400, 70, 0, -140, "40000金幣");
		shop.coin_85000 = Btn("Coin85000", t, "coin_85000", 400, 70, 0, -220, "85000金幣");
		shop.close = Btn("Close", t, "close", 50, 50, 230, 180, null);
	}

	static void BuildAd(Transform root)
	{
		GameObject go = Go("Ad", root);
		Ad ad = go.AddComponent<Ad>();
		// Four ad slots: one strip along the bottom, two at the top corners, and a wide one below
		// them.
		ad.texture = Texture("Down", go.transform, 0, -440, 640, 100);
		ad.ad1 = Texture("TopL", go.transform, -250, 400, 200, 100);
		ad.ad2 = Texture("TopR", go.transform, 250, 400, 200, 100);
		ad.ad3 = Texture("Boutique", go.transform, 0, 300, 600, 100);
	}

	/// <summary>
	/// An ad: a texture with a collider and a Button, so a tap on it reaches Ad.
	/// </summary>
	static UITexture Texture(string name, Transform parent, float x, float y, int w, int h)
	{
		GameObject go = Go(name, parent, x, y);
		go.AddComponent<BoxCollider>().size = new Vector3(w, h, 0);
		go.AddComponent<Button>();
		UITexture tex = go.AddComponent<UITexture>();
		// The texture starts at zero size while the collider gets the full w by h, so the tap area
		// exists before any image is shown.
		tex.width = 0;
		tex.height = 0;
		return tex;
	}

	// ---------------------------------------------------------------- the tab bar

	static void BuildTabs(Transform root, GameObject game, GameObject store, GameObject achievements, GameObject mountain, UIScrollView storeScroll, NewBie newbie)
	{
		// The tab bar sits at y -440. Its four 150-wide buttons are spaced 160 apart at x -240,
		// -80, 80 and 240.
		GameObject go = Go("Tabs", root, 0, -440);
		Transform t = go.transform;
		Operate op = go.AddComponent<Operate>();
		op.game = game;
		op.store = store;
		op.achievement = achievements;
		op.mountain = mountain;
		op.storeScroll = storeScroll;
		op.gameBtn = Btn("Game", t, "tab_game", 150, 80, -240, 0, "兒孫");
		op.storeBtn = Btn("Store", t, "tab_store", 150, 80, -80, 0, "商店");
		op.achiBtn = Btn("Achievement", t, "tab_achievement", 150, 80, 80, 0, "成就");
		op.mountainBtn = Btn("Mountain", t, "tab_mountain", 150, 80, 240, 0, "移山");
		// Each flag is a hidden 30-by-30 sprite at the top right of its tab.
		op.eatFlag = Flag(op.gameBtn.transform, "eat_flag");
		op.storeFlag = Flag(op.storeBtn.transform, "new_flag");
		op.achiFlag = Flag(op.achiBtn.transform, "new_flag");

		// Both tutorial arrows are named "Arrow" but sit under different buttons, so their paths
		// differ.
		newbie.arraw3 = Go("Arrow", op.storeBtn.transform, 0, 90);
		Sprite(newbie.arraw3, "arrow");
		newbie.arrawM = Go("Arrow", op.mountainBtn.transform, 0, 90);
		Sprite(newbie.arrawM, "arrow");
	}

	static GameObject Flag(Transform parent, string sprite)
	{
		GameObject f = Sprite("Flag", parent, sprite, 30, 30, 55, 30).gameObject;
		f.SetActive(false);
		return f;
	}

	// ---------------------------------------------------------------- building blocks

	static GameObject Go(string name, Transform parent, float x = 0, float y = 0)
	{
		GameObject go = new GameObject(name);
		// With a null parent the object stays top level.
		if (parent != null) go.transform.parent = parent;
		// Set after parenting, so x and y are relative to the parent, and z is 0.
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	static UISprite Sprite(GameObject go, string sprite)
	{
		UISprite s = go.AddComponent<UISprite>();
		s.spriteName = sprite;
		return s;
	}

	static UISprite Sprite(string name, Transform parent, string sprite, int w, int h, float x, float y)
	{
		UISprite s = Sprite(Go(name, parent, x, y), sprite);
		s.width = w;
		s.height = h;
		return s;
	}

	static UILabel Label(GameObject go, string text)
	{
		UILabel l = go.AddComponent<UILabel>();
		l.text = text;
		return l;
	}

	static UILabel Label(string name, Transform parent, string text, float x, float y)
	{
		return Label(Go(name, parent, x, y), text);
	}

	/// <summary>
	/// A tappable widget: collider, sprite and Button, with a child "Label" when text is given.
	/// </summary>
	static Button Btn(string name, Transform parent, string sprite, int w, int h, float x, float y, string text)
	{
		GameObject go = Go(name, parent, x, y);
		// The collider has the same width and height as the sprite, so the tap area matches what
		// is drawn.
		go.AddComponent<BoxCollider>().size = new Vector3(w, h, 0);
		UISprite s = Sprite(go, sprite);
		s.width = w;
		s.height = h;
		Button b = go.AddComponent<Button>();
		// The text goes on a child named "Label", which BuildMessageBox looks up by that name.
		if (text != null) Label("Label", go.transform, text, 0, 0);
		return b;
	}

	/// <summary>
	/// A tween the code starts itself: it begins disabled.
	/// </summary>
	static T Tween<T>(GameObject go) where T : UITweener
	{
		T tw = go.AddComponent<T>();
		// Disabled on creation so it does not play until code enables it. Tweens added with
		// AddComponent directly, such as those in BuildFinale, skip this.
		tw.enabled = false;
		return tw;
	}
}
