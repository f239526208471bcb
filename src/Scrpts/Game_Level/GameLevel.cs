/*
 * Keeps each level's layout and scoring in memory and ties it to three on-screen containers: the
 * play grid, the inventory and the shop. Other components reach it through static delegates, which
 * Awake points at this instance's handlers and OnDestroy unhooks. When UpdateLevel delivers a
 * level index, the previous level is saved and the new one is read into a 1000-slot cache. Each
 * container is then emptied and refilled from prefabs, and every spawned object goes through a
 * simulated drag so it settles into its cell. Laser, mirror and star systems report moves and
 * removals back through their SaveData and RemoveData events, which rewrite the matching cell,
 * while hit events add or subtract rewards from the points balance and update the player's
 * unlocked and completed levels.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.SceneManagement;

using Scrpts.UI;
using Scrpts.UI.Drag___Drop_System;

using Type = Scrpts.UI.Drag___Drop_System.Type;

namespace Scrpts.Game_Level
{
    /// <summary>
    /// Owns the level cache and answers the static delegates below. Every handler indexes the cache
    /// with GameLevelIndex, so most of them need UpdateLevel to have run at least once with a valid
    /// index before they are called.
    /// </summary>
    public class GameLevel : MonoBehaviour
    {
        // Delegates
        public delegate int GetLevelIndexDelegate();

        /// <summary>
        /// indexOffset is added to the current level index to pick the cache slot. 0 means the
        /// current level and 1 means the next one, so with level 3 loaded an offset of 1 reads or
        /// changes level 4.
        /// </summary>
        public delegate int GetPointsBalanecDelegate(int indexOffset = 0);
        public delegate void ChangePointsBalanceDelegate(int value, int indexOffset = 0);
        public delegate int GetPointsRequiredForTrophyDelegate(TrophyType TrophyType, int indexOffset = 0);
        public delegate void ChangePointsRequiredForTrophyDelegate(int value, TrophyType TrophyType, int indexOffset = 0);

        public delegate void StartHitStarDelegate(StarType Type);
        public delegate void StopHitStarDelegate(StarType Type);
        public delegate List<StarType> GetHittedStarsDelegate();

        /// <summary>
        /// The three flags pick which container's rows the position is looked up in. They are
        /// tested in the order grid, inventory, shop, and the first true flag wins; with all three
        /// false no cell is found.
        /// </summary>
        public delegate int GetObjectPointsRewardDelegate(Vector2Int Position, bool IsOnGrid, bool IsOnInventory, bool IsOnShop);
        public delegate void ChangeObjectPointsRewardDelegate(Vector2Int Position, int value, bool IsOnGrid, bool IsOnInventory, bool IsOnShop);
        public delegate int GetObjectPointsPriceDelegate(Vector2Int Position, bool IsOnGrid, bool IsOnInventory, bool IsOnShop);
        public delegate void ChangeObjectPointsPriceDelegate(Vector2Int Position, int value, bool IsOnGrid, bool IsOnInventory, bool IsOnShop);

        /// <summary>
        /// Names the three containers that UpdateGrid can rebuild. Each one maps to its own row
        /// array in the level data and to its own drag-and-drop Type.
        /// </summary>
        public enum ObjectRootType
        {
            Inventory = 0,
            Shop = 1,
            Grid = 2,
        }

        // Events
        public static Action<int> UpdateLevel;
        /// <summary>
        /// As a multicast delegate with a return value, invoking it yields the result of the last
        /// subscriber added.
        /// </summary>
        public static GetLevelIndexDelegate GetLevelIndex;
        
        public static Action<Vector2Int> OnStartHitObject;
        public static Action<Vector2Int> OnStopHitObject;

        public static Action ResetGameLevel;

        /// <summary>
        /// Called directly, without a null check, from the hit handlers, so at least one subscriber
        /// must be attached; Awake attaches this instance's handler.
        /// </summary>
        public static GetPointsBalanecDelegate GetPointsBalance;
        public static ChangePointsBalanceDelegate ChangePointsBalance;
        public static GetPointsRequiredForTrophyDelegate GetPointsRequiredForTrophy;
        public static ChangePointsRequiredForTrophyDelegate ChangePointsRequiredForTrophy;

        public static StartHitStarDelegate StartHitStar;
        public static StopHitStarDelegate StopHitStar;
        public static GetHittedStarsDelegate GetHittedStars;

        public static GetObjectPointsRewardDelegate GetObjectPointsReward;
        public static ChangeObjectPointsRewardDelegate ChangeObjectPointsReward;
        public static GetObjectPointsPriceDelegate GetObjectPointsPrice;
        public static ChangeObjectPointsPriceDelegate ChangeObjectPointsPrice;

        /// <summary>
        /// Each container's GridContainer must hold one child per row and one grandchild per cell,
        /// matching the Rows and Cells arrays of the level data, because objects are parented by
        /// their stored position.
        /// </summary>
        [Header("UI Properties")]
        [SerializeField] GameGridControler GridContainer;
        [SerializeField] GameGridControler InventoryContainer;
        [SerializeField] GameGridControler ShopContainer;

        [Header("Properties")]
        public int GameLevelIndex;

        [Header("Prefabs To Load")]
        [SerializeField] ObjectsPrefabs Prefabs;

        // Debug
        [Header("Debug (Readonly)")]
        public GameLevelData[] GameLevelDatas;

        /// <summary>
        /// Resets the state, preloads the player's last level and hooks every static delegate and
        /// system event to this instance.
        /// </summary>
        void Awake()
        {
            // -1 marks that no level has been loaded yet. OnUpdateIndex checks for it so it does
            // not save an empty slot, and GetLevelIndex returns it until the first update.
            GameLevelIndex = -1;
            // One slot per level number, filled lazily on first use. Any level index, including
            // the current index plus an offset or plus one, must stay within 0 to 999.
            GameLevelDatas = new GameLevelData[1000];

            // Only the last played level is read here. Every other slot stays null until a handler
            // finds it empty and reads it.
            GameLevelDatas[Player.Instance.Data.LastLevel] =
                GameLevelHandler.ReadData(Player.Instance.Data.LastLevel, Scenes.IsEditorScene);

            // The delegates are static and outlive this component, so every += here has a matching
            // -= in OnDestroy. Without it, a later scene would invoke handlers on a destroyed
            // object.
            UpdateLevel += OnUpdateIndex;
            GetLevelIndex += OnGetLevelIndex;

            ResetGameLevel += OnResetGameLevel;

            OnStartHitObject += OnStartHitObjectHandler;
            OnStopHitObject += OnStopHitObjectHandler;

            StartHitStar += OnStartHitStar;
            StopHitStar += OnStopHitStar;
            GetHittedStars += OnGetHittedStars;

            GetPointsBalance += OnGetPointsBalance;
            ChangePointsBalance += OnChangePointsBalance;

            GetObjectPointsReward += OnGetObjectPointsReward;
            ChangeObjectPointsReward += OnChangeObjectPointsReward;

            GetObjectPointsPrice += OnGetObjectPointsPrice;
            ChangeObjectPointsPrice += OnChangeObjectPointsPrice;

            GetPointsRequiredForTrophy += OnGetPointsRequiredForTrophy;
            ChangePointsRequiredForTrophy += OnChangePointsRequiredForTrophy;

            // The placed objects' systems push their current state through these events, and the
            // matching handlers write it into the cell at the reported position.
            StarSystem.SaveData += UpdateStarData;
            LaserSystem.SaveData += UpdateLaserData;
            MirrorSystem.SaveData += UpdateMirrorData;

            // A single ClearAt handler serves all three systems, because removal only needs the
            // position and the container flags.
            StarSystem.RemoveData += ClearAt;
            LaserSystem.RemoveData += ClearAt;
            MirrorSystem.RemoveData += ClearAt;
        }

        /// <summary>
        /// Saves the whole cache for the current index, then removes every subscription added in
        /// Awake.
        /// </summary>
        void OnDestroy()
        {
            // Saving happens before the unsubscribes, while all the data is still in place.
            GameLevelHandler.SaveData(GameLevelDatas, GameLevelIndex);

            StarSystem.RemoveData -= ClearAt;
            LaserSystem.RemoveData -= ClearAt;
            MirrorSystem.RemoveData -= ClearAt;

            StarSystem.SaveData -= UpdateStarData;
            LaserSystem.SaveData -= UpdateLaserData;
            MirrorSystem.SaveData -= UpdateMirrorData;

            ChangePointsRequiredForTrophy -= OnChangePointsRequiredForTrophy;
            GetPointsRequiredForTrophy -= OnGetPointsRequiredForTrophy;

            ChangeObjectPointsPrice -= OnChangeObjectPointsPrice;
            GetObjectPointsPrice -= OnGetObjectPointsPrice;

            ChangeObjectPointsReward -= OnChangeObjectPointsReward;
            GetObjectPointsReward -= OnGetObjectPointsReward;

            GetHittedStars -= OnGetHittedStars;
            StopHitStar -= OnStopHitStar;
            StartHitStar -= OnStartHitStar;

            ChangePointsBalance -= OnChangePointsBalance;
            GetPointsBalance -= OnGetPointsBalance;

            OnStopHitObject -= OnStopHitObjectHandler;
            OnStartHitObject -= OnStartHitObjectHandler;

            ResetGameLevel -= OnResetGameLevel;

            GetLevelIndex -= OnGetLevelIndex;
            UpdateLevel -= OnUpdateIndex;
        }

        /// <summary>
        /// Runs as a coroutine so the level button selection can be delayed.
        /// </summary>
        IEnumerator Start()
        {
            // The two end-of-frame waits put the selection after the first two rendered frames.
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();

            // Selects the button for the last played level, which Awake has already preloaded into
            // the cache.
            LevelButtonRenderer.SelectButton(Player.Instance.Data.LastLevel);
        }

        /// <summary>
        /// Switches the active level. The previous level is saved, the new one is read, the last
        /// level is recorded in the game scene, all three containers are rebuilt and the tutorial
        /// hook is invoked.
        /// </summary>
        void OnUpdateIndex(int index)
        {
            Debug.Log("OnUpdateIndex");

            // Skipped on the first call, while the index is still -1.
            if (GameLevelIndex >= 0)
            {
                GameLevelHandler.SaveData(GameLevelDatas, GameLevelIndex);
            }

            GameLevelIndex = index;
            // The second ReadData argument is true when this slot has never been loaded, or when
            // running in the editor scene. A slot already filled earlier during play passes false.
            GameLevelDatas[GameLevelIndex] = GameLevelHandler.ReadData(GameLevelIndex, GameLevelDatas[GameLevelIndex] == null || Scenes.IsEditorScene);

            // LastLevel is recorded only when the active scene is the game scene, so browsing
            // levels elsewhere leaves it unchanged.
            if (SceneManager.GetActiveScene().buildIndex == Scenes.GameSceneIndex)
            {
                Player.Instance.Data.LastLevel = GameLevelIndex;
            }

            // Each container is cleared before it is refilled. Destroy is deferred to the end of
            // the frame, so old and new objects share their cells until then.
            ClearGrid(GridContainer);
            UpdateGrid(GridContainer, ObjectRootType.Grid);

            ClearGrid(InventoryContainer);
            UpdateGrid(InventoryContainer, ObjectRootType.Inventory);

            ClearGrid(ShopContainer);
            UpdateGrid(ShopContainer, ObjectRootType.Shop);

            // Show Tutorial Page
            TutorialPages.OpenTutorial?.Invoke();
        }

        /// <summary>
        /// Returns -1 until the first level has been loaded.
        /// </summary>
        int OnGetLevelIndex() => GameLevelIndex;

        #region Lifecycle Methods

        /// <summary>
        /// Destroys every object sitting in any cell of the container, which walks rows, then
        /// cells, then cell children.
        /// </summary>
        void ClearGrid(GameGridControler root)
        {
            // A forward index loop is fine here because Unity's Object.Destroy only takes effect
            // at the end of the frame, so childCount does not shrink while the loop runs.
            for (int i = 0; i < root.GridContainer.childCount; i++)
            {
                Transform Row = root.GridContainer.GetChild(i);

                for (int j = 0; j < Row.childCount; j++)
                {
                    Transform Cell = Row.GetChild(j);

                    for (int objIndex = 0; objIndex < Cell.childCount; objIndex++)
                    {
                        UnityEngine.Object.Destroy(Cell.GetChild(objIndex).gameObject);
                    }
                }
            }
        }

        /// <summary>
        /// Spawns the stored objects of one container for the current level. A matching prefab is
        /// instantiated into the cell named by each object's stored position, and its drag state is
        /// finished by the InitGridProperties coroutine.
        /// </summary>
        void UpdateGrid(GameGridControler gridControler, ObjectRootType rootType)
        {
            // Assumes the current slot is already filled; OnUpdateIndex reads it just before
            // calling this method.
            var currentGameLevelData = GameLevelDatas[GameLevelIndex];

            GameInventoryData inventoryData = currentGameLevelData.inventoryData;
            GameGridData gridData = currentGameLevelData.gridData;
            GameShopData shopData = currentGameLevelData.shopData;

            // The rows stay null if rootType matches none of the three cases, and the early return
            // below then covers that.
            RowData[] rows = null;

            // The Type given to each spawned object tells the drag-and-drop code which container
            // it sits in.
            var ParentType = Type.None;

            if (rootType == ObjectRootType.Grid)
            {
                rows = gridData.Rows;
                ParentType = Type.GameGrid;
            }
            else if (rootType == ObjectRootType.Inventory)
            {
                rows = inventoryData.Rows;
                ParentType = Type.Backpack;
            }
            else if (rootType == ObjectRootType.Shop)
            {
                rows = shopData.Rows;
                ParentType = Type.Shop;
            }

            // An empty or missing container needs nothing spawned.
            if (rows == null || rows.Length == 0) return;

            // The loop only walks the stored cells. The target parent comes from each object's own
            // Position, where y is the row child and x is the cell child.
            for (var rowIndex = 0; rowIndex < rows.Length; rowIndex++)
            {
                RowData row = rows[rowIndex];
                for (var colIndex = 0; colIndex < row.Cells.Length; colIndex++)
                {
                    CellData cell = row.Cells[colIndex];

                    // Cells marked None hold no object and are skipped.
                    if (cell.ObjectType == ObjectType.None) continue;

                    switch (cell.ObjectType)
                    {
                        #region laser
                        case ObjectType.Laser:
                            LaserData laserData = cell.LaserObject;
                            // The prefab whose color equals the stored laser color is chosen.
                            LaserPrefab laserPrefab = Prefabs.LaserPrefabs.FirstOrDefault((laser) => laser.LaserColor == laserData.LaserColor);

                            // With no match, the first laser prefab is used, so the list must not
                            // be empty.
                            if (laserPrefab == null) laserPrefab = Prefabs.LaserPrefabs[0];

                            // The object is created directly at its stored world position and
                            // rotation, parented to the cell transform.
                            var laserRenderer = Instantiate(laserPrefab.Prefab, laserData.WorldPosition, Quaternion.Euler(laserData.Rotation), gridControler.GridContainer.GetChild(laserData.Position.y).GetChild(laserData.Position.x)).GetComponent<ObjectUIExtension>();
                            // Each object's setup runs as its own coroutine, so all objects of a
                            // container are spawned in the same frame and finish their setup over
                            // the next frames.
                            StartCoroutine(InitGridProperties(laserRenderer, cell.Editable, ParentType, laserData.PointsReward, laserData.PointsPriceValue));
                            break;
                        #endregion

                        #region mirror
                        case ObjectType.Mirror:
                            MirrorData mirrorData = cell.MirrorObject;
                            MirrorPrefab mirrorPrefab = Prefabs.MirrorPrefabs.FirstOrDefault((mirror) => mirror.MirrorType == mirrorData.MirrorType);

                            if (mirrorPrefab == null) mirrorPrefab = Prefabs.MirrorPrefabs[0];

                            var mirrorRenderer = Instantiate(mirrorPrefab.Prefab, mirrorData.WorldPosition, Quaternion.Euler(mirrorData.Rotation), gridControler.GridContainer.GetChild(mirrorData.Position.y).GetChild(mirrorData.Position.x)).GetComponent<ObjectUIExtension>();
                            StartCoroutine(InitGridProperties(mirrorRenderer, cell.Editable, ParentType, mirrorData.PointsReward, mirrorData.PointsPriceValue));
                            break;
                        #endregion

                        #region star
                        case ObjectType.Star:
                            StarData starData = cell.StarObject;
                            StarPrefab starPrefab = Prefabs.StarPrefab.FirstOrDefault((star) => star.Type == starData.Type);

                            if (starPrefab == null) starPrefab = Prefabs.StarPrefab[0];

                            var starRenderer = Instantiate(starPrefab.Prefab, starData.WorldPosition, Quaternion.Euler(starData.Rotation), gridControler.GridContainer.GetChild(starData.Position.y).GetChild(starData.Position.x)).GetComponent<ObjectUIExtension>();
                            StartCoroutine(InitGridProperties(starRenderer, cell.Editable, ParentType, starData.PointsReward, starData.PointsPriceValue));
                            break;
                        #endregion
                    }
                }
            }
        }

        /// <summary>
        /// init stored to cell objects
        /// </summary>
        IEnumerator InitGridProperties(ObjectUIExtension objectUIExtension, bool editableObject, Type type, int RewardPoints, int PointsPrice)
        {
            // The type is set before the simulated drag so the drop code sees which container the
            // object belongs to.
            objectUIExtension.type = type;

            // Invoke animation once
            yield return new WaitForEndOfFrame();

            // Calling the pointer handlers with null event data runs one full press-drag-release
            // cycle, letting the object snap into its cell as a real drop would.
            objectUIExtension.OnPointerDown(null);
            objectUIExtension.OnDrag(null);
            objectUIExtension.OnPointerUp(null);

            // Waiting a frame lets the drop cycle finish before the editable flag is applied.
            yield return new WaitForEndOfFrame();

            // The stored Editable flag is applied after the drop.
            objectUIExtension.EditableObject = editableObject;

            // Another frame passes before the system components are initialised.
            yield return new WaitForEndOfFrame();

            // Outside the editor, shop items stop here; their reward and price are not pushed into
            // a system component, and their row type stays unset, so picking up a copy to buy
            // removes no shop data before its price is read.
            if (type == Type.Shop && !Scenes.IsEditorScene)
            {
                yield break;
            }

            // Init objects
            if (objectUIExtension.TryGetComponent(out LaserRenderer laserRenderer))
            {
                // OnDropDown runs once before the values are set and once after, so the second
                // call sees the stored reward and price.
                laserRenderer.OnDropDown();

                // The system component is expected on the renderer's first child; GetChild throws
                // if the object has no children.
                LaserSystem laserSystem = laserRenderer.transform.GetChild(0).GetComponent<LaserSystem>();
                laserSystem.PointsReward = RewardPoints;
                laserSystem.PointsPriceValue = PointsPrice;

                // The second OnDropDown runs with the reward and price from the level data in
                // place.
                laserRenderer.OnDropDown();
            }

            if (objectUIExtension.TryGetComponent(out MirrorRenderer mirrorRenderer))
            {
                mirrorRenderer.OnDropDown();

                MirrorSystem mirrorSystem = mirrorRenderer.transform.GetChild(0).GetComponent<MirrorSystem>();
                mirrorSystem.PointsReward = RewardPoints;
                mirrorSystem.PointsPriceValue = PointsPrice;

                mirrorRenderer.OnDropDown();
            }

            if (objectUIExtension.TryGetComponent(out StarRenderer starRenderer))
            {
                starRenderer.OnDropDown();

                StarSystem starSystem = starRenderer.transform.GetChild(0).GetComponent<StarSystem>();
                starSystem.PointsReward = RewardPoints;
                starSystem.PointsPriceValue = PointsPrice;

                starRenderer.OnDropDown();
            }
        }

        /// <summary>
        /// Discards the in-memory state of the current level and rebuilds it from a fresh read.
        /// </summary>
        void OnResetGameLevel()
        {
            // True is passed as the second ReadData argument, the same value used for a slot that
            // was never loaded.
            GameLevelDatas[GameLevelIndex] = GameLevelHandler.ReadData(GameLevelIndex, true);
            // Going through UpdateLevel with the same index reuses OnUpdateIndex. That call saves
            // the freshly read data, reads the level again and rebuilds all three containers.
            UpdateLevel?.Invoke(GameLevelIndex);
        }

        #endregion

        #region Game Data

        /// <summary>
        /// Returns the points balance of the level at the current index plus indexOffset. An empty
        /// slot is read in first, so asking for a level that has not been visited still gives its
        /// stored balance.
        /// </summary>
        int OnGetPointsBalance(int indexOffset = 0)
        {
            // For example, with GameLevelIndex 3 and indexOffset -1 the balance of level 2 is
            // returned.
            int levelIndex = GameLevelIndex + indexOffset;

            // A null slot counts as empty in DataIsNull, because reading its fields throws.
            if (DataIsNull(GameLevelDatas[levelIndex]))
            {
                GameLevelDatas[levelIndex] = GameLevelHandler.ReadData(levelIndex, GameLevelDatas[levelIndex] == null || Scenes.IsEditorScene);
            }

            var curGameLevelData = GameLevelDatas[levelIndex];

            // A missing properties object would throw here; only the level data object itself is
            // checked above.
            return curGameLevelData.properties.pointsBalance;
        }

        /// <summary>
        /// Adds value, which may be negative, to the balance of the chosen level. There is no
        /// clamping, so the balance can go below zero.
        /// </summary>
        void OnChangePointsBalance(int value, int indexOffset = 0)
        {
            int levelIndex = GameLevelIndex + indexOffset;

            if (DataIsNull(GameLevelDatas[levelIndex]))
            {
                GameLevelDatas[levelIndex] = GameLevelHandler.ReadData(levelIndex, GameLevelDatas[levelIndex] == null || Scenes.IsEditorScene);
            }

            var curGameLevelData = GameLevelDatas[levelIndex];

            var curGameLevelProperties = curGameLevelData.properties;
            // With a balance of 12 and a value of -5, the balance becomes 7.
            curGameLevelProperties.pointsBalance += value;

            // The changed properties are assigned back into the cached level data, so the change
            // is stored there.
            GameLevelDatas[levelIndex].properties = curGameLevelProperties;
        }

        /// <summary>
        /// Returns the points threshold for the requested trophy in the chosen level, reading the
        /// slot first if it is empty.
        /// </summary>
        int OnGetPointsRequiredForTrophy(TrophyType TrophyType, int indexOffset = 0)
        {
            int levelIndex = GameLevelIndex + indexOffset;

            if (DataIsNull(GameLevelDatas[levelIndex]))
            {
                GameLevelDatas[levelIndex] = GameLevelHandler.ReadData(levelIndex, GameLevelDatas[levelIndex] == null || Scenes.IsEditorScene);
            }

            var curGameLevelData = GameLevelDatas[levelIndex];
            var curGameLevelProperties = curGameLevelData.properties;

            // Gold and Silver get their own fields, and every other trophy value, Bronze included,
            // falls through to the bronze threshold.
            return
                TrophyType switch
                {
                    TrophyType.Gold => curGameLevelProperties.pointsRequiredToGoldenTrophy,
                    TrophyType.Silver => curGameLevelProperties.pointsRequiredToSilverTrophy,
                    _ => curGameLevelProperties.pointsRequiredToBronzeTrophy
                };
        }

        /// <summary>
        /// Adds value to one trophy threshold of the chosen level, with the same trophy mapping as
        /// the getter and the same write-back as the balance change.
        /// </summary>
        void OnChangePointsRequiredForTrophy(int value, TrophyType TrophyType, int indexOffset = 0)
        {
            int levelIndex = GameLevelIndex + indexOffset;

            if (DataIsNull(GameLevelDatas[levelIndex]))
            {
                GameLevelDatas[levelIndex] = GameLevelHandler.ReadData(levelIndex, GameLevelDatas[levelIndex] == null || Scenes.IsEditorScene);
            }

            var curGameLevelData = GameLevelDatas[levelIndex];
            var curGameLevelProperties = curGameLevelData.properties;

            // Any trophy type other than Gold or Silver changes the bronze threshold.
            switch (TrophyType)
            {
                case TrophyType.Gold:
                    curGameLevelProperties.pointsRequiredToGoldenTrophy += value;
                    break;
                case TrophyType.Silver:
                    curGameLevelProperties.pointsRequiredToSilverTrophy += value;
                    break;
                default:
                    curGameLevelProperties.pointsRequiredToBronzeTrophy += value;
                    break;
            }

            GameLevelDatas[levelIndex].properties = curGameLevelProperties;
        }

        /// <summary>
        /// Records that a star of the given type is being hit in the current level.
        /// </summary>
        void OnStartHitStar(StarType Type)
        {
            if (DataIsNull(GameLevelDatas[GameLevelIndex]))
            {
                GameLevelDatas[GameLevelIndex] = GameLevelHandler.ReadData(GameLevelIndex, GameLevelDatas[GameLevelIndex] == null || Scenes.IsEditorScene);
            }

            var curGameLevelProperties = GameLevelDatas[GameLevelIndex].properties;
            // The type is added to the hit-star list of the current level's properties.
            curGameLevelProperties.hittedStarTypes.Add(Type);
            // The list is then rebuilt with Distinct, so adding a type twice leaves one entry.
            curGameLevelProperties.hittedStarTypes = curGameLevelProperties.hittedStarTypes.Distinct().ToList();
        }

        /// <summary>
        /// Removes the given star type from the hit-star list of the current level.
        /// </summary>
        void OnStopHitStar(StarType Type)
        {
            if (DataIsNull(GameLevelDatas[GameLevelIndex]))
            {
                GameLevelDatas[GameLevelIndex] = GameLevelHandler.ReadData(GameLevelIndex, GameLevelDatas[GameLevelIndex] == null || Scenes.IsEditorScene);
            }

            var curGameLevelProperties = GameLevelDatas[GameLevelIndex].properties;

            // List.Remove drops only the first match, and Distinct then collapses any copies left
            // over.
            if (curGameLevelProperties.hittedStarTypes.Contains(Type)) curGameLevelProperties.hittedStarTypes.Remove(Type);
            curGameLevelProperties.hittedStarTypes = curGameLevelProperties.hittedStarTypes.Distinct().ToList();
        }

        /// <summary>
        /// Returns the star types currently being hit, with duplicates removed.
        /// </summary>
        List<StarType> OnGetHittedStars()
        {
            if (DataIsNull(GameLevelDatas[GameLevelIndex]))
            {
                GameLevelDatas[GameLevelIndex] = GameLevelHandler.ReadData(GameLevelIndex, GameLevelDatas[GameLevelIndex] == null || Scenes.IsEditorScene);
            }

            // Distinct().ToList() returns a new list, so callers that change it leave the stored
            // list untouched.
            return GameLevelDatas[GameLevelIndex].properties.hittedStarTypes.Distinct().ToList();
        }

        /// <summary>
        /// Looks up the stored reward of the object in one cell of the current level. Lasers are
        /// checked first, then mirrors, then stars, and the result is 0 if none is present.
        /// </summary>
        int OnGetObjectPointsReward(Vector2Int Position, bool IsOnGrid, bool IsOnInventory, bool IsOnShop)
        {
            if (DataIsNull(GameLevelDatas[GameLevelIndex]))
            {
                GameLevelDatas[GameLevelIndex] = GameLevelHandler.ReadData(GameLevelIndex, GameLevelDatas[GameLevelIndex] == null || Scenes.IsEditorScene);
            }

            var curGameLevelData = GameLevelDatas[GameLevelIndex];

            GameInventoryData inventoryData = curGameLevelData.inventoryData;
            GameGridData gridData = curGameLevelData.gridData;
            GameShopData shopData = curGameLevelData.shopData;

            CellData currCell = null;

            // Rows are indexed by y and cells by x. A position outside the arrays throws here
            // rather than reaching the null check.
            if (IsOnGrid) currCell = gridData.Rows[Position.y].Cells[Position.x];
            else if (IsOnInventory) currCell = inventoryData.Rows[Position.y].Cells[Position.x];
            else if (IsOnShop) currCell = shopData.Rows[Position.y].Cells[Position.x];

            // Reached when no container flag is set, or when the stored cell itself is null. The
            // error is logged with the position and flags, and 0 is returned.
            if (currCell == null)
            {
                Debug.LogException(new Exception($"cell is null [position: {Position.ToString()}, Grid?: {IsOnGrid}, Inventory?: {IsOnInventory}, Shop?: {IsOnShop}]"), this);
                return 0;
            }

            // DataIsNull also treats an object with a zero world position as absent, so such an
            // object's reward is skipped.
            if (!DataIsNull(currCell.LaserObject))
            {
                return currCell.LaserObject.PointsReward;
            }
            else if (!DataIsNull(currCell.MirrorObject))
            {
                return currCell.MirrorObject.PointsReward;
            }
            else if (!DataIsNull(currCell.StarObject))
            {
                return currCell.StarObject.PointsReward;
            }

            // An empty cell has no reward.
            return 0;
        }

        /// <summary>
        /// Adds value to the reward of the object in the given cell, clamping the result at zero.
        /// </summary>
        void OnChangeObjectPointsReward(Vector2Int Position, int value, bool IsOnGrid, bool IsOnInventory, bool IsOnShop)
        {
            if (DataIsNull(GameLevelDatas[GameLevelIndex]))
            {
                GameLevelDatas[GameLevelIndex] = GameLevelHandler.ReadData(GameLevelIndex, GameLevelDatas[GameLevelIndex] == null || Scenes.IsEditorScene);
            }

            var curGameLevelData = GameLevelDatas[GameLevelIndex];

            GameInventoryData inventoryData = curGameLevelData.inventoryData;
            GameGridData gridData = curGameLevelData.gridData;
            GameShopData shopData = curGameLevelData.shopData;

            CellData currCell = null;

            if (IsOnGrid) currCell = gridData.Rows[Position.y].Cells[Position.x];
            else if (IsOnInventory) currCell = inventoryData.Rows[Position.y].Cells[Position.x];
            else if (IsOnShop) currCell = shopData.Rows[Position.y].Cells[Position.x];

            if (currCell == null)
            {
                Debug.LogException(new Exception("cell is null"));
                return;
            }

            if (!DataIsNull(currCell.LaserObject))
            {
                // For example, a reward of 5 with a value of -8 would give -3, so it is set to 0;
                // a value of -3 gives 2.
                if (currCell.LaserObject.PointsReward + value < 0) currCell.LaserObject.PointsReward = 0;
                else currCell.LaserObject.PointsReward += value;

                Debug.Log($"points reward {currCell.LaserObject.PointsReward}");
            }
            else if (!DataIsNull(currCell.MirrorObject))
            {
                if (currCell.MirrorObject.PointsReward + value < 0) currCell.MirrorObject.PointsReward = 0;
                else currCell.MirrorObject.PointsReward += value;

                Debug.Log($"points reward {currCell.MirrorObject.PointsReward}");
            }
            else if (!DataIsNull(currCell.StarObject))
            {
                if (currCell.StarObject.PointsReward + value < 0) currCell.StarObject.PointsReward = 0;
                else currCell.StarObject.PointsReward += value;

                Debug.Log($"points reward {currCell.StarObject.PointsReward}");
            }
        }

        /// <summary>
        /// Same lookup as OnGetObjectPointsReward, but it returns the stored price and checks
        /// lasers, then mirrors, then stars.
        /// </summary>
        int OnGetObjectPointsPrice(Vector2Int Position, bool IsOnGrid, bool IsOnInventory, bool IsOnShop)
        {
            if (DataIsNull(GameLevelDatas[GameLevelIndex]))
            {
                GameLevelDatas[GameLevelIndex] = GameLevelHandler.ReadData(GameLevelIndex, GameLevelDatas[GameLevelIndex] == null || Scenes.IsEditorScene);
            }

            var curGameLevelData = GameLevelDatas[GameLevelIndex];

            GameInventoryData inventoryData = curGameLevelData.inventoryData;
            GameGridData gridData = curGameLevelData.gridData;
            GameShopData shopData = curGameLevelData.shopData;

            CellData currCell = null;

            if (IsOnGrid) currCell = gridData.Rows[Position.y].Cells[Position.x];
            else if (IsOnInventory) currCell = inventoryData.Rows[Position.y].Cells[Position.x];
            else if (IsOnShop) currCell = shopData.Rows[Position.y].Cells[Position.x];

            if (currCell == null)
            {
                Debug.LogException(new Exception($"cell is null [position: {Position.ToString()}, Grid?: {IsOnGrid}, Inventory?: {IsOnInventory}, Shop?: {IsOnShop}]"), this);
                return 0;
            }

            if (!DataIsNull(currCell.LaserObject))
            {
                return currCell.LaserObject.PointsPriceValue;
            }
            else if (!DataIsNull(currCell.MirrorObject))
            {
                return currCell.MirrorObject.PointsPriceValue;
            }
            else if (!DataIsNull(currCell.StarObject))
            {
                return currCell.StarObject.PointsPriceValue;
            }

            return 0;
        }

        /// <summary>
        /// Adds value to the price of the object in the given cell, and the price never drops below
        /// zero.
        /// </summary>
        void OnChangeObjectPointsPrice(Vector2Int Position, int value, bool IsOnGrid, bool IsOnInventory, bool IsOnShop)
        {
            if (DataIsNull(GameLevelDatas[GameLevelIndex]))
            {
                GameLevelDatas[GameLevelIndex] = GameLevelHandler.ReadData(GameLevelIndex, GameLevelDatas[GameLevelIndex] == null || Scenes.IsEditorScene);
            }

            var curGameLevelData = GameLevelDatas[GameLevelIndex];

            GameInventoryData inventoryData = curGameLevelData.inventoryData;
            GameGridData gridData = curGameLevelData.gridData;
            GameShopData shopData = curGameLevelData.shopData;

            CellData currCell = null;

            if (IsOnGrid) currCell = gridData.Rows[Position.y].Cells[Position.x];
            else if (IsOnInventory) currCell = inventoryData.Rows[Position.y].Cells[Position.x];
            else if (IsOnShop) currCell = shopData.Rows[Position.y].Cells[Position.x];

            if (currCell == null)
            {
                Debug.LogException(new Exception("cell is null"));
                return;
            }

            if (!DataIsNull(currCell.LaserObject))
            {
                // With a price of 4, a value of -10 sets the price to 0, while a value of 6 makes
                // it 10.
                if (currCell.LaserObject.PointsPriceValue + value < 0)
                {
                    currCell.LaserObject.PointsPriceValue = 0;
                }
                else
                {
                    currCell.LaserObject.PointsPriceValue += value;
                }

                Debug.Log($"points price {currCell.LaserObject.PointsPriceValue}");
            }
            else if (!DataIsNull(currCell.MirrorObject))
            {
                if (currCell.MirrorObject.PointsPriceValue + value < 0)
                {
                    currCell.MirrorObject.PointsPriceValue = 0;
                }
                else
                {
                    currCell.MirrorObject.PointsPriceValue += value;
                }

                Debug.Log($"points price {currCell.MirrorObject.PointsPriceValue}");
            }
            else if (!DataIsNull(currCell.StarObject))
            {
                if (currCell.StarObject.PointsPriceValue + value < 0)
                {
                    currCell.StarObject.PointsPriceValue = 0;
                }
                else
                {
                    currCell.StarObject.PointsPriceValue += value;
                }

                Debug.Log($"points price {currCell.StarObject.PointsPriceValue}");
            }
        }

        #endregion

        #region Cells

        /// <summary>
        /// Handles an object in the current level's grid starting to be hit. Its stored reward is
        /// added to the points balance, and the unlocked and completed levels are recomputed from
        /// the new balance.
        /// </summary>
        void OnStartHitObjectHandler(Vector2Int Position)
        {
            // The next level's slot is read here if it is empty, so GameLevelIndex + 1 must stay
            // within the 1000-slot cache.
            if (DataIsNull(GameLevelDatas[GameLevelIndex + 1]))
            {
                GameLevelDatas[GameLevelIndex + 1] = GameLevelHandler.ReadData(GameLevelIndex + 1, GameLevelDatas[GameLevelIndex + 1] == null || Scenes.IsEditorScene);
            }

            int objPointsReward = 0;

            // Only the grid rows are consulted, so the position must be a grid position of the
            // current level.
            var cell = GameLevelDatas[GameLevelIndex].gridData.Rows[Position.y].Cells[Position.x];

            if (!DataIsNull(cell.LaserObject))
            {
                objPointsReward = cell.LaserObject.PointsReward;
                Debug.Log($"laser reference: {objPointsReward.Equals(cell.LaserObject.PointsReward)}");
            }
            else if (!DataIsNull(cell.MirrorObject))
            {
                objPointsReward = cell.MirrorObject.PointsReward;
                Debug.Log($"mirror reference: {objPointsReward.Equals(cell.MirrorObject.PointsReward)}");
            }
            else if (!DataIsNull(cell.StarObject))
            {
                objPointsReward = cell.StarObject.PointsReward;
                Debug.Log($"star reference: {objPointsReward.Equals(cell.StarObject.PointsReward)}");
            }

            // The reward goes through the ChangePointsBalance delegate with offset 0, so every
            // subscriber changes the current level's balance.
            ChangePointsBalance?.Invoke(objPointsReward);

            // The balance is read back after the change so the level checks use the updated total.
            var balance = GetPointsBalance(0);

            Debug.Log($"On Start Hit [ balance: {balance},    reward: {objPointsReward} ]");

            // For example, with a balance of 8 and a reward of 5 the balance becomes 13, and the
            // trophy checks then run against 13.
            UpdateUnlockedLevels(balance);
        }

        /// <summary>
        /// The reverse of OnStartHitObjectHandler: the same cell's reward is subtracted from the
        /// balance and the level checks run again.
        /// </summary>
        void OnStopHitObjectHandler(Vector2Int Position)
        {
            if (DataIsNull(GameLevelDatas[GameLevelIndex + 1]))
            {
                GameLevelDatas[GameLevelIndex + 1] = GameLevelHandler.ReadData(GameLevelIndex + 1, GameLevelDatas[GameLevelIndex + 1] == null || Scenes.IsEditorScene);
            }

            int objPointsReward = 0;
            var cell = GameLevelDatas[GameLevelIndex].gridData.Rows[Position.y].Cells[Position.x];

            if (!DataIsNull(cell.LaserObject))
            {
                objPointsReward = cell.LaserObject.PointsReward;
                Debug.Log($"laser reference: {objPointsReward.Equals(cell.LaserObject.PointsReward)}");
            }
            else if (!DataIsNull(cell.MirrorObject))
            {
                objPointsReward = cell.MirrorObject.PointsReward;
                Debug.Log($"mirror reference: {objPointsReward.Equals(cell.MirrorObject.PointsReward)}");
            }
            else if (!DataIsNull(cell.StarObject))
            {
                objPointsReward = cell.StarObject.PointsReward;
                Debug.Log($"star reference: {objPointsReward.Equals(cell.StarObject.PointsReward)}");
            }

            // Subtracting the same reward as the start handler means a start followed by a stop
            // returns the balance to its earlier value, as long as the reward has not changed in
            // between.
            ChangePointsBalance?.Invoke(-objPointsReward);

            var balance = GetPointsBalance(0);

            Debug.Log($"On Start Hit [ balance: {balance},    reward: {objPointsReward} ]");

            UpdateUnlockedLevels(balance);
        }

        /// <summary>
        /// Rebuilds two player lists from the balance. Reaching the bronze threshold unlocks the
        /// next level, and reaching the gold threshold marks the current level completed. Both
        /// entries are removed again when the balance falls back below.
        /// </summary>
        void UpdateUnlockedLevels(int balance)
        {
            var goldenTrophy = GetPointsRequiredForTrophy(TrophyType.Gold, 0);
            var silverTrophy = GetPointsRequiredForTrophy(TrophyType.Silver, 0);
            var bronzeTrophy = GetPointsRequiredForTrophy(TrophyType.Bronze, 0);

            // With bronze at 10, gold at 30 and a balance of 15, the next level is unlocked but
            // the current one is not completed. Dropping to 9 locks the next level again.
            if (bronzeTrophy > balance)
            {
                if (Player.Instance.Data.UnlockedLevels.Contains(GameLevelIndex + 1))
                {
                    Player.Instance.Data.UnlockedLevels.Remove(GameLevelIndex + 1);
                }
            }
            else
            {
                if (!Player.Instance.Data.UnlockedLevels.Contains(GameLevelIndex + 1))
                {
                    Player.Instance.Data.UnlockedLevels.Add(GameLevelIndex + 1);
                }
            }

            // A balance equal to the gold threshold counts as reached, because only a threshold
            // strictly above the balance fails.
            if (goldenTrophy > balance)
            {
                if (Player.Instance.Data.CompletedLevels.Contains(GameLevelIndex))
                {
                    Player.Instance.Data.CompletedLevels.Remove(GameLevelIndex);
                }
            }
            else
            {
                if (!Player.Instance.Data.CompletedLevels.Contains(GameLevelIndex))
                {
                    Player.Instance.Data.CompletedLevels.Add(GameLevelIndex);
                }
            }
        }

        #endregion

        #region Sync Objects Data

        /// <summary>
        /// Empties the cell at the given position in the chosen container, after an object's system
        /// reports its removal.
        /// </summary>
        void ClearAt(Vector2Int Position, bool IsOnGrid, bool IsOnInventory, bool IsOnShop)
        {
            Debug.Log(Position + " Sync Object Position (Remove Data)");

            // Assumes the current slot is filled; there is no lazy read here.
            var curGameLevelData = GameLevelDatas[GameLevelIndex];

            GameInventoryData inventoryData = curGameLevelData.inventoryData;
            GameGridData gridData = curGameLevelData.gridData;
            GameShopData shopData = curGameLevelData.shopData;

            CellData currCell = null;

            if (IsOnGrid) currCell = gridData.Rows[Position.y].Cells[Position.x];
            else if (IsOnInventory) currCell = inventoryData.Rows[Position.y].Cells[Position.x];
            else if (IsOnShop) currCell = shopData.Rows[Position.y].Cells[Position.x];

            // If no container flag is set, there is nothing to clear.
            if (currCell == null) return;

            // All three object slots are reset to their defaults. DataIsNull treats those defaults
            // as empty, so later reward and price lookups skip this cell.
            currCell.ObjectType = ObjectType.None;

            currCell.MirrorObject = default(MirrorData);
            currCell.LaserObject = default(LaserData);
            currCell.StarObject = default(StarData);

            // An emptied cell is stored as not editable.
            currCell.Editable = false;
        }

        /// <summary>
        /// Writes a star's reported state into its cell, replacing the object data with a new
        /// record built from the arguments. Laser and mirror data already in the cell are left as
        /// they are, but ObjectType now says Star, and UpdateGrid spawns by ObjectType.
        /// </summary>
        void UpdateStarData(Vector2Int Position, Vector3 WorldPosition, Vector3 Rotation, StarType StarType, int PointsReward, int PointsPriceValue, bool Editable, bool IsOnGrid, bool IsOnInventory, bool IsOnShop)
        {
            Debug.Log(Position + " Sync Star Position");

            var curGameLevelData = GameLevelDatas[GameLevelIndex];

            GameInventoryData inventoryData = curGameLevelData.inventoryData;
            GameGridData gridData = curGameLevelData.gridData;
            GameShopData shopData = curGameLevelData.shopData;

            CellData currCell = null;

            if (IsOnGrid) currCell = gridData.Rows[Position.y].Cells[Position.x];
            else if (IsOnInventory) currCell = inventoryData.Rows[Position.y].Cells[Position.x];
            else if (IsOnShop) currCell = shopData.Rows[Position.y].Cells[Position.x];

            if (currCell == null) return;

            currCell.ObjectType = ObjectType.Star;
            // Cells outside the grid are always stored as editable, while grid cells keep the flag
            // that was passed in. The non-short-circuit | gives the same result as || for bools.
            currCell.Editable = !IsOnGrid | Editable;

            // A new record is built on each sync, so the cell ends up with exactly the values
            // reported.
            StarData starData = new StarData()
            {
                Position = Position,
                WorldPosition = WorldPosition,
                Rotation = Rotation,
                Type = StarType,
                PointsReward = PointsReward,
                PointsPriceValue = PointsPriceValue
            };

            // The reward and price come from the system's report, so changes made through
            // ChangeObjectPointsReward or Price are replaced by whatever the system sends next.
            currCell.StarObject = starData;
        }

        /// <summary>
        /// Same sync as UpdateStarData, for a laser. The cell becomes a Laser cell holding the
        /// reported position, rotation, color, reward and price.
        /// </summary>
        void UpdateLaserData(Vector2Int Position, Vector3 WorldPosition, Vector3 Rotation, Color LaserColor, int PointsReward, int PointsPriceValue, bool Editable, bool IsOnGrid, bool IsOnInventory, bool IsOnShop)
        {
            Debug.Log(Position + " Sync Laser Position");

            var curGameLevelData = GameLevelDatas[GameLevelIndex];

            GameInventoryData inventoryData = curGameLevelData.inventoryData;
            GameGridData gridData = curGameLevelData.gridData;
            GameShopData shopData = curGameLevelData.shopData;

            CellData currCell = null;

            if (IsOnGrid) currCell = gridData.Rows[Position.y].Cells[Position.x];
            else if (IsOnInventory) currCell = inventoryData.Rows[Position.y].Cells[Position.x];
            else if (IsOnShop) currCell = shopData.Rows[Position.y].Cells[Position.x];

            if (currCell == null) return;

            currCell.ObjectType = ObjectType.Laser;
            // Cells in the inventory or shop are always editable, and grid cells follow the
            // reported flag.
            currCell.Editable = !IsOnGrid | Editable;

            LaserData laserData = new LaserData()
            {
                Position = Position,
                WorldPosition = WorldPosition,
                Rotation = Rotation,
                LaserColor = LaserColor,
                PointsReward = PointsReward,
                PointsPriceValue = PointsPriceValue
            };

            currCell.LaserObject = laserData;
        }

        /// <summary>
        /// Same sync as UpdateStarData, for a mirror. The mirror type is kept so UpdateGrid can
        /// pick the matching prefab when the level is rebuilt.
        /// </summary>
        void UpdateMirrorData(Vector2Int Position, Vector3 WorldPosition, Vector3 Rotation, MirrorType MirrorType, int PointsReward, int PointsPriceValue, bool Editable, bool IsOnGrid, bool IsOnInventory, bool IsOnShop)
        {
            Debug.Log(Position + " Sync Mirror Position");

            var curGameLevelData = GameLevelDatas[GameLevelIndex];

            GameInventoryData inventoryData = curGameLevelData.inventoryData;
            GameGridData gridData = curGameLevelData.gridData;
            GameShopData shopData = curGameLevelData.shopData;

            CellData currCell = null;

            if (IsOnGrid) currCell = gridData.Rows[Position.y].Cells[Position.x];
            else if (IsOnInventory) currCell = inventoryData.Rows[Position.y].Cells[Position.x];
            else if (IsOnShop) currCell = shopData.Rows[Position.y].Cells[Position.x];

            if (currCell == null) return;

            currCell.ObjectType = ObjectType.Mirror;
            // Same rule as the other sync handlers: anything off the grid is stored as editable.
            currCell.Editable = !IsOnGrid | Editable;

            MirrorData mirrorData = new MirrorData()
            {
                Position = Position,
                WorldPosition = WorldPosition,
                Rotation = Rotation,
                MirrorType = MirrorType,
                PointsReward = PointsReward,
                PointsPriceValue = PointsPriceValue
            };

            currCell.MirrorObject = mirrorData;
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Reports whether a level slot is empty. The fields of the data are read, and any
        /// exception, as from a null reference, is turned into true.
        /// </summary>
        static bool DataIsNull(GameLevelData data)
        {
            try
            {
                // The reads are discarded; they exist only to trigger the exception on a null
                // reference.
                _ = data.gridData;
                _ = data.shopData;
                _ = data.inventoryData;
                _ = data.properties;
            }
            catch
            {
                // Any exception counts as empty, not only a null reference.
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reports whether an object slot in a cell is empty, either because it is null or because
        /// it still holds its default values.
        /// </summary>
        static bool DataIsNull(ObjectData data)
        {
            try
            {
                _ = data.Position;
                _ = data.WorldPosition;
                _ = data.Rotation;

                // A world position of exactly zero counts as empty, which matches the defaults
                // ClearAt writes. An object placed at the world origin is therefore also reported
                // as empty.
                if (data.WorldPosition == default(Vector3)) throw new Exception("data is default valued");
            }
            catch
            {
                return true;
            }

            return false;
        }

        #endregion
    }
}
