// The host does the Unity player's part and no more: it builds the build's three scenes from the
// game's own components (as Unity loads the scene files), gives the serialized fields their values
// (the Inspector's part, plus a small filler for the UI bits the code only needs to exist), loads the
// game's assets from data/*.json, builds the character prefabs, and turns typed lines into player input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Quanenex;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace GameHost
{
    /// <summary>
    /// Holds every piece of state in statics, so the order matters: Setup loads the data and
    /// registers the scene builders, and each builder then runs FillAll last to drain the lists
    /// that its own Add and Panel calls collected.
    /// </summary>
    public static class Host
    {
        // ------------------------------------------------------------------ data (the assets)
        static string dataDirOverride;

        /// <summary>The folder holding characters.json: GAME_DATA_DIR, else the first data/ found
        /// walking up from the program's folder or the current directory.</summary>
        public static string DataDir
        {
            // Resolves the folder again on each read, in this order: the value set through the
            // setter, then GAME_DATA_DIR, then a search upward for data/characters.json.
            get
            {
                // An assigned folder wins even over the environment variable; assigning null
                // brings back the normal lookup.
                if (dataDirOverride != null) return dataDirOverride;
                string env = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                // An empty variable counts as unset; a relative value is resolved against the
                // current directory.
                if (!string.IsNullOrEmpty(env)) return Path.GetFullPath(env);
                // The program's folder and every folder above it are checked before the current
                // directory is searched. For example, a program in /a/b/bin with
                // /a/data/characters.json present resolves to /a/data.
                foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
                    for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                        if (File.Exists(Path.Combine(d.FullName, "data", "characters.json")))
                            return Path.Combine(d.FullName, "data");
                // Nothing is cached, so this is thrown on every access while no data folder can be
                // found.
                throw new DirectoryNotFoundException("no data/characters.json above " + AppContext.BaseDirectory);
            }
            set { dataDirOverride = value; }
        }

        /// <summary>
        /// With the string-enum converter, enum fields in the data files can be written as their
        /// member names.
        /// </summary>
        static readonly JsonSerializer Json = JsonSerializer.Create(new JsonSerializerSettings { Converters = { new StringEnumConverter() } });

        /// <summary>
        /// Each call resolves DataDir again and parses the whole file into a token tree.
        /// </summary>
        static JToken Read(string file) => JToken.Parse(File.ReadAllText(Path.Combine(DataDir, file)));
        /// <summary>
        /// Goes through the shared serializer, so enum names in these files are converted the same
        /// way.
        /// </summary>
        static T Load<T>(string file) => Read(file).ToObject<T>(Json);

        // Loaded once per Setup and shared by every scene, like Unity's assets.
        static List<JObject> characterData;
        /// <summary>
        /// Each chapter's Stages are asset instances built by LoadStage, not plain deserialized
        /// objects.
        /// </summary>
        static List<ChapterData> chapters;
        static StageResourcesValue pvpStage;
        /// <summary>
        /// Both lists are null until BuildPrefabs runs, and they are reset to null by LoadData;
        /// null means "not built for the current data".
        /// </summary>
        static List<GameObject> characterPrefabs, pvpEnemyPrefabs;

        /// <summary>
        /// The asset is made with CreateInstance and then has its fields populated from the JSON
        /// object, so any key that matches a field overwrites that field's default.
        /// </summary>
        static T Populate<T>(JObject source, string name) where T : ScriptableObject
        {
            T asset = ScriptableObject.CreateInstance<T>();
            using (JsonReader reader = source.CreateReader()) Json.Populate(reader, asset);
            // The name is assigned after populating, so it wins over any matching key in the JSON.
            asset.name = name;
            return asset;
        }

        /// <summary>
        /// The token must be a JSON object, or the cast throws; the asset takes its StageID as its
        /// name.
        /// </summary>
        static StageResourcesValue LoadStage(JToken token) => Populate<StageResourcesValue>((JObject)token, (string)token["StageID"]);

        /// <summary>
        /// Must run before any scene is built, because the builders read characterData, chapters
        /// and pvpStage from here.
        /// </summary>
        static void LoadData()
        {
            // characters.json must be an array of objects; any other element makes Cast throw.
            characterData = ((JArray)Read("characters.json")).Cast<JObject>().ToList();
            JObject chapterFile = (JObject)Read("chapters.json");
            chapters = new List<ChapterData>();
            foreach (JObject c in chapterFile["Chapters"])
            {
                // Works on a clone so that removing Stages leaves the original intact for the next
                // step, which still reads c["Stages"].
                JObject head = (JObject)c.DeepClone();
                // Stages is taken out so ToObject fills only the chapter header; the stages are
                // then built one by one as assets.
                head.Remove("Stages");
                ChapterData chapter = head.ToObject<ChapterData>(Json);
                chapter.Stages = c["Stages"].Select(LoadStage).ToList();
                chapters.Add(chapter);
            }
            pvpStage = LoadStage(chapterFile["PvpStage"]);
            // Clearing the prefab cache makes the next SPLASH build create rigs from the freshly
            // loaded characters.
            characterPrefabs = pvpEnemyPrefabs = null;
        }

        // ------------------------------------------------------------------ start
        public static void Setup()
        {
            EngineLoop.Reset();
            // A new player process starts with the game's static singletons empty.
            foreach (Type t in GameAsm.GetTypes().Where(t => !t.ContainsGenericParameters))
            {
                // Looks for a static field called Instance, public or not. Open generic types are
                // skipped because their static fields cannot be read or written without type
                // arguments.
                FieldInfo f = t.GetField("Instance", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static);
                // Only writable fields of a UnityEngine.Object type are cleared; readonly fields
                // and fields of other types keep their values.
                if (f != null && !f.IsInitOnly && typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType)) f.SetValue(null, null);
            }
            // Loaded before any scene is registered or loaded, because the builders read the
            // shared data as soon as a scene is built.
            LoadData();
            // SPLASH is registered first, at position 0, which is the index loaded below.
            EngineLoop.AddScene("SPLASH", BuildSplash);
            EngineLoop.AddScene("MENU", BuildMenu);
            EngineLoop.AddScene("MAIN", BuildMain);
            SceneManager.LoadScene(0);
            EngineLoop.Tick();
        }

        /// <summary>Runs frames until `scene` is the active scene (at most maxSeconds of game time),
        /// then a few more so its scripts have started; true if it got there.</summary>
        public static bool RunUntilScene(string scene, float maxSeconds = 15f)
        {
            // The frame budget is maxSeconds divided by the frame step. For example, a step of
            // 0.05 gives the default 15 seconds a limit of 300 frames. The loop ends early once
            // the active scene's name matches.
            for (int i = 0; i < maxSeconds / EngineLoop.FrameStep && SceneManager.GetActiveScene().name != scene; i++) EngineLoop.Tick();
            // These extra frames run even if the scene was never reached.
            for (int i = 0; i < FramesAfterCommand; i++) EngineLoop.Tick();
            // Checked after the extra frames, so a switch that happens during them still counts as
            // success.
            return SceneManager.GetActiveScene().name == scene;
        }

        // ------------------------------------------------------------------ building helpers
        static readonly Assembly GameAsm = typeof(GlobalManager).Assembly;
        /// <summary>
        /// The game components added during the current scene build, waiting for FillAll.
        /// </summary>
        static readonly List<Component> built = new List<Component>();
        /// <summary>
        /// Overrides the name a component's filled fields start with; without an entry, the
        /// component's type name is used.
        /// </summary>
        static readonly Dictionary<Component, string> prefixes = new Dictionary<Component, string>();
        /// <summary>
        /// Maps a prefix or a "Type.field" key to the panel that the filler's new objects should be
        /// parented under.
        /// </summary>
        static readonly Dictionary<string, GameObject> owners = new Dictionary<string, GameObject>();

        /// <summary>
        /// The position is set after parenting, so x and y are relative to the parent; z is always
        /// 0, and deactivation comes last.
        /// </summary>
        static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, bool active = true)
        {
            GameObject go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent.transform);
            go.transform.localPosition = new Vector3(x, y, 0);
            if (!active) go.SetActive(false);
            return go;
        }

        /// <summary>Adds a component; the game's own components are remembered for the filler.</summary>
        static T Add<T>(GameObject go, string fillPrefix = null) where T : Component
        {
            T c = go.AddComponent<T>();
            // Components from other assemblies, such as Image or Animator, are returned without
            // being recorded, so the filler never touches them.
            if (typeof(T).Assembly != GameAsm) return c;
            built.Add(c);
            // Without a prefix, FillAll names this component's children after its type, not after
            // its object.
            if (fillPrefix != null) prefixes[c] = fillPrefix;
            return c;
        }

        /// <summary>
        /// Assets are plain new instances that only get a name, with no GameObject of their own.
        /// </summary>
        static T Asset<T>(string name) where T : UnityEngine.Object, new() => (T)Named(new T(), name);
        static UnityEngine.Object Named(UnityEngine.Object asset, string name) { asset.name = name; return asset; }

        static Transform Point(string name, GameObject parent, float x, float y) => Obj(name, parent, x, y).transform;

        /// <summary>
        /// The Image goes onto the same object as the Button; SoundUI later reads that Image back
        /// through GetComponent.
        /// </summary>
        static Button ButtonObj(string name, GameObject parent)
        {
            GameObject go = Obj(name, parent);
            go.AddComponent<Image>();
            return go.AddComponent<Button>();
        }

        // Hit numbers: a Text that starts disabled (free) plus the Animator whose "show" clip shows it.
        static GameObject[] HitTexts(string name, GameObject parent, int count, float y)
        {
            GameObject[] hits = new GameObject[count];
            // The texts are named name[0], name[1] and so on, and all of them sit at the same
            // height y on the parent.
            for (int i = 0; i < count; i++)
            {
                hits[i] = Obj(name + "[" + i + "]", parent, 0, y);
                hits[i].AddComponent<Text>().enabled = false;
                hits[i].AddComponent<Animator>().AddEvent("show", "Show");
                hits[i].AddComponent<HitClip>();
            }
            return hits;
        }

        /// <summary>A panel that holds no text gets a blank placeholder sprite named after it, so that
        /// `show` lists it while it is shown.</summary>
        static GameObject Blank(GameObject go)
        {
            (go.GetComponent<Image>() ?? go.AddComponent<Image>()).sprite = Asset<Sprite>(go.name);
            // An existing Image is reused if there is one, so calling this again only replaces the
            // sprite.
            return go;
        }

        /// <summary>A panel as the scene has it; what the filler makes for the listed owners
        /// ("Type" for a whole component, "Type.field" for one field) goes inside it.</summary>
        static GameObject Panel(string name, GameObject parent, bool active, params string[] contents)
        {
            // Each listed key is pointed at this panel; if a later panel lists the same key, it
            // takes over.
            GameObject panel = Obj(name, parent, 0, 0, active);
            foreach (string c in contents) owners[c] = panel;
            return panel;
        }

        // ------------------------------------------------------------------ the filler
        // Unity never leaves a serialized field empty: every unset public field of an engine type, and
        // every empty array/list of them or of the game's [Serializable] holders, gets fresh child
        // objects named Type.field / Type.field[i] / Type.field[i].member (DefaultCount unless sized).
        const int DefaultCount = 6;

        /// <summary>
        /// The only types the filler creates; a field of any other type is left as it is, unless
        /// that type is a holder.
        /// </summary>
        static readonly Type[] EngineTypes =
        {
            typeof(GameObject), typeof(Text), typeof(Image), typeof(Button), typeof(InputField), typeof(CanvasGroup),
            typeof(Transform), typeof(RectTransform), typeof(Animator), typeof(AudioSource), typeof(ParticleSystem),
            typeof(SpriteRenderer), typeof(Camera), typeof(Collider2D), typeof(Sprite), typeof(AudioClip), typeof(Material),
        };

        /// <summary>
        /// These three are created as bare assets, with no child object.
        /// </summary>
        static bool IsAsset(Type t) => t == typeof(Sprite) || t == typeof(AudioClip) || t == typeof(Material);
        static bool IsEngine(Type t) => Array.IndexOf(EngineTypes, t) >= 0;
        static bool Fillable(Type t) => IsEngine(t) || IsHolder(t);

        /// <summary>
        /// Arrays and List&lt;T&gt; yield their element type, and every other type yields itself.
        /// For example, Text[] and List&lt;Text&gt; give Text, while a Dictionary stays a
        /// Dictionary and is therefore not filled.
        /// </summary>
        static Type Element(Type t) => t.IsArray ? t.GetElementType()
            : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : t;

        /// <summary>
        /// Fields declared by the engine's assembly, such as those inherited from engine base
        /// classes, are excluded. Sorting by metadata token keeps the fill order, and so the order
        /// of the children, the same on every run.
        /// </summary>
        static IEnumerable<FieldInfo> Fields(Type t) => t.GetFields(BindingFlags.Public | BindingFlags.Instance)
            .Where(f => !f.IsInitOnly && f.DeclaringType.Assembly != typeof(GameObject).Assembly).OrderBy(f => f.MetadataToken);

        // A holder: the game's [Serializable] class that (at some depth) references engine objects.
        static bool IsHolder(Type t, int depth = 0)
        {
            // The depth limit stops self-referencing types from recursing forever. Components and
            // other engine objects are never holders.
            if (depth > 3 || !t.IsClass || t.Assembly != GameAsm || typeof(UnityEngine.Object).IsAssignableFrom(t)) return false;
            // A parameterless constructor is required because FillOne creates missing holders with
            // Activator.CreateInstance.
            if (!Attribute.IsDefined(t, typeof(SerializableAttribute)) || t.GetConstructor(Type.EmptyTypes) == null) return false;
            // A type counts as a holder if any field, or any field's element type, is an engine
            // type or a nested holder.
            return Fields(t).Any(f => IsEngine(Element(f.FieldType)) || IsHolder(Element(f.FieldType), depth + 1));
        }

        static void FillAll()
        {
            // Walks a snapshot of the list and empties it at the end.
            foreach (Component c in built.ToList())
            {
                // Null entries are skipped.
                if (c == null) continue;
                string prefix;
                GameObject owner;
                if (!prefixes.TryGetValue(c, out prefix)) prefix = c.GetType().Name;
                // For example, a SpawnerButton registered with the prefix "SpawnerUI.heroButon[2]"
                // gets its children named "SpawnerUI.heroButon[2].field", all placed on the button
                // itself, because no panel is registered under that prefix.
                if (!owners.TryGetValue(prefix, out owner)) owner = c.gameObject;
                Fill(c, owner, prefix, 0);
            }
            // All three collections are cleared so that keys and components from this scene cannot
            // reach the next scene's build.
            built.Clear();
            prefixes.Clear();
            owners.Clear();
        }

        static void Fill(object target, GameObject owner, string prefix, int depth)
        {
            List<FieldInfo> fields = Fields(target.GetType()).ToList();
            // A holder whose first engine member is its own GameObject keeps the other members inside it.
            FieldInfo first = fields.FirstOrDefault(f => IsEngine(Element(f.FieldType)));
            // Applies only to holder objects, not components, and only when the first engine-typed
            // field is a single GameObject rather than an array.
            if (!(target is Component) && first != null && first.FieldType == typeof(GameObject))
            {
                FillField(target, first, owner, prefix, depth);
                // If that field was already set, its existing object becomes the owner.
                owner = (GameObject)first.GetValue(target);
            }
            // The first field is visited again here, but because it now has a value, FillOne keeps
            // it and creates nothing new.
            foreach (FieldInfo f in fields) FillField(target, f, owner, prefix, depth);
        }

        static void FillField(object target, FieldInfo f, GameObject owner, string prefix, int depth)
        {
            Type t = f.FieldType, e = Element(t);
            // Fields whose type, or whose element type, is neither an engine type nor a holder are
            // skipped.
            if (!Fillable(e)) return;
            string name = prefix + "." + f.Name;
            GameObject inside;
            // A key registered for this exact field overrides the owner. For example,
            // "MapUI.chapterButtons" places those buttons inside ChapterPanel.
            if (owners.TryGetValue(name, out inside)) owner = inside;
            object value = f.GetValue(target);
            if (t.IsArray)
            {
                Array arr = (Array)value;
                // Only a null or empty array is replaced by DefaultCount slots. An array sized by
                // hand, such as new Button[7], keeps its length, and each of its null slots is
                // filled.
                if (arr == null || arr.Length == 0) f.SetValue(target, arr = Array.CreateInstance(e, DefaultCount));
                for (int i = 0; i < arr.Length; i++) arr.SetValue(FillOne(e, arr.GetValue(i), owner, name + "[" + i + "]", depth), i);
            }
            else if (t != e)
            {
                IList list = (IList)value;
                // A null list is created with the field's own list type.
                if (list == null) f.SetValue(target, list = (IList)Activator.CreateInstance(t));
                // Only an empty list gets DefaultCount entries; a list that already has items
                // keeps its count, and each item is filled in place.
                if (list.Count == 0) for (int i = 0; i < DefaultCount; i++) list.Add(null);
                for (int i = 0; i < list.Count; i++) list[i] = FillOne(e, list[i], owner, name + "[" + i + "]", depth);
            }
            else f.SetValue(target, FillOne(t, value, owner, name, depth));
        }

        static object FillOne(Type t, object value, GameObject owner, string name, int depth)
        {
            // A missing holder is created. Its fields are filled one level deeper, and below depth
            // 4 the recursion stops with the holder left unfilled.
            if (IsHolder(t))
            {
                if (value == null) value = Activator.CreateInstance(t);
                if (depth < 4) Fill(value, owner, name, depth + 1);
                return value;
            }
            UnityEngine.Object set = value as UnityEngine.Object;
            // A value that is already set is returned unchanged, so fields assigned by hand in the
            // builders are kept.
            if (set != null) return value;
            if (IsAsset(t)) return Named((UnityEngine.Object)Activator.CreateInstance(t), name);
            // Every other engine type gets a new child of the owner, named with the full dotted
            // path.
            GameObject go = Obj(name, owner);
            if (t == typeof(GameObject)) return go;
            // For transforms, the new object's own transform component is returned instead of a
            // new component.
            if (t == typeof(Transform) || t == typeof(RectTransform)) return go.GetComponent(t);
            // A Button gets an Image first, the same way ButtonObj builds its buttons.
            if (t == typeof(Button)) go.AddComponent<Image>();
            return go.AddComponent(t);
        }

        // ------------------------------------------------------------------ SPLASH
        static void BuildSplash()
        {
            // Every manager in this scene sits as a child of this root.
            GameObject root = Obj("GlobalManager");
            GlobalManager gm = Add<GlobalManager>(root);
            gm.defaultScene = "SPLASH";
            gm.Data = Add<DataManager>(Obj("Data", root));
            gm.State = Add<StateManager>(Obj("State", root));
            gm.Inventory = Add<InventoryManager>(Obj("Inventory", root));
            GameObject resGo = Obj("Resources", root);
            ResourceManager res = gm.Resources = Add<ResourceManager>(resGo);
            res.Chapters = Add<ChapterResources>(Obj("Chapters", resGo));
            // The list is assigned by reference, so every build in the same Setup shares the list
            // that LoadData made.
            res.Chapters.Chapters = chapters;
            res.CharacterUpgradeResource = Add<CharacterUpgradeList>(Obj("CharacterUpgradeResource", resGo));
            // These lists are read from their files again each time SPLASH is built.
            res.CharacterUpgradeResource.CharacterUpgradeResources = Load<List<CharacterUpgradeResource>>("upgrades.json");
            res.CharacterFrameResource = Add<BeliFrameResourceList>(Obj("CharacterFrameResource", resGo));
            res.CharacterFrameResource.CharacterUpgradeResources = Load<List<BeliFrameResource>>("frames.json");
            res.PlayerLevelResource = Add<PlayerResourceList>(Obj("PlayerLevelResource", resGo));
            res.PlayerLevelResource.PlayerLevels = Load<List<PlayerLevelResourceItem>>("levels.json");
            // The rigs are built only once per LoadData; later builds reuse the cached ones.
            BuildPrefabs();
            // Each manager gets its own copy of the lists, so changes made to them leave the cache
            // untouched.
            res.CharacterPrefab = new List<GameObject>(characterPrefabs);
            res.PVPEnemyPrefab = new List<GameObject>(pvpEnemyPrefabs);
            gm.Sound = Add<SoundManager>(Obj("Sound", root));
            gm.Stages = Add<StageManager>(Obj("Stages", root));
            AdsManager ads = gm.Ads = Add<AdsManager>(Obj("Ads", root));
            ads.gameID = "1234567";
            ads.videoReward = "rewardedVideo";
            ads.ADS_ZONE_FREE_GEM = "freeGem";
            ads.ADS_ZONE_FREE_CHEST = "freeChest";
            ads.ADS_ZONE_DOUBLE_REWARD = "doubleReward";
            ads.ADS_ZONE_CHANGE_ENEMY = "changeEnemy";
            GameObject notifGo = Obj("Notif", root);
            gm.Notif = Add<NotificationManager>(notifGo);
            // Registering the panel under "NotificationManager" puts every child the filler makes
            // for that component inside it.
            gm.Notif.NotificationPanel = Panel("NotificationManager.NotificationPanel", notifGo, true, "NotificationManager");
            gm.Language = Add<LanguageManager>(Obj("Language", root));
            gm.Language.LanguageItems = Load<List<LanguageItem>>("language.json");
            gm.IAP = Add<InAppManager>(Obj("IAP", root));
            gm.PlayService = Add<GPlayServiceController>(Obj("PlayService", root));
            GameObject loadGo = Obj("Loading", root);
            LoadingManager loading = gm.Loading = Add<LoadingManager>(loadGo);
            // The loading panel, its text and its three images are all set here by hand, so the
            // filler keeps them as they are.
            loading.LoadingPanel = Obj("LoadingManager.LoadingPanel", loadGo);
            loading.LoadingText = Obj("LoadingManager.LoadingText", loading.LoadingPanel).AddComponent<Text>();
            loading.LoadingImage = new GameObject[3];
            for (int i = 0; i < 3; i++) loading.LoadingImage[i] = Obj("LoadingManager.LoadingImage[" + i + "]", loading.LoadingPanel);
            gm.Tutorial = Add<TutorialManager>(Obj("Tutorial", root));
            // Interstitials follow battles too, so this lives under the root that survives loads.
            AdsInterstitial interstitial = Add<AdsInterstitial>(Obj("AdsInterstitial", root));
            interstitial.appId = "ca-app-pub-0000000000000000~0000000000";
            interstitial.adUnitId = "ca-app-pub-0000000000000000/0000000000";
            interstitial.minutesDelay = 3;
            // Created outside the root, as an object of its own; the timer is in seconds.
            Add<SplashManager>(Obj("SplashManager")).timer = 2f;
            // Runs last so every field set by hand above survives, and only the fields still unset
            // are filled.
            FillAll();
        }

        // ------------------------------------------------------------------ character prefabs
        static readonly FieldInfo StatsField = typeof(CharacterBehavior).GetField("Stats", BindingFlags.NonPublic | BindingFlags.Instance);

        static void BuildPrefabs()
        {
            // Cached until the next LoadData resets both lists.
            if (characterPrefabs != null) return;
            characterPrefabs = new List<GameObject>();
            pvpEnemyPrefabs = new List<GameObject>();
            foreach (JObject c in characterData)
            {
                // Each character's stats asset is named after its ID, and its icon sprite too, so
                // `show` prints "[ID]" for it.
                CharacterStatsValue stats = Populate<CharacterStatsValue>(c, (string)c["ID"]);
                stats.Icon = Asset<Sprite>(stats.ID);
                // Every character gets a rig; player-side units are tagged Hero, and all others
                // are tagged Enemy.
                characterPrefabs.Add(BuildRig(stats, stats.Side == CharacterSide.Player));
                if (stats.Side != CharacterSide.Player) continue;
                // The same unit on the other side, for PvP opponents.
                CharacterStatsValue enemy = Populate<CharacterStatsValue>(c, stats.ID);
                enemy.Side = CharacterSide.Enemy;
                enemy.Icon = stats.Icon;
                pvpEnemyPrefabs.Add(BuildRig(enemy, false));
            }
        }

        static GameObject BuildRig(CharacterStatsValue stats, bool hero)
        {
            GameObject root = Obj(stats.ID);
            root.tag = hero ? "Hero" : "Enemy";
            // A body collider of radius 0.5; the larger range collider is added further down.
            root.AddComponent<Collider2D>().radius = 0.5f;
            root.AddComponent<SortingGroup>();
            CharacterBehavior cb = root.AddComponent<CharacterBehavior>();
            // Stats is non-public, so it is written through the FieldInfo cached above.
            StatsField.SetValue(cb, stats);
            cb.isHero = hero;
            cb.Level = 1;
            cb.height = 1f;
            cb.CharaAudio = root.AddComponent<AudioSource>();
            // Rigs are added with AddComponent rather than Add, so the filler never sees them;
            // every field has to be set here, and these lists start empty rather than null.
            cb.playerSound = new List<PlayerSound>();
            cb.UpgradeCostum = new List<CharacterUpgrade>();
            cb.Targets = new List<CharacterBehavior>();
            // The clips' events: "attack" hits (GiveDamage), the end of "dead" removes the unit.
            GameObject body = Obj("Body", root);
            cb.Body = body.transform;
            cb.Anim = body.AddComponent<Animator>();
            // The integer passed to SendEvent in the two lines below matches an entry in this
            // list: 0 is GiveDamage and 1 is DestroyThis. The order of this list and those numbers
            // have to stay in step.
            body.AddComponent<AnimationListener>().AnimListener = new List<AnimationEventReceiver>
            {
                new AnimationEventReceiver { Receiver = root, MethodName = "GiveDamage" },
                new AnimationEventReceiver { Receiver = root, MethodName = "DestroyThis" },
            };
            cb.Anim.AddEvent("attack", "SendEvent", 0);
            cb.Anim.AddEvent("dead", "SendEvent", 1);
            // A point one unit above the body.
            cb.tulangDada = Point("tulangDada", body, 0, 1f);
            // A point 40 units ahead in the unit's own direction of march: +40 for heroes and -40
            // for enemies.
            cb.moveTrans = Point("moveTrans", root, hero ? 40f : -40f, 0);
            // The bar Image sits inside a background object 1.8 units above the unit.
            cb.HealthBar = Obj("HealthBar", Obj("HealthBarBg", root, 0, 1.8f)).AddComponent<Image>();
            cb.HitBar = HitTexts("HitBar", root, 3, 2.2f);
            // Only Rangers get a Bullet object, and it starts inactive.
            if (stats.Type == CharacterType.Ranger) cb.Bullet = Obj("Bullet", root, 0, 1f, false);
            GameObject range = Obj("range", root);
            // The range is StopDistance plus 2 for Rangers and plus 1 otherwise. For example, a
            // StopDistance of 3 gives a Ranger a radius of 5 and a melee unit a radius of 4.
            range.AddComponent<Collider2D>().radius = stats.StopDistance + (stats.Type == CharacterType.Ranger ? 2f : 1f);
            range.AddComponent<TriggerReciever>().Behaviour = cb;
            // Called only after the rig is complete.
            EngineLoop.MakePrefab(root);
            return root;
        }

        // ------------------------------------------------------------------ MENU
        static void BuildMenu()
        {
            GameObject uiGo = Obj("UserInterface");
            UserInterface ui = Add<UserInterface>(uiGo);
            ui.InventoryUI = Add<InventoryUI>(Obj("InventoryUI", uiGo));
            // Twelve new slots; if inventorySlot is a holder, FillAll fills their engine fields.
            ui.InventoryUI.slots = Enumerable.Range(0, 12).Select(i => new inventorySlot()).ToList();
            GameObject mapGo = Obj("MapUI", uiGo);
            ui.MapUI = Add<MapUI>(mapGo);
            // Buttons made for chapterButtons go into ChapterPanel; stageButtons and stageLabels
            // go into StagePanel.
            ui.MapUI.ChapterPanel = Panel("MapUI.ChapterPanel", mapGo, true, "MapUI.chapterButtons");
            ui.MapUI.StagePanel = Panel("MapUI.StagePanel", mapGo, true, "MapUI.stageButtons", "MapUI.stageLabels");
            // One button for each loaded chapter, carrying that chapter's ID; the filler fills
            // their engine fields inside ChapterPanel.
            ui.MapUI.chapterButtons = chapters.Select(c => new ChapterButton { ChapterID = c.chapterID }).ToList();
            ui.PlayerUI = Add<PlayerUI>(Obj("PlayerUI", uiGo));
            ShopUI shop = ui.Shop = Add<ShopUI>(Obj("Shop", uiGo));
            shop.Product = new List<ProductItem>();
            // Nine products in all: Treasure 1 to 3 first, then Gem Pack 1 to 6, with IDs such as
            // "treasure1" and "gempack1".
            for (int i = 1; i <= 3; i++) shop.Product.Add(new ProductItem { namaProduk = "Treasure " + i, productID = "treasure" + i });
            for (int i = 1; i <= 6; i++) shop.Product.Add(new ProductItem { namaProduk = "Gem Pack " + i, productID = "gempack" + i });
            // The sizes set here are kept; ShopUI was added without a prefix, so the filler fills
            // every slot with names such as "ShopUI.gemShopButton[0]".
            shop.hotShopButton = new Button[3];
            shop.gemShopButton = new Button[7];
            shop.battlePointShopButton = new Button[7];
            shop.chestShopButton = new Button[6];
            shop.FreeGemTimer = 3600; // seconds
            // 1800 seconds is 30 minutes, and the 7200 below is two hours.
            shop.FreeBPTimer = 1800;
            shop.FreeChestTimer = 7200;
            // Panels the code opens itself start hidden, with their content inside.
            GameObject chestGo = Obj("Chest", uiGo);
            ui.Chest = Add<ChestReward>(chestGo);
            // The popup starts hidden and receives everything the filler makes for ChestReward.
            ui.Chest.ChestPopUpPanel = Panel("ChestReward.ChestPopUpPanel", chestGo, false, "ChestReward");
            // Eight slots for the filler to fill; their labelNew objects are blanked after
            // FillAll.
            ui.Chest.cardReward = new cardPop[8];
            // Each reward panel sits inside the popup and holds the label that the filler makes
            // for it.
            ui.Chest.gemReward = Panel("ChestReward.gemReward", ui.Chest.ChestPopUpPanel, true, "ChestReward.gemLabel");
            ui.Chest.battlePointReward = Panel("ChestReward.battlePointReward", ui.Chest.ChestPopUpPanel, true, "ChestReward.bpLabel");
            ui.Chest.xpReward = Panel("ChestReward.xpReward", ui.Chest.ChestPopUpPanel, true, "ChestReward.xpLabel");
            ui.Chest.trophyReward = Panel("ChestReward.trophyReward", ui.Chest.ChestPopUpPanel, true, "ChestReward.trophyLabel");
            GameObject nickGo = Obj("InputNick", uiGo);
            ui.InputNick = Add<InputNickname>(nickGo);
            ui.InputNick.NicknamePanel = Panel("InputNickname.NicknamePanel", nickGo, true, "InputNickname");
            GameObject fightGo = Obj("Fight", uiGo);
            ui.Fight = Add<FightUI>(fightGo);
            ui.Fight.FightPanel = Panel("FightUI.FightPanel", fightGo, false, "FightUI");
            GameObject detailGo = Obj("CharacterDetail", uiGo);
            ui.CharacterDetail = Add<CharacterDetail>(detailGo);
            ui.CharacterDetail.PanelCharacterDetail = Panel("CharacterDetail.PanelCharacterDetail", detailGo, false, "CharacterDetail");
            // Named exactly as the filler would name it, so it matches the rest of the
            // CharacterDetail objects.
            GameObject idleModel = Obj("CharacterDetail.IdleChar[0].Model[0].theObject", ui.CharacterDetail.PanelCharacterDetail);
            // Added through Add, so FillAll fills CharacterMotion's fields; the Animator is added
            // directly.
            Add<CharacterMotion>(idleModel).gameObject.AddComponent<Animator>();
            ui.CharacterDetail.IdleChar.Add(new IdleCharacter { CharacterID = "Gareng", Model = new List<CharacterIdleLevel> { new CharacterIdleLevel { level = 1, theObject = idleModel } } });
            ui.PlayServiceUI = Add<GPlayServiceUI>(Obj("PlayServiceUI", uiGo));
            // The quit panel starts hidden and is blanked so that `show` lists it once it opens;
            // the loading panel below is not blanked.
            ui.QuitGamePanel = Blank(Obj("UserInterface.QuitGamePanel", uiGo, 0, 0, false));
            ui.LoadingPanel = Obj("UserInterface.LoadingPanel", uiGo, 0, 0, false);
            GameObject cloudGo = Obj("CloudSaveManager");
            CloudSaveManager cloud = Add<CloudSaveManager>(cloudGo);
            cloud.panelCloudSave = Panel("CloudSaveManager.panelCloudSave", cloudGo, true, "CloudSaveManager");
            cloud.LoadedRestart = Blank(Obj("CloudSaveManager.LoadedRestart", cloudGo, 0, 0, false)); // shown only after a load
            PVPManager pvp = Add<PVPManager>(Obj("PVPManager"));
            // The PvP stage asset loaded from chapters.json.
            pvp.pvpStage = pvpStage;
            pvp.BenderaDepan = new GameObject[11]; // one flag per league
            pvp.BenderaDalem = new GameObject[11];
            pvp.usernameLabel = new Text[10];     // the top ten
            pvp.trophyLabel = new Text[10];
            Add<LanguageUI>(Obj("LanguageUI"));
            // The sound toggles are Images whose Button the code fetches itself.
            GameObject soundGo = Obj("SoundUI");
            SoundUI sound = Add<SoundUI>(soundGo);
            // Only the Image is stored.
            sound.SFXButton = ButtonObj("SoundUI.SFXButton", soundGo).GetComponent<Image>();
            sound.BGMButton = ButtonObj("SoundUI.BGMButton", soundGo).GetComponent<Image>();
            GameObject tutorialGo = Obj("TutorialItemMenu");
            // The steps come straight from tutorial.json.
            List<tutorialItem> steps = Add<TutorialItemMenu>(tutorialGo).TutorialItem = Load<List<tutorialItem>>("tutorial.json");
            // A step's highlight and info start hidden; the step shows them when it opens. The end step shows none.
            for (int i = 0; i < steps.Count; i++)
            {
                if (!steps[i].LoadNext) continue;
                steps[i].Highlight = Blank(Obj("TutorialItemMenu.TutorialItem[" + i + "].Highlight", tutorialGo, 0, 0, false)).GetComponent<Image>();
                steps[i].Info = Blank(Obj("TutorialItemMenu.TutorialItem[" + i + "].Info", tutorialGo, 0, 0, false));
            }
            Add<MapManager>(Obj("MapManager"));
            GameObject labels = Obj("Labels");
            LanguageLabel("PlayLabel", labels, "Play", "Main");
            LanguageLabel("ShopLabel", labels, "Shop", "Toko");
            LanguageLabel("InventoryLabel", labels, "Inventory", "Inventori");
            BackgroundOverlayOffset background = Add<BackgroundOverlayOffset>(Obj("Background"));
            background.Speed = 0.1f;
            // A bare Material asset with only a name.
            background.OverlayMaterial = Asset<Material>("BackgroundOverlay");
            FillAll();
            // Blanked only after FillAll, because the labelNew objects do not exist until the
            // filler creates them.
            foreach (cardPop card in ui.Chest.cardReward) Blank(card.labelNew);
        }

        /// <summary>
        /// Text is added before LanguageText, and LanguageText goes through Add so the filler
        /// processes it; ENG, THAI, CHINA and IRAN share the English string, and IND gets its own.
        /// </summary>
        static void LanguageLabel(string name, GameObject parent, string eng, string ind)
        {
            GameObject go = Obj(name, parent);
            go.AddComponent<Text>();
            LanguageText lt = Add<LanguageText>(go);
            lt.ENG = lt.THAI = lt.CHINA = lt.IRAN = eng;
            lt.IND = ind;
        }

        // ------------------------------------------------------------------ MAIN
        // The field runs from the player's base (x = -12) to the enemy's (x = +12), in six lanes.
        static readonly float[] Lanes = { -2.5f, -1.5f, -0.5f, 0.5f, 1.5f, 2.5f };

        static void BuildMain()
        {
            // Built in the same order as BuildSplash: managers under one root, fields set by hand,
            // and FillAll last.
            GameObject bmGo = Obj("BattleManager");
            BattleManager bm = Add<BattleManager>(bmGo);
            bm.Commander = Add<CommanderManager>(Obj("Commander", bmGo));
            GameObject idleGo = Obj("IdlePos", bmGo);
            BattleIdlePosManager idle = bm.IdlePos = Add<BattleIdlePosManager>(idleGo);
            GameObject miningGo = Obj("BattleMining", bmGo);
            BattleMiningSiteManager mining = bm.BattleMining = Add<BattleMiningSiteManager>(miningGo);
            idle.HeroPos = new List<DefendPosition>();
            idle.EnemyPos = new List<DefendPosition>();
            mining.teamMiningPos = new List<MiningSite>();
            mining.enemyMiningPos = new List<MiningSite>();
            for (int i = 0; i < Lanes.Length; i++)
            {
                string h = "BattleIdlePosManager.HeroPos[" + i + "]", e = "BattleIdlePosManager.EnemyPos[" + i + "]";
                // Defend posts alternate between x = -8 and -8.5 from lane to lane (lane 0 at -8,
                // lane 1 at -8.5), and the enemy posts mirror them at +8 and +8.5.
                idle.HeroPos.Add(new DefendPosition { pos = Point(h + ".pos", idleGo, -8f - (i % 2) * 0.5f, Lanes[i]) });
                idle.EnemyPos.Add(new DefendPosition { pos = Point(e + ".pos", idleGo, 8f + (i % 2) * 0.5f, Lanes[i]) });
                h = "BattleMiningSiteManager.teamMiningPos[" + i + "]";
                e = "BattleMiningSiteManager.enemyMiningPos[" + i + "]";
                // Each mining site sits at x = ±10, with its mining point 0.8 further out at
                // ±10.8, just inside each base at ±12.
                mining.teamMiningPos.Add(new MiningSite { pos = Point(h + ".pos", miningGo, -10f, Lanes[i]), miningPosition = Point(h + ".miningPosition", miningGo, -10.8f, Lanes[i]) });
                mining.enemyMiningPos.Add(new MiningSite { pos = Point(e + ".pos", miningGo, 10f, Lanes[i]), miningPosition = Point(e + ".miningPosition", miningGo, 10.8f, Lanes[i]) });
            }
            // Retreat points at ±13 lie beyond the bases.
            idle.HeroRetreatPos = Point("BattleIdlePosManager.HeroRetreatPos", idleGo, -13f, 0);
            idle.EnemyRetreatPos = Point("BattleIdlePosManager.EnemyRetreatPos", idleGo, 13f, 0);
            GameObject spawnGo = Obj("Spawn", bmGo);
            SpawnerManager spawn = bm.Spawn = Add<SpawnerManager>(spawnGo);
            spawn.spawnPos = new Transform[3];
            spawn.spawnPosEnemy = new Transform[3];
            for (int i = 0; i < 3; i++)
            {
                // Three spawn points per side at x = ±11, with y at -1, 0 and 1.
                spawn.spawnPos[i] = Point("SpawnerManager.spawnPos[" + i + "]", spawnGo, -11f, i - 1f);
                spawn.spawnPosEnemy[i] = Point("SpawnerManager.spawnPosEnemy[" + i + "]", spawnGo, 11f, i - 1f);
            }
            spawn.MaxPeoplePerTeam = 20;
            spawn.maximumMinerHero = 6;
            bm.EnemyAI = Add<EnemyAI>(Obj("EnemyAI", bmGo));
            bm.TopPanel = Add<TopPanelManager>(Obj("TopPanel", bmGo));
            bm.BattleInven = Add<BattleInventory>(Obj("BattleInven", bmGo));
            bm.BattleInven.gold = bm.EnemyAI.gold = 100; // starting gold of each side
            GameObject fxGo = Obj("Effect", bmGo);
            bm.Effect = Add<EffectManager>(fxGo);
            // Eight normal and four giant hit effects, all starting inactive.
            bm.Effect.HitNormal = HitPool("EffectManager.HitNormal", fxGo, 8);
            bm.Effect.HitGiant = HitPool("EffectManager.HitGiant", fxGo, 4);
            // One MapData for each MapType value, in the enum's order.
            bm.Map = ((MapType[])Enum.GetValues(typeof(MapType))).Select(m => new MapData { MapID = m }).ToList();
            GameObject buiGo = Obj("BattleUI");
            BattleUI bui = Add<BattleUI>(buiGo);
            bui.commanderUI = Add<CommanderUI>(Obj("CommanderUI", buiGo));
            GameObject spawnerUiGo = Obj("SpawnerUI", buiGo);
            bui.SpawnerUI = Add<SpawnerUI>(spawnerUiGo);
            bui.SpawnerUI.heroButon = new SpawnerButton[6];
            // Six spawn buttons, each with its own prefix, so the filler places each button's
            // children on that button.
            for (int i = 0; i < 6; i++) bui.SpawnerUI.heroButon[i] = SpawnButton("SpawnerUI.heroButon[" + i + "]", spawnerUiGo);
            bui.TopPanelUI = Add<TopPanelUI>(Obj("TopPanelUI", buiGo));
            GameObject uiGo = Obj("UserInterface");
            UserInterface ui = Add<UserInterface>(uiGo);
            ui.QuitGamePanel = Blank(Obj("UserInterface.QuitGamePanel", uiGo, 0, 0, false));
            ui.LoadingPanel = Obj("UserInterface.LoadingPanel", uiGo, 0, 0, false);
            BuildBase("HeroBase", true, -12f);
            BuildBase("EnemyBase", false, 12f);
            GameObject cam = Obj("Main Camera");
            // The camera is tagged MainCamera.
            cam.tag = "MainCamera";
            cam.AddComponent<Camera>();
            // The sky follows the camera at 10 units further along z.
            Follow sky = Add<Follow>(Obj("Sky"));
            sky.target = cam.transform;
            sky.offset = new Vector3(0, 0, 10);
            FillAll();
            // These panels exist only after FillAll creates them, which is why they are blanked
            // here.
            foreach (GameObject panel in new[] { bm.endBattlePanel, bm.winPanel, bm.losePane }) Blank(panel);
            // The battle menu's overlay and what it shows start hidden, as the scene has them: OpenMainMenu shows them.
            Blank(bui.commanderUI.m_MainMenuBackgroundOverlay.gameObject).SetActive(false);
            foreach (GameObject shown in bui.commanderUI.m_MainMenuShowWhenOpened) Blank(shown).SetActive(false);
            // The objects hidden when the menu opens are blanked but left visible.
            foreach (GameObject hidden in bui.commanderUI.m_MainMenuHideWhenOpened) Blank(hidden);
        }

        static GameObject[] HitPool(string name, GameObject parent, int count)
        {
            GameObject[] pool = new GameObject[count];
            for (int i = 0; i < count; i++)
            {
                // Pooled effects start inactive; OnlyDeactivate hides them after playing rather
                // than destroying them, so they can be reused.
                pool[i] = Obj(name + "[" + i + "]", parent, 0, 0, false);
                pool[i].AddComponent<ParticleSystem>().duration = 0.6f;
                Add<CFX_AutoDestructShuriken>(pool[i]).OnlyDeactivate = true;
                Add<CFX_ShurikenThreadFix>(pool[i]);
                Add<CFX_AutoRotate>(pool[i]).rotation = new Vector3(0, 0, 180);
            }
            return pool;
        }

        static SpawnerButton SpawnButton(string name, GameObject parent)
        {
            Button button = ButtonObj(name, parent);
            GameObject go = button.gameObject;
            // Its Button and Image are its own; the filler makes the rest inside it.
            SpawnerButton sb = Add<SpawnerButton>(go, name);
            // Set by hand, so the filler keeps this button and this Image.
            sb.spawn = button;
            sb.icon = go.GetComponent<Image>();
            return sb;
        }

        static void BuildBase(string name, bool hero, float x)
        {
            GameObject go = Obj(name, null, x, 0);
            // The tag is the object's name, so it is either HeroBase or EnemyBase.
            go.tag = name;
            go.AddComponent<Collider2D>().radius = 1f;
            FountainBehavior fb = Add<FountainBehavior>(go, name);
            fb.isHero = hero;
            fb.atkSpeed = 1.5f;
            fb.bulletSpeed = 15f;
            fb.hitDistance = 0.5f;
            // The muzzle sits 0.8 units toward the enemy side and 1.5 units up.
            fb.bulletSpawner = Point(name + ".bulletSpawner", go, hero ? 0.8f : -0.8f, 1.5f);
            fb.Bullet = new GameObject[3];
            // Three bullets, all starting inactive, at muzzle height.
            for (int i = 0; i < 3; i++) fb.Bullet[i] = Obj(name + ".Bullet[" + i + "]", go, 0, 1.5f, false);
            fb.DestroyedParticle = Obj(name + ".DestroyedParticle", go);
            Add<CFX_AutodestructWhenNoChildren>(fb.DestroyedParticle);
            Add<CFX2_AutoRotate>(Add<CFX_AutoDestructShuriken>(Obj(name + ".DestroyedParticle.Debris", fb.DestroyedParticle)).gameObject);
            fb.HealthBar = Obj(name + ".HealthBar", Obj(name + ".HealthBarBg", go, 0, 3f)).AddComponent<Image>();
            // The BillBoard goes on the background object, which carries the bar along with it.
            Add<BillBoard>(fb.HealthBar.transform.parent.gameObject);
            // Four hit texts at 3.5 units, above the bar.
            fb.HitBar = HitTexts(name + ".HitBar", go, 4, 3.5f);
            GameObject range = Obj("range", go);
            // The tower's range has a radius of 4 around the base.
            range.AddComponent<Collider2D>().radius = 4f;
            Add<TriggerRecieverFountain>(range).Behaviour = fb;
        }

        // ------------------------------------------------------------------ finding objects
        /// <summary>Every object of the loaded scenes (DontDestroyOnLoad included), parents first.</summary>
        public static List<GameObject> AllObjects()
        {
            List<GameObject> result = new List<GameObject>();
            HashSet<GameObject> seen = new HashSet<GameObject>();
            // Starts only from root objects; the seen set makes sure no object is added twice.
            foreach (GameObject go in EngineLoop.Objects.Where(g => g.transform.parent == null)) Walk(go.transform, seen, result);
            return result;
        }

        static void Walk(Transform t, HashSet<GameObject> seen, List<GameObject> result)
        {
            // A depth-first walk with parents first and children in index order, which is the
            // order Show lists them in.
            if (!seen.Add(t.gameObject)) return;
            result.Add(t.gameObject);
            for (int i = 0; i < t.childCount; i++) Walk(t.GetChild(i), seen, result);
        }

        /// <summary>An active object by name, else an inactive one of a loaded scene, else null.</summary>
        public static GameObject Find(string name)
        {
            // Scans every object each time and compares names exactly, including case.
            List<GameObject> named = AllObjects().Where(g => g.name == name).ToList();
            // Prefers the first active match in walk order; otherwise it returns the first
            // inactive one.
            return named.FirstOrDefault(g => g.activeInHierarchy) ?? named.FirstOrDefault();
        }

        // ------------------------------------------------------------------ commands (player input)
        public const int FramesAfterCommand = 3;

        /// <summary>Runs one typed command, then a few frames; false once the game has quit.</summary>
        public static bool Command(string line, TextWriter output)
        {
            // Once the game has quit, nothing runs and no frames are ticked.
            if (EngineLoop.QuitRequested) return false;
            string rest;
            // A null line counts as empty; only the verb is lowercased, and the arguments keep
            // their case.
            string verb = NextWord((line ?? "").Trim(), out rest).ToLowerInvariant();
            // Blank lines and lines starting with # are ignored, and no frames run for them.
            if (verb.Length == 0 || verb.StartsWith("#")) return true;
            try
            {
                switch (verb)
                {
                    case "click": Click(rest.Trim(), output); break;
                    case "send": Send(rest, output); break;
                    case "type": TypeText(rest, output); break;
                    case "tap": Input.SetMouseButtonDown(0); break;
                    case "key": Input.SetKeyDown(Enum.Parse<KeyCode>(rest.Trim(), true)); break;
                    // The seconds are parsed with the invariant culture, so "1.5" always means one
                    // and a half.
                    case "wait": EngineLoop.Run(float.Parse(rest.Trim(), CultureInfo.InvariantCulture)); break;
                    case "show": Show(output); break;
                    case "quit": Application.Quit(); break;
                    // An unknown verb returns early, without running any frames.
                    default: output.WriteLine("unknown command: " + verb); return true;
                }
            }
            catch (Exception e)
            {
                // Prints the inner exception's message when there is one.
                output.WriteLine("error: " + verb + ": " + (e.InnerException ?? e).Message);
            }
            // Frames run even after an error; the loop stops as soon as a quit is requested.
            for (int i = 0; i < FramesAfterCommand && !EngineLoop.QuitRequested; i++) EngineLoop.Tick();
            return !EngineLoop.QuitRequested;
        }

        static string NextWord(string s, out string rest)
        {
            // Splits at the first single space. For example, "Play  Button" gives "Play", with "
            // Button" left in rest; with no space, the whole string is the word and rest is empty.
            s = s.TrimStart();
            int space = s.IndexOf(' ');
            rest = space < 0 ? "" : s.Substring(space + 1);
            return space < 0 ? s : s.Substring(0, space);
        }

        static void Click(string name, TextWriter output)
        {
            // The whole rest of the line is the name, so names that contain spaces still work
            // here.
            List<GameObject> named = AllObjects().Where(g => g.name == name).ToList();
            // Only active objects with an enabled, interactable Button count, and the first one in
            // walk order is clicked.
            Button button = named.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Button>())
                .FirstOrDefault(b => b != null && b.interactable && b.enabled);
            if (named.Count == 0) output.WriteLine("unknown name: " + name);
            else if (button == null) output.WriteLine("not an active, interactable button: " + name);
            else button.onClick.Invoke();
        }

        // What the scenes wire in the Inspector: the public methods that the game's own code neither
        // calls nor wires itself. `send` reaches these and nothing else.
        static readonly Dictionary<Type, string[]> Wired = new Dictionary<Type, string[]>
        {
            { typeof(CloudSaveManager), new[] { "toggleCloudSavePanel", "toggleSignInPanel", "toggleSignUpPanel", "toggleSaveLoadPanel",
                "toggleSigninSignUpPanel", "SignUp", "SignIn", "SaveData", "LoadData", "SignOut" } },
            { typeof(PVPManager), new[] { "RefreshTrophy" } },
            { typeof(CommanderUI), new[] { "OpenMainMenu", "CloseMainMenu" } },
            { typeof(UserInterface), new[] { "quitGame", "PlayClickSound", "PlayCancelSound", "ButtonClosed" } },
            { typeof(StateManager), new[] { "Quit" } },
            { typeof(BattleManager), new[] { "RestartGame" } },
            { typeof(MapManager), new[] { "loadScenes" } },
            { typeof(TutorialItemMenu), new[] { "tutorialClicked" } },
        };

        static void Send(string rest, TextWriter output)
        {
            // The name and method are single words. For example, "send PVPManager RefreshTrophy"
            // gives an empty arg, so SendMessage is called without a value.
            string name = NextWord(rest, out rest), method = NextWord(rest, out rest), arg = rest.Trim();
            GameObject go = Find(name);
            int number;
            if (go == null) output.WriteLine("unknown name: " + name);
            else if (method.Length == 0) output.WriteLine("send: no method given");
            else if (!Wired.Any(w => go.GetComponent(w.Key) != null && w.Value.Contains(method))) output.WriteLine("not wired: " + name + " " + method);
            else if (arg.Length == 0) go.SendMessage(method);
            else if (int.TryParse(arg, NumberStyles.Integer, CultureInfo.InvariantCulture, out number)) go.SendMessage(method, number);
            else if (arg == "true" || arg == "false") go.SendMessage(method, arg == "true");
            else go.SendMessage(method, arg);
        }

        static void TypeText(string rest, TextWriter output)
        {
            // Everything after the first space following the name becomes the text, untrimmed.
            string name = NextWord(rest, out rest);
            GameObject go = Find(name);
            InputField field = go != null ? go.GetComponent<InputField>() : null;
            if (go == null) output.WriteLine("unknown name: " + name);
            else if (field == null) output.WriteLine("not an input field: " + name);
            else field.text = rest;
        }

        /// <summary>Every active, enabled Text as "NAME: TEXT", and every shown Image that has a sprite
        /// as "NAME: [SPRITE]", one per line.</summary>
        public static void Show(TextWriter output)
        {
            // Only active objects are listed, in the same parent-first order as AllObjects.
            foreach (GameObject go in AllObjects().Where(g => g.activeInHierarchy))
            {
                Text text = go.GetComponent<Text>();
                Image image = go.GetComponent<Image>();
                if (text != null && text.enabled)
                    output.WriteLine(go.name + ": " + (text.text ?? "").Replace("\r", "").Replace("\n", " "));
                if (image != null && image.enabled && image.sprite != null)
                    output.WriteLine(go.name + ": [" + image.sprite.name + "]");
            }
        }
    }

    /// <summary>The hit number's "show" clip, as the scene's Animator plays it: the Text is shown for
    /// the clip's length, then hidden again, which frees it for the next hit.</summary>
    public class HitClip : MonoBehaviour
    {
        /// <summary>
        /// Called by the "show" event on the Animator that HitTexts sets up.
        /// </summary>
        void Show()
        {
            GetComponent<Text>().enabled = true;
            StartCoroutine(Hide());
        }

        IEnumerator Hide()
        {
            // The one-second wait stands in for the clip's length; after it, the Text is disabled
            // again.
            yield return new WaitForSeconds(1f);
            GetComponent<Text>().enabled = false;
        }
    }
}
