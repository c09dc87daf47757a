// The start: builds the game's scenes and prefabs in code, as the Unity player would load them
// (scenes are not written as files), then fills every still-empty serialized reference with a
// placeholder of its type, as a loaded scene would hold one there.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using UnityEngine;
using Object = UnityEngine.Object;

namespace MyStalker.Host
{
	/// <summary>
	/// Start must run first: it clears the shared statics, registers the prefabs and builds the
	/// pre-launch scene, whose script later loads the main scene by name. Each builder wires the
	/// fields the game reads by hand before calling Fill, so Fill only covers what is still empty.
	/// </summary>
	public static class Scenes
	{
		/// <summary>
		/// Enemies are put on this layer and gc.pickLayer is its mask, 1 &lt;&lt; 8 = 256, so picks
		/// hit only layer 8; characters built with enemy false stay on layer 0.
		/// </summary>
		public const int CharacterLayer = 8;

		// Lengths of the serialized arrays the game indexes.
		static readonly Dictionary<string, int> arrayLengths = new Dictionary<string, int>
		{
			{ "ownPos", 4 }, { "attackedSounds", 5 }, { "stars", 5 }, { "images", 2 },
		};

		/// <summary>Starts the player afresh: settings, prefabs, the main scene's registration, then the pre-launch scene.</summary>
		public static void Start(string dataPath, IEnumerable<string> installedApps = null)
		{
			Engine.Reset();
			// KillAll empties the tween list, so a tween from an earlier start cannot move objects
			// or fire its OnComplete in the new run.
			DG.Tweening.DOTween.KillAll();
			Engine.PersistentDataPath = dataPath;
			Directory.CreateDirectory(dataPath);
			// Drops any preferences cached by an earlier start; the next read loads
			// PlayerPrefs.txt from the data path set just above.
			PlayerPrefs.Reload();
			foreach (string app in installedApps ?? new string[0]) Engine.InstalledApps.Add(app);
			// A new process: the game's static registry, queues and plug-in events start empty.
			foreach (Type t in new[] { typeof(GoogleIABManager), typeof(EtceteraAndroidManager), typeof(EasyTouch), typeof(Prime31.FacebookManager), typeof(Prime31.TwitterManager) })
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).Where(f => typeof(Delegate).IsAssignableFrom(f.FieldType)))
					f.SetValue(null, null);
			// Every public static field of G is cleared; PreLaunchScript.Awake sets G.PreLaunch
			// again once the pre-launch scene is built.
			foreach (FieldInfo f in typeof(G).GetFields(BindingFlags.Static | BindingFlags.Public)) f.SetValue(null, null);
			typeof(NativeAlert).GetField("alertQueue", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, new List<AlertParams>());
			RandomMove.ResumeAllRandomMove();
			EtceteraAndroid.ShownAlert = null;
			// Prefabs come before either scene, since Resources.Load looks in Engine.prefabs
			// before it falls back to text files and blank art.
			RegisterPrefabs();
			// Registered under the same name LoadAppliData passes to Application.LoadLevel, so a
			// successful download leads to BuildMain.
			Engine.RegisterScene(PreLaunchScript.MAIN_SCENE, BuildMain);
			Engine.LoadScene(BuildPreLaunch);
		}

		static void BuildPreLaunch()
		{
			GameObject root = new GameObject("PreLaunch");
			PreLaunchScript pre = root.AddComponent<PreLaunchScript>();
			GameObject button = Child(root, "ReconnectButton");
			button.AddComponent<OnReconnect>();
			pre.reconnectButtonSprite = button.AddComponent<UI2DSprite>();
			button.AddComponent<UIButton>();
			pre.reconnectButton = button;
			// Fill gives reconnectSprite a blank Sprite but leaves appData null, because
			// Placeholder skips Hashtable; LoadAppliData sets it after a successful download.
			Fill(root, false);
			// Hidden only after Fill; LoadAppliData shows it again when the download fails.
			button.SetActive(false);
		}

		/// <summary>
		/// Each controller is a root object; children and prefabs are wired by hand, Fill supplies
		/// every other serialized reference, then parts move under their screens and the screens
		/// that start closed are switched off.
		/// </summary>
		static void BuildMain()
		{
			new GameObject("GameMaster").AddComponent<GameMaster>();
			new GameObject("Profile").AddComponent<Profile>();
			AdController ad = new GameObject("AdController").AddComponent<AdController>();
			ad.gameFEATController = Child(ad.gameObject, "GameFEAT").AddComponent<GameFEATController>();
			new GameObject("IAPController").AddComponent<IAPController>();
			new GameObject("NativeAlert").AddComponent<NativeAlert>();
			UIController ui = new GameObject("UIController").AddComponent<UIController>();
			ui.audio = ui.gameObject.AddComponent<AudioSource>();
			TalkScreenController talk = new GameObject("TalkScreen").AddComponent<TalkScreenController>();
			EnemySpawning spawn = new GameObject("EnemySpawning").AddComponent<EnemySpawning>();
			GameController gc = new GameObject("GameController").AddComponent<GameController>();
			gc.gameObject.AddComponent<EasyTouch>();

			// What the logic rests on
			gc.gameplayRoot = Child(gc.gameObject, "GameplayRoot");
			gc.gameplayCamera = Child(gc.gameObject, "GameplayCamera").AddComponent<Camera>();
			gc.pickLayer = 1 << CharacterLayer;
			gc.floor = Child(gc.gameObject, "Floor").AddComponent<MovableRegion>();
			gc.floor.regionCollider = gc.floor.gameObject.AddComponent<PolygonCollider2D>();
			gc.floor.regionCollider.size = new Vector2(1000, 800);
			// With the position set next, these points make a rectangle covering x −500 to 500 and
			// y −800 to 0 in world space, which holds the spawn points at y −450.
			gc.floor.regionCollider.points = new[] { new Vector2(-500, -400), new Vector2(500, -400), new Vector2(500, 400), new Vector2(-500, 400) };
			gc.floor.transform.position = new Vector3(0, -400, 0);
			gc.spawnPointsGO = Child(gc.gameObject, "SpawnPoints");
			// Five children named Spawn, 200 apart along y −450.
			foreach (float x in new[] { -400f, -200f, 0f, 200f, 400f }) At(Child(gc.spawnPointsGO, "Spawn"), x, -450);
			GameObject enemy = Engine.BuildPrefab("Prefabs/Enemy/enemy", () => CharacterPrefab("Enemy", typeof(EnemyCharacter), true));
			gc.enemyPrefab = spawn.enemyPrefab = enemy;
			At(Child(gc.gameObject, "OutOfScreenPos"), 900, -400);
			At(Child(gc.gameObject, "OutOfScreenPosY"), 0, -1200);
			// Found by name, so the string must match the child's name above.
			gc.outofscreenPos = gc.transform.Find("OutOfScreenPos");
			gc.mcSpawnPoint = At(Child(gc.gameObject, "McSpawnPoint"), -700, -400);
			gc.tf_mcWalkFirstAllLv = new[] { Pos(gc, "Walk1", -300, -400), Pos(gc, "Walk2", -100, -400), Pos(gc, "Walk3", 0, -400) };
			gc.polePosition = Pos(gc, "Pole", -700, -300);
			gc.manPosition = Pos(gc, "Man", -750, -300);
			gc.mcIntroPos1 = Pos(gc, "McIntro1", -200, -300);
			gc.mcIntroPos2 = Pos(gc, "McIntro2", -100, -300);
			gc.manIntroPos1 = Pos(gc, "ManIntro1", -350, -300);
			gc.mc_pos_lv1 = Pos(gc, "McLv1", 0, -300);
			gc.tf_posMCResume = Pos(gc, "McResume", 0, -350);
			gc.tutorial = Child(gc.gameObject, "Tutorial").AddComponent<Tutorial>();
			gc.tutorial.gameplayRoot = gc.gameplayRoot;
			gc.tutorial.mcInitialPos = Pos(gc, "TutMcInitial", -200, -300);
			gc.tutorial.enemyInitialPos = Pos(gc, "TutEnemyInitial", 700, -400);
			gc.tutorial.IntroEnemyPos = Pos(gc, "TutEnemyIntro", 150, -400);
			gc.tutorial.IntroPos2 = Pos(gc, "TutIntro2", 300, -300);
			gc.endingCutscene = Child(gc.gameObject, "EndingCutscene").AddComponent<EndingCutscene>();
			gc.endingCutscene.gameplayerRoot = gc.gameplayRoot;
			gc.endingCutscene.posMC = new[] { Pos(gc, "EndMc1", -200, -300), Pos(gc, "EndMc2", -100, -300) };
			gc.endingCutscene.posMan = new[] { Pos(gc, "EndMan1", -700, -300), Pos(gc, "EndMan2", -350, -300), Pos(gc, "EndMan3", -300, -300) };
			gc.endingCutscene.posEnemy = new[] { Pos(gc, "EndEnemy1", 700, -300), Pos(gc, "EndEnemy2", 200, -300), Pos(gc, "EndEnemy3", 100, -300) };

			talk.zoomScript = Child(talk.gameObject, "ZoomCamera").AddComponent<ZoomCamera>();
			// Each name is both the last part of the prefab path and a public field of
			// TalkScreenController set by reflection, so its spelling must match the field;
			// GetField gives null for a missing one and SetValue then throws.
			foreach (string name in new[] { "pf_effectBack", "pf_accessory", "pf_item", "pf_efftectFront" })
			{
				// Each iteration captures its own name, so every builder makes an object with its
				// own name even if it runs later.
				GameObject item = Engine.BuildPrefab("Prefabs/Talk/" + name, () => { GameObject g = new GameObject(name); g.AddComponent<UI2DSprite>(); return g; });
				typeof(TalkScreenController).GetField(name).SetValue(talk, item);
			}
			talk.obj_truthDoor_enemy = TruthDoorCharacter(talk.gameObject, "TruthDoorEnemy");
			talk.obj_truthDoor_man = TruthDoorCharacter(talk.gameObject, "TruthDoorMan");
			talk.posOutScreen_enemy = At(Child(talk.gameObject, "OutEnemy"), 900, 0).transform;
			talk.posOutScreen_man = At(Child(talk.gameObject, "OutMan"), 900, 0).transform;

			ui.storyList = ScrollView(ui.gameObject, "StoryList");
			ui.collectionScrollView = ScrollView(ui.gameObject, "CollectionList");
			ui.storyListItemPrefab = Engine.BuildPrefab("Prefabs/UI/StoryItem", () => ListItem("StoryItem"));
			ui.collectionItemPrefab = Engine.BuildPrefab("Prefabs/UI/CollectionItem", () => ListItem("CollectionItem"));
			ui.collectionTabBGs = Enumerable.Range(1, 3).Select(i => Child(ui.gameObject, "TabBG_" + i)).ToArray();
			ui.storyBookButtonSprite = Child(ui.gameObject, "StoryBookButton").AddComponent<UI2DSprite>();
			ui.storyBookButtonSprite.gameObject.AddComponent<UIButton>();
			ui.collectionButtonSprite = Child(ui.gameObject, "CollectionButton").AddComponent<UI2DSprite>();
			ui.collectionButtonSprite.gameObject.AddComponent<UIButton>();
			ui.shopPage = Child(ui.gameObject, "ShopPage");
			ShopPage shop = ui.shopPage.AddComponent<ShopPage>();
			shop.btnBuyX3 = Child(ui.shopPage, "btnBuyX3").AddComponent<UITexture>();
			shop.btnBuyX3.gameObject.AddComponent<BoxCollider2D>();
			shop.btnBuySuperRare = Child(ui.shopPage, "btnBuySuperRare").AddComponent<UITexture>();
			shop.btnBuySuperRare.gameObject.AddComponent<BoxCollider2D>();
			ui.ingameDialog = Child(ui.gameObject, "IngameDialog").AddComponent<IngameDialog>();
			// GetComponent finds a UITexture only if adding BlinkUITexture put one on the object;
			// none is added here.
			ui.ingameDialog.buttonTexture = Child(ui.ingameDialog.gameObject, "NextButton").AddComponent<BlinkUITexture>().GetComponent<UITexture>();
			ui.ingameDialog.buttonTexture.gameObject.AddComponent<BoxCollider2D>();
			ui.ingameDialog.frameTexture = Child(ui.ingameDialog.gameObject, "Frame").AddComponent<UITexture>();
			ui.ingameDialog.frameTexture.gameObject.AddComponent<BoxCollider2D>();
			ui.ingameDialog.frameButton = ui.ingameDialog.buttonTexture.gameObject.AddComponent<UIButton>();
			gc.endingCutscene.ingameDialog = ui.ingameDialog;

			// Fills every root after the hand wiring, so only fields still null get new values;
			// ToList takes the roots first, since Fill creates objects while it runs.
			foreach (GameObject root in Engine.LiveObjects().Where(g => g.transform.parent == null).ToList()) Fill(root, false);
			// These objects exist only once Fill has made them, so the UITexture can be added only
			// after the call above.
			foreach (GameObject touch in new[] { ui.ingameDialog.touchAboveGO, ui.ingameDialog.touchBelowGO, ui.ingameDialog.touchStatusGO, ui.ingameDialog.touchUsePheromoneGO })
				touch.AddComponent<UITexture>();
			// A screen's parts stand inside its container or panel, so they hide with it.
			foreach (MonoBehaviour screen in Engine.FindAll<MonoBehaviour>())
				if (screen.GetType().GetField("container")?.GetValue(screen) is GameObject container)
					foreach (Transform part in screen.transform) if (part != container.transform) part.parent = container.transform;
			// These parts were made by Fill as children of the controller's object; moving them
			// under the panel makes them hide with it when the panel is switched off below.
			foreach (Component part in new Component[] { talk.frameText, talk.textBox.transform, talk.manSprite, talk.bgSprite })
				part.transform.parent = talk.talkPanel.transform;
			foreach (Component part in new Component[] { ui.storyList, ui.storyListStartPos, ui.storyPage1.transform, ui.storyPage2.transform, ui.storyNextButton.transform })
				part.transform.parent = ui.storyListScreen.transform;
			foreach (Component part in new Component[] { ui.collectionScrollView, ui.collectionStartPos, ui.mcUnlockedLabel, ui.enemyUnlockedLabel, ui.genericUnlockedLabel,
				ui.totalUnlockedLabel, ui.collectionNextPage.transform, ui.collectionPrevPage.transform, ui.collectionCompRate1.transform, ui.collectionCompRate2.transform })
				part.transform.parent = ui.collectionScreen.transform;
			// For the same reason, the picture and the interstitial ad controller go under their
			// containers.
			ui.unlockPictureSprite.transform.parent = ui.unlockPictureScreen.transform;
			ad.interAdController.transform.parent = ad.interAdContainer.transform;

			// What starts hidden
			foreach (GameObject hidden in new[] { ui.storyListScreen, ui.collectionScreen, ui.unlockPictureScreen, ui.shopPage, ui.wallAd,
				ui.statusPanel.gameObject, ui.profileScreenMC.container, ui.profileScreenEnemy.container, ui.newCharacterScreen.container,
				ui.ingameDialog.container, ui.blackPanel, ui.inputBlocker, ui.statusPanel.soundSetting, ad.interAdContainer, ad.specialAdContainer,
				ad.interAdController.container, gc.tutorial.container, gc.endingCutscene.container, gc.endingCutscene.obj_talkContainer,
				gc.blackenScreen, talk.talkPanel.gameObject, talk.dialogPanel.gameObject, talk.endingEffect,
				talk.obj_truthDoor_enemy, talk.obj_truthDoor_man, ui.collectionPrevPage })
				hidden.SetActive(false);
			// The transition panel starts transparent but stays active, unlike the objects above.
			ui.transitionPanel.alpha = 0f;
		}

		/// <summary>
		/// An EnemyCharacter built with enemy false, so it is on layer 0 and outside pickLayer; it
		/// gets no Fill of its own, as the main scene's Fill reaches it through the TalkScreen
		/// tree.
		/// </summary>
		static GameObject TruthDoorCharacter(GameObject parent, string name)
		{
			GameObject go = CharacterObject(name, typeof(EnemyCharacter), false);
			go.transform.parent = parent.transform;
			go.GetComponent<EnemyCharacter>().randomMoveFromStart = false;
			return go;
		}

		static UIScrollView ScrollView(GameObject parent, string name)
		{
			UIScrollView view = Child(parent, name).AddComponent<UIScrollView>();
			view.gameObject.AddComponent<UIScrollBar>();
			return view;
		}

		/// <summary>
		/// Its two positions mark where the next item goes (120 below) and where the next row
		/// starts (200 to the right); Fill runs with prefab true, so GameObject fields named pf_…,
		/// …Prefab or weapon_… become separate roots.
		/// </summary>
		static GameObject ListItem(string name)
		{
			GameObject go = new GameObject(name);
			go.AddComponent<UITexture>();
			GenericScrollItem item = go.AddComponent<GenericScrollItem>();
			item.nextItemPos = At(Child(go, "NextItem"), 0, -120).transform;
			item.nextRowPos = At(Child(go, "NextRow"), 200, 0).transform;
			Fill(go, true);
			return go;
		}

		// Prefabs: the heroes, the enemies, the tutorial enemy, the boy and the ending enemy.
		static void RegisterPrefabs()
		{
			CharacterData tutorialData;
			// Reads character_info.xml or .txt as a TextAsset; if the file is missing the cast
			// gives null and .text throws, and First throws if no enemy entry has ResourceId 27,
			// so the start fails rather than building a tutorial enemy without data.
			using (StringReader reader = new StringReader(((TextAsset)Resources.Load("character_info")).text))
				tutorialData = ((CharacterCollectionData)new XmlSerializer(typeof(CharacterCollectionData)).Deserialize(reader)).Characters
					.First(c => c.Type == CharacterData.TYPE_ENEMY_CHARACTER && c.ResourceId == "27");
			foreach (Type type in typeof(PlayerCharacter).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(PlayerCharacter))))
			{
				// Takes the two characters after the first six of the type name, e.g.
				// Player03Character gives 03 and the name MC_03; a type name shorter than eight
				// characters throws.
				string name = "MC_" + type.Name.Substring(6, 2);
				Engine.BuildPrefab("Prefabs/MC/" + name, () => CharacterPrefab(name, type, false));
			}
			Engine.BuildPrefab("Prefabs/Enemy/enemyTutorial", () =>
			{
				GameObject go = CharacterPrefab("enemyTutorial", typeof(TutorialEnemy), true);
				// The data is read once above, so every build of this prefab shares the same
				// CharacterData object.
				go.GetComponent<TutorialEnemy>().characterData = tutorialData;
				go.GetComponent<TutorialEnemy>().enemyId = tutorialData.ResourceId;
				return go;
			});
			// Boy is built with enemy false, so it stays on layer 0, while EnemyEnding uses the
			// enemy layer.
			Engine.BuildPrefab("Prefabs/Others/Boy", () => CharacterPrefab("Boy", typeof(EnemyCharacter), false));
			Engine.BuildPrefab("Prefabs/Others/EnemyEnding", () => CharacterPrefab("EnemyEnding", typeof(EnemyCharacter), true));
		}

		/// <summary>
		/// Fill runs with prefab true before the Player03 step, because pf_obj_car is null until
		/// Fill makes it a separate root object; the three parts are then added under it.
		/// </summary>
		static GameObject CharacterPrefab(string name, Type type, bool enemy)
		{
			GameObject go = CharacterObject(name, type, enemy);
			Fill(go, true);
			if (go.GetComponent<Player03Character>() != null)
				foreach (string part in new[] { "Sprite1", "Sprite2", "PosThrowBucket" }) Child(go.GetComponent<Player03Character>().pf_obj_car, part);
			return go;
		}

		static GameObject CharacterObject(string name, Type type, bool enemy)
		{
			GameObject go = new GameObject(name) { layer = enemy ? CharacterLayer : 0 };
			// The cast throws if type does not derive from Character.
			Character character = (Character)go.AddComponent(type);
			go.AddComponent<Animator>();
			go.AddComponent<RandomMove>();
			go.AddComponent<BoxCollider2D>().size = new Vector2(120, 200);
			GameObject sprite = Child(go, "Sprite");
			character.sprite = sprite.AddComponent<SpriteRenderer>();
			sprite.AddComponent<UpdateSortLayer>();
			// attackedPos sits at the enemy's local (−80, 0); PlayerCharacter's attack and dispose
			// tweens move the hero there.
			if (character is EnemyCharacter e)
			{
				e.skinChangeScript = sprite.AddComponent<CharacterSkinChange>();
				e.attackedPos = At(Child(go, "AttackedPos"), -80, 0).transform;
				e.weaponPos = At(Child(go, "WeaponPos"), 0, 40).transform;
				Child(go, "WeaponRope");
				Child(go, "WeaponUmbrella");
			}
			return go;
		}

		static GameObject Child(GameObject parent, string name)
		{
			GameObject go = new GameObject(name);
			go.transform.parent = parent.transform;
			return go;
		}

		static GameObject At(GameObject go, float x, float y)
		{
			go.transform.localPosition = new Vector3(x, y, 0);
			return go;
		}

		/// <summary>
		/// A named child of the owner's object at local (x, y), returned as its Transform.
		/// </summary>
		static Transform Pos(Component owner, string name, float x, float y) { return At(Child(owner.gameObject, name), x, y).transform; }

		/// <summary>Fills each still-empty serialized field of the tree's components with a placeholder of its type.</summary>
		static void Fill(GameObject root, bool prefab)
		{
			// Starts with every component in the tree, inactive ones included; Placeholder queues
			// the components it creates, so their fields are filled too.
			Queue<Component> queue = new Queue<Component>(root.GetComponentsInChildren<Component>(true));
			while (queue.Count > 0)
			{
				Component c = queue.Dequeue();
				// Walks from the component's own class up through its bases and stops at the first
				// class from Unity's assembly, so fields declared there are left alone;
				// DeclaredOnly keeps a field from being visited twice.
				for (Type t = c.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						// Only fields that are public or carry [SerializeField] and are not
						// readonly are filled; those with [HideInInspector] or [NonSerialized] are
						// skipped.
						if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsInitOnly || f.IsDefined(typeof(HideInInspector)) || f.IsDefined(typeof(NonSerializedAttribute))) continue;
						object value = f.GetValue(c);
						if (f.FieldType == typeof(string)) { if (value == null) f.SetValue(c, ""); continue; }
						// Values set before Fill always win, and fields typed as Character or a
						// subclass stay null.
						if (value != null || typeof(Character).IsAssignableFrom(f.FieldType)) continue;
						if (f.FieldType.IsArray)
						{
							Type element = f.FieldType.GetElementType();
							// Only arrays of Unity objects named in arrayLengths get elements,
							// e.g. a Sprite[] called stars gets five values stars_0 to stars_4;
							// every other array is made empty.
							int length = typeof(Object).IsAssignableFrom(element) && arrayLengths.ContainsKey(f.Name) ? arrayLengths[f.Name] : 0;
							Array array = Array.CreateInstance(element, length);
							for (int i = 0; i < length; i++) array.SetValue(Placeholder(element, f.Name + "_" + i, c.gameObject, prefab, queue), i);
							f.SetValue(c, array);
						}
						else f.SetValue(c, Placeholder(f.FieldType, f.Name, c.gameObject, prefab, queue));
					}
			}
		}

		/// <summary>
		/// Makes a new value of the field's type, named after the field; types no rule matches,
		/// such as interfaces or abstract components, get null.
		/// </summary>
		static object Placeholder(Type type, string name, GameObject owner, bool prefab, Queue<Component> queue)
		{
			if (type == typeof(GameObject))
				return prefab && (name.StartsWith("pf_") || name.EndsWith("Prefab") || name.StartsWith("weapon_")) ? new GameObject(name) : Child(owner, name);
			if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
			{
				GameObject go = Child(owner, name);
				Component c = type == typeof(Transform) ? go.transform : go.AddComponent(type);
				// Every component now on the child is queued, so Fill fills its fields as well.
				foreach (Component added in go.GetComponents<Component>()) queue.Enqueue(added);
				return c;
			}
			if (type == typeof(Texture) || type == typeof(Texture2D)) return new Texture2D(2, 2) { name = name };
			if (type == typeof(Sprite)) return new Sprite { name = name };
			if (type == typeof(AudioClip)) return new AudioClip { name = name };
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
			// Serializable classes with a parameterless constructor get a fresh instance;
			// delegates and Hashtable are excluded and stay null.
			if (type.IsClass && type.IsDefined(typeof(SerializableAttribute)) && type.GetConstructor(Type.EmptyTypes) != null
				&& !typeof(Delegate).IsAssignableFrom(type) && type != typeof(Hashtable)) return Activator.CreateInstance(type);
			return null;
		}
	}
}
