/*
 * Builds a character's visible equipment out of per-slot stacks of parts blocks and keeps the live
 * models in sync as gear is equipped and removed. Each of the six slots has a tower of blocks
 * keyed by floor; Awake puts a floor-0 naked block in every tower, and only the block on the
 * highest floor of a slot is drawn. Equip and UnEquip change the towers and rebuild only the slots
 * whose top block changed. A rebuild creates a Parts object that requests its prefabs through
 * asset handles, and Update polls every slot until all of them have instantiated. While any load
 * is pending, a lock handle obtained through the delegates passed to Init is held, and Update
 * releases it once everything is loaded.
 */
using Assets.Script.Common;
using Assets.Script.Engine;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ResourceProcessScript;

/// <summary>
/// プレイヤー装備モデル
/// </summary>
public class EquipmentScript : MonoBehaviour
{
    /// <summary>
    /// Read when parts are created or reloaded; when true, the "_lod" variants of prefab paths and
    /// sub names are requested.
    /// </summary>
    public bool UseLod { get; set; }

    /// <summary>
    /// Inspector-set prefab lists for the floor-0 blocks that Awake builds, one per slot; the cloak
    /// list fills the Cloak slot.
    /// </summary>
    public NakedPartsInfo m_nakedHead;
    public NakedPartsInfo m_nakedBody;
    public NakedPartsInfo m_nakedHands;
    public NakedPartsInfo m_nakedLegs;
    public NakedPartsInfo m_nakedWeapon;
    public NakedPartsInfo m_nakedCloak;
    /// <summary>
    /// Given only to the naked weapon block, so it becomes the hit effect whenever nothing is
    /// equipped above floor 0 in the Weapon slot.
    /// </summary>
    public GameObject m_nakedWeaponHitEffect;

    [Range(0, 1)]
    public int m_nakedWeaponEffectType;

    /// <summary>
    /// Cached copy of the weapon tower's top-block hit effect, refreshed after Awake, Equip and
    /// UnEquip.
    /// </summary>
    private GameObject m_weaponHitEffect;
    /// <summary>
    /// One tower per slot, indexed by (int)PartsIndex; each tower holds blocks with distinct
    /// floors, and the highest floor decides what the slot draws.
    /// </summary>
    private readonly PartsBlockTower[] m_partsBlockTowers;
    /// <summary>
    /// The live Parts for each slot; a slot with nothing to draw, or one covered by a block already
    /// drawn in another slot, holds the shared Parts.Empty.
    /// </summary>
    private readonly Parts[] m_drawParts = new Parts[6];
    /// <summary>
    /// Passed to every Parts created afterwards, so new models match the last value given to
    /// ChangeLimitLightQuality.
    /// </summary>
    private CreatureShaderUtil.LightQuality m_limitLightQuality;
    // Lockしておくアセットがある間は、常駐チェックのAssetBundleが常駐から外れないようになる。
    private Handle m_alwaysAnimationHandle;

    /// <summary>
    /// Both delegates are set only by Init; StartLoad calls the lock function, so Init has to run
    /// before any real part is created.
    /// </summary>
    private Func<Handle> m_lockAlwaysAnimationActionFunc;
    private Action<Handle, float> m_unlockAlwaysAnimationAction;

    /// <summary>
    /// True once every slot reports loaded; StartLoad and ReloadPartsAssets clear it, which makes
    /// Update poll again.
    /// </summary>
    private bool m_allLoadDone;

    /// <summary>
    /// Towers and draw slots are filled here rather than in Awake so that every slot is non-null
    /// before Awake adds the naked blocks.
    /// </summary>
    public EquipmentScript()
    {
        m_partsBlockTowers = new PartsBlockTower[6];
        // Indexing the array element directly makes Init act on the stored struct rather than on a
        // copy, so each tower gets its own list.
        for (var i = 0; i < 6; ++i) {
            m_partsBlockTowers[i] = new PartsBlockTower();
            m_partsBlockTowers[i].Init();
            m_drawParts[i] = Parts.Empty;
        }
    }

    /// <summary>
    /// Places a floor-0 block in each slot so that a slot is never left without a block; equipment
    /// placed on floors above 0 hides these blocks.
    /// </summary>
    void Awake()
    {
        // 素っ裸
        var nakedHeadBlock = GetNakedPartsBlock(m_nakedHead, PartsIndex.Helmet);
        var nakedBodyBlock = GetNakedPartsBlock(m_nakedBody, PartsIndex.Armor);
        var nakedHandBlock = GetNakedPartsBlock(m_nakedHands, PartsIndex.Glove);
        var nakedLegsBlock = GetNakedPartsBlock(m_nakedLegs, PartsIndex.Boots);
        var nakedShieldBlock = GetNakedPartsBlock(m_nakedCloak, PartsIndex.Cloak);
        var nakedWeaponBlock = GetNakedPartsBlock(m_nakedWeapon, PartsIndex.Weapon);

        m_partsBlockTowers[(int)PartsIndex.Helmet].Add(nakedHeadBlock);
        m_partsBlockTowers[(int)PartsIndex.Armor].Add(nakedBodyBlock);
        m_partsBlockTowers[(int)PartsIndex.Glove].Add(nakedHandBlock);
        m_partsBlockTowers[(int)PartsIndex.Boots].Add(nakedLegsBlock);
        m_partsBlockTowers[(int)PartsIndex.Cloak].Add(nakedShieldBlock);
        m_partsBlockTowers[(int)PartsIndex.Weapon].Add(nakedWeaponBlock);
        // The weapon effect comes from the Weapon slot's top block, which at this point is the
        // naked block.
        m_weaponHitEffect = m_partsBlockTowers[(int)PartsIndex.Weapon].TopFloorWeaponHitEffect;
    }

    /// <summary>
    /// Example: for PartsIndex.Helmet this builds a block on floor 0, covering only Helmet, named
    /// "NakedPartsHelmet".
    /// </summary>
    private PartsBlock GetNakedPartsBlock(NakedPartsInfo nakedPartsInfo, PartsIndex partsIndex)
    {
        return new PartsBlock(
            0
            , new[] { partsIndex }
            , new PartsInfo
            {
                m_id = -1 // 念の為ダミーが作られたという事が分るように-1にしておく。
                , m_partsPrefabNames = nakedPartsInfo.m_partsPrefabNames
                , m_weaponHitEffect = partsIndex == PartsIndex.Weapon ? m_nakedWeaponHitEffect : null
                , Name = @"" + "NakedParts" + partsIndex.ToString()
            });
    }

    /// <summary>
    /// Polls once per frame and stops doing work once all slots are loaded, until a new load clears
    /// m_allLoadDone.
    /// </summary>
    void Update()
    {
        if (m_allLoadDone) {
            return;
        }

        m_allLoadDone = true;
        // Every slot must report done; Parts.CheckLoadDone also instantiates models whose assets
        // have arrived, so this loop is what makes loaded parts appear.
        for (var i = 0; i < m_drawParts.Length; ++i) {
            if (m_drawParts[i] == null) {
                continue;
            }
            if (!m_drawParts[i].CheckLoadDone()) {
                m_allLoadDone = false;
            }
        }

        // The lock taken by StartLoad is released only after every slot has instantiated.
        if (m_allLoadDone) {
            UnlockAlwaysAnimation();
        }
    }

    /// <summary>
    /// Each slot holds at least Parts.Empty, whose DestroyInstances returns at once, so only real
    /// parts free their instances and handles.
    /// </summary>
    private void OnDestroy()
    {
        for (var i = 0; i < m_drawParts.Length; ++i) {
            m_drawParts[i].DestroyInstances();
        }
    }

    private void UnlockAlwaysAnimation()
    {
        // Nothing happens when no lock is held, so repeated calls after a load do nothing.
        if (m_alwaysAnimationHandle == null) {
            return;
        }
        // The handle is cleared right after release so that the next StartLoad obtains a fresh
        // lock.
        m_unlockAlwaysAnimationAction(m_alwaysAnimationHandle, 0);
        m_alwaysAnimationHandle = null;
    }

    /// <summary>
    /// ユニットのロードを開始
    /// </summary>
    private void StartLoad()
    {
        // A load started while an earlier one is still pending keeps the existing handle, so only
        // one lock is held until Update sees everything loaded.
        m_allLoadDone = false;
        if (m_alwaysAnimationHandle == null) {
            m_alwaysAnimationHandle = m_lockAlwaysAnimationActionFunc();
        }
    }

    /// <summary>
    /// Stores the lock and unlock delegates and takes the first lock at once; the first Update with
    /// all slots loaded releases it.
    /// </summary>
    public void Init(bool isMySelf, Func<Handle> lockAlwaysAnimationActionFunc, Action<Handle, float> unLockAlwaysAnimationAction)
    {
        m_lockAlwaysAnimationActionFunc = lockAlwaysAnimationActionFunc;
        m_unlockAlwaysAnimationAction = unLockAlwaysAnimationAction;

        StartLoad();
    }

    /// <summary>
    /// weapon hit effect の取得
    /// </summary>
    /// <returns></returns>
    public GameObject GetWeaponHitEffect()
    {
        return m_weaponHitEffect;
    }

    //--------------------------------------------------------------------------------
    // Equipment.
    //--------------------------------------------------------------------------------

    /// <summary>
    /// 材料の指定
    /// </summary>
    /// <param name="floor"></param>
    /// <param name="partsIndices"></param>
    public void Equip(int floor, PartsIndex[] partsIndices, PartsTableID partsID, LoadPolicy loadPolicy, bool loadAsset)
    {
        // The block keeps the PartsInfo from the parts table, and the floor decides whether it
        // covers or is covered by other blocks in the same slots.
        var partsInfo = Engine.Instance.DataManager.m_partsTable.GetPartsInfo(partsID);
        var equipBlock = new PartsBlock(floor, partsIndices, partsInfo);
        InsertBlock(equipBlock);
        // Re-read after insertion because a Weapon block on a new top floor changes the hit effect
        // even when no models are loaded.
        m_weaponHitEffect = m_partsBlockTowers[(int)PartsIndex.Weapon].TopFloorWeaponHitEffect;

        // When loadAsset is false, only the towers change; the models stay as they are until
        // LoadPartsAssets rebuilds every slot.
        if (loadAsset) {
            RefreshDrawForEquip(equipBlock, loadPolicy);
        }
    }

    /// <summary>
    /// 装備データを挿入
    /// </summary>
    private void InsertBlock(PartsBlock insertBlock)
    {
        // The same block object is placed in every listed tower, so one block can cover several
        // slots; a block already on that floor in a tower is replaced.
        for (var i = 0; i < insertBlock.m_partsIndices.Length; ++i) {
            var partsIndex = insertBlock.m_partsIndices[i];
            var partTower = m_partsBlockTowers[(int)partsIndex];
            partTower.AddOrReplace(insertBlock);
        }
    }

    /// <summary>
    /// LODレベル変更、高品質モード切替などで、装備部品prefabを再取得する
    /// </summary>
    public void ReloadPartsAssets(LoadPolicy loadPolicy)
    {
        // Every Parts reloads in place using the current UseLod; Parts.Empty has no asset names,
        // so it loads nothing.
        if (m_drawParts == null || m_drawParts.Length == 0) {
            return;
        }

        for (var i = 0; i < m_drawParts.Length; ++i) {
            var parts = m_drawParts[i];
            parts.ReloadPartsFromPrefabs(UseLod, loadPolicy);
        }
        // Clearing the flag makes Update poll again so that the new assets are instantiated, but
        // no lock handle is taken for a reload.
        m_allLoadDone = false;
    }

    //--------------------------------------------------------------------------------
    // NakedParts.
    //--------------------------------------------------------------------------------

    [Serializable]
    public class NakedPartsInfo
    {
        /// <summary>
        /// Inspector data for one naked slot; an array that is null or empty counts as having no
        /// parts.
        /// </summary>
        [SubAssetBundlePath(typeof(GameObject))]
        public string[] m_partsPrefabNames;
        public bool NoParts { get { return m_partsPrefabNames == null || m_partsPrefabNames.Length == 0; } }
    }

    public void LoadPartsAssets(LoadPolicy loadPolicy)
    {
        // Rebuilds all six slots from their top blocks; the shared flags make a block that covers
        // several slots create its model only once.
        var createdFlags = new bool[6];
        for (var i = 0; i < m_partsBlockTowers.Length; ++i) {
            var partTower = m_partsBlockTowers[i];
            partTower.CreatePartsWithTopFloor((PartsIndex)i, m_drawParts, createdFlags, loadPolicy, CreateEquipParts);
        }
    }

    /// <summary>
    /// 装備の描画を更新
    /// </summary>
    private void RefreshDrawForEquip(PartsBlock equipBlock, LoadPolicy loadPolicy)
    {
        // A block equipped under a higher floor in every one of its slots changes nothing on
        // screen, so no model is rebuilt.
        if (!IsTopFloor(equipBlock)) {
            return;
        }

        var createdFlags = new bool[6];
        for (var i = 0; i < equipBlock.m_partsIndices.Length; ++i) {
            var partsIndex = equipBlock.m_partsIndices[i];
            var partTower = m_partsBlockTowers[(int)partsIndex];
            var topFloor = partTower.TopFloor;
            // Example: a floor-2 block on Armor and Cloak, where Armor's top floor is 3 and
            // Cloak's is 2, rebuilds only the Cloak slot.
            if (topFloor == equipBlock.m_floor) {
                partTower.CreatePartsWithTopFloor(partsIndex, m_drawParts, createdFlags, loadPolicy, CreateEquipParts);
            }
        }
    }

    /// <summary>
    /// True when the block is the top floor in at least one of its slots; towers have distinct
    /// floors, so equality means it is the top block there.
    /// </summary>
    private bool IsTopFloor(PartsBlock newPartsBlock)
    {
        for (var i = 0; i < newPartsBlock.m_partsIndices.Length; ++i) {
            var partsIndex = newPartsBlock.m_partsIndices[i];
            var partTower = m_partsBlockTowers[(int)partsIndex];
            var topFloor = partTower.TopFloor;
            if (topFloor == newPartsBlock.m_floor) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Turns a block's PartsInfo into a live Parts and is passed to the towers as the creation
    /// callback; the model only appears later, when Update's polling finds its assets loaded.
    /// </summary>
    private Parts CreateEquipParts(PartsInfo partsInfo, LoadPolicy loadPolicy)
    {
        // Naked blocks carry id -1, so an empty naked slot is accepted quietly, while an equipped
        // item with no prefabs raises an assert; both cases draw nothing.
        if (partsInfo.NoParts) {
            if (partsInfo.m_id != -1) {
                //-1ならNakedPartsなので何もしない。それ以外ならエラー
                Util.HackAndSlashAssert(false, @"装備部品に無効なIDが指定されている : id=" + partsInfo.m_id);
            }
            return Parts.Empty;
        }

        // Each real part starts a new load and keeps the always-animation assets locked until
        // Update sees everything loaded.
        StartLoad();
        // The current light-quality limit and UseLod are captured at creation; later changes reach
        // this part only through ChangeLimitLightQuality or ReloadPartsAssets.
        var parts = new Parts(partsInfo.Name, partsInfo.m_partsPrefabNames, m_limitLightQuality, this.UseLod, loadPolicy);

        // Sets the owner before any instance exists; CheckLoadDone's instantiation uses this owner
        // as parent and for bone lookup.
        parts.LinkToBone(transform);
        return parts;
    }

    /// <summary>
    /// 装備を解除
    /// </summary>
    public void UnEquip(int floor, PartsIndex[] partsIndices)
    {
        // If no listed tower had a block on that floor, nothing is refreshed.
        if (!RemovePartsBlock(floor, partsIndices)) {
            return;
        }
        // Re-read because removing the Weapon slot's top block exposes a lower block, at least the
        // naked one, with its own effect.
        m_weaponHitEffect = m_partsBlockTowers[(int)PartsIndex.Weapon].TopFloorWeaponHitEffect;
        RefreshDrawPartsForUnEquip(floor, partsIndices);
    }

    //装備解除
    private bool RemovePartsBlock(int floor, PartsIndex[] partsIndices)
    {
        // Reports true if at least one tower had a block on that floor; towers without that floor
        // are left unchanged.
        var removed = false;
        for (var i = 0; i < partsIndices.Length; ++i) {
            var partsIndex = partsIndices[i];
            var partTower = m_partsBlockTowers[(int)partsIndex];
            if (partTower.RemoveFloor(floor)) {
                removed = true;
            }
        }

        return removed;
    }

    // 装備解除により、頂点が変化した部分のモデルを再生成する。
    private void RefreshDrawPartsForUnEquip(int removedFloor, PartsIndex[] removedPartsIndices)
    {
        // Rebuilds only slots whose top block was the one removed.
        var createdFlags = new bool[6];
        for (var i = 0; i < removedPartsIndices.Length; ++i) {
            var partsIndex = removedPartsIndices[i];
            var partTower = m_partsBlockTowers[(int)partsIndex];
            var topFloor = partTower.TopFloor;
            // Example: after removing floor 2, a tower left with floors {0, 3} has top 3 and keeps
            // its model, while one left with {0, 1} has top 1 and redraws floor 1.
            if (topFloor < removedFloor) {
                partTower.CreatePartsWithTopFloor(
                    partsIndex, m_drawParts, createdFlags, LoadPolicy.AsyncAsset, CreateEquipParts);
            }
        }
    }

    //--------------------------------------------------------------------------------
    // Misc.
    //--------------------------------------------------------------------------------

    public void SetNakedParts(PartsIndex partsIndex)
    {
    }

    /// <summary>
    /// A slot counts as naked when its top floor is 0, which is the floor of the blocks built in
    /// Awake.
    /// </summary>
    public bool IsNakedParts(PartsIndex partsIndex)
    {
        // NOTE : 使用しなくなったPartsIndex.Advanceの場合はtrueにしておく
        if (partsIndex == PartsIndex.Advance) {
            // Returns before indexing the towers, so Advance never reads the six-entry array.
            return true;
        }

        var intPartsIndex = (int)partsIndex;
        return m_partsBlockTowers[intPartsIndex].IsNaked;
    }

    /// <summary>
    /// Stored for parts created later and applied to parts already drawn; Parts.Empty ignores it.
    /// </summary>
    public void ChangeLimitLightQuality(CreatureShaderUtil.LightQuality limitLightQuality)
    {
        m_limitLightQuality = limitLightQuality;
        foreach (var parts in m_drawParts) {
            parts.ChangeLimitLightQuality(limitLightQuality);
        }
    }

    /// <summary>
    /// Each Parts keeps the flag, so instances created after this call by CheckLoadDone are hidden
    /// too.
    /// </summary>
    public void Hide(bool hide)
    {
        foreach (var parts in m_drawParts) {
            parts.Hide(hide);
        }
    }

    /// <summary>
    /// partsIndex must be 0 to 5; a slot holding Parts.Empty returns an empty array.
    /// </summary>
    public IAssetHandle[] GetPartsAssetHandles(int partsIndex)
    {
        return m_drawParts[partsIndex].m_assetHandles;
    }

    public string[] GetPartsAssetPaths(int partsIndex)
    {
        return m_drawParts[partsIndex].m_assetNames;
    }

    //--------------------------------------------------------------------------------
    // Internal struct.
    //--------------------------------------------------------------------------------

    private class PartsBlock
    {
        /// <summary>
        /// One equipped item: the floor that ranks it within each slot, the slots it covers, and
        /// the data used to build its model.
        /// </summary>
        public readonly int m_floor;
        public readonly PartsIndex[] m_partsIndices;
        public readonly PartsInfo m_partsInfo;

        public PartsBlock(int floor, PartsIndex[] partsIndices, PartsInfo partsInfo)
        {
            m_floor = floor;
            m_partsIndices = partsIndices;
            m_partsInfo = partsInfo;
        }
    }

    /// <summary>
    /// Only a List reference is stored, so the copies made by "var partTower =
    /// m_partsBlockTowers[...]" still change the same list; a new value field would change only the
    /// copy.
    /// </summary>
    private struct PartsBlockTower
    {
        private List<PartsBlock> m_blocks;

        public void Init()
        {
            m_blocks = new List<PartsBlock>();
        }

        public int Count { get { return m_blocks.Count; } }

        /// <summary>
        /// Highest floor in the tower, or -1 when the tower has no blocks.
        /// </summary>
        public int TopFloor
        {
            get
            {
                int topFloor = -1;
                for (int i = 0; i < m_blocks.Count; ++i) {
                    topFloor = Mathf.Max(m_blocks[i].m_floor, topFloor);
                }
                return topFloor;
            }
        }

        public void Add(PartsBlock block)
        {
            m_blocks.Add(block);
        }

        /// <summary>
        /// Keeps floors distinct: a block on an existing floor replaces that block, otherwise it is
        /// appended.
        /// </summary>
        public void AddOrReplace(PartsBlock newPartsBlock)
        {
            for (var i = 0; i < m_blocks.Count; ++i) {
                if (m_blocks[i].m_floor == newPartsBlock.m_floor) {
                    m_blocks[i] = newPartsBlock;
                    return;
                }
            }
            m_blocks.Add(newPartsBlock);
        }

        /// <summary>
        /// Removes the first block found on that floor; since floors are distinct, that is the only
        /// one.
        /// </summary>
        public bool RemoveFloor(int floor)
        {
            for (var i = 0; i < m_blocks.Count; ++i) {
                if (m_blocks[i].m_floor == floor) {
                    m_blocks.RemoveAt(i);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Sets one slot's drawn model from this tower's top block; the previous model is always
        /// destroyed, even when the slot then stays empty.
        /// </summary>
        public void CreatePartsWithTopFloor(PartsIndex partsIndex, Parts[] drawParts,
                                            bool[] createdFlags,
                                            LoadPolicy loadPolicy,
                                            Func<PartsInfo, LoadPolicy, Parts> onCreateParts)
        {
            Parts prevParts = drawParts[(int)partsIndex];
            if (prevParts != null) {
                prevParts.DestroyInstances();
                drawParts[(int)partsIndex] = Parts.Empty;
            }

            // A multi-slot block that was already created for an earlier slot in the same pass
            // leaves this slot as Parts.Empty, so the model exists only once.
            if (createdFlags != null && createdFlags[(int)partsIndex]) {
                return;
            }

            PartsBlock topBlock = TopFloorBlock;
            if (topBlock.m_partsIndices.Length == 0) {
                return;
            }

            // The new Parts goes into the slot being processed, which is the first of the top
            // block's slots reached in this pass.
            drawParts[(int)partsIndex] = onCreateParts(topBlock.m_partsInfo, loadPolicy);

            // Marks every slot of the top block, for example Armor and Cloak for a two-slot block,
            // so later slots in the pass skip creation.
            if (createdFlags != null) {
                for (var i = 0; i < TopFloorBlock.m_partsIndices.Length; ++i) {
                    var index = TopFloorBlock.m_partsIndices[i];
                    createdFlags[(int)index] = true;
                }
            }
        }

        /// <summary>
        /// Returns the block with the highest floor, or null when the tower is empty; the strict
        /// comparison keeps the first block when floors tie.
        /// </summary>
        private PartsBlock TopFloorBlock
        {
            get
            {
                var topFloor = -1;
                var topFloorIndex = -1;
                for (var i = 0; i < m_blocks.Count; ++i) {
                    if (m_blocks[i].m_floor > topFloor) {
                        topFloor = m_blocks[i].m_floor;
                        topFloorIndex = i;
                    }
                }
                if (topFloor == -1) {
                    return null;
                }
                return m_blocks[topFloorIndex];
            }
        }

        public string[] TopFloorPartsPrefabNames { get { return TopFloorBlock.m_partsInfo.m_partsPrefabNames; } }

        /// <summary>
        /// Null when the tower is empty or when the top block carries no effect.
        /// </summary>
        public GameObject TopFloorWeaponHitEffect
        {
            get
            {
                var block = TopFloorBlock;
                return block == null ? null : block.m_partsInfo.m_weaponHitEffect;
            }
        }

        /// <summary>
        /// True when the top floor is 0, so any block on floor 1 or higher makes the slot count as
        /// equipped.
        /// </summary>
        public bool IsNaked { get { return TopFloor == 0; } }
    }

    /// <summary>
    /// Turns asset names and sub names into their LOD variants by adding "_lod".
    /// </summary>
    public static class PartsUtil
    {
        public static string AssetNameToLodAssetName(string assetName)
        {
            // Example: "Chara/Body.prefab" becomes "Chara/Body_lod.prefab"; a name without
            // ".prefab" comes back unchanged.
            var extIndex = assetName.IndexOf(".prefab", StringComparison.Ordinal);
            if (extIndex != -1) {
                return assetName.Insert(extIndex, @"_lod");
            }
            return assetName;
        }

        public static string SubNameToLodSubName(string subName)
        {
            return subName + @"_lod";
        }
    }

    /// <summary>
    /// The asset handles and scene instances for one slot's model; assets load asynchronously and
    /// instances are created in CheckLoadDone.
    /// </summary>
    private class Parts
    {
        /// <summary>
        /// Shared by every slot with nothing to draw; since IsEmpty is true for it, its mutating
        /// methods return early and the one instance stays unchanged.
        /// </summary>
        public static readonly Parts Empty = new Parts(CreatureShaderUtil.LightQuality.OnlyVertexLight);

        private bool m_loadDone;
        public readonly IAssetHandle[] m_assetHandles;
        public readonly string[] m_assetNames;
        private readonly string[] m_subNames;
        private readonly GameObject[] m_instances;
        private Transform m_owner;
        private CreatureShaderUtil.LightQuality m_higherLightQuality;
        private bool m_hide;

        /// <summary>
        /// Builds a part with no assets that is already marked done.
        /// </summary>
        private Parts(CreatureShaderUtil.LightQuality higherLightQuality)
        {
            m_assetHandles = new IAssetHandle[0];
            m_assetNames = new string[0];
            m_subNames = new string[0];
            m_instances = new GameObject[0];
            m_loadDone = true;
            m_higherLightQuality = higherLightQuality;
        }

        /// <summary>
        /// An empty name list gives an empty part; otherwise one handle, sub name and instance
        /// entry is reserved for each prefab name.
        /// </summary>
        public Parts(string partsName, string[] prefabNames, CreatureShaderUtil.LightQuality higherLightQuality, bool useLodModel, LoadPolicy loadPolicy)
        {
            if (prefabNames == null || prefabNames.Length == 0) {
                m_assetHandles = new IAssetHandle[0];
                m_assetNames = new string[0];
                m_subNames = new string[0];
                m_instances = new GameObject[0];
                ChangeLimitLightQuality(higherLightQuality);
                return;
            }
            m_assetHandles = new IAssetHandle[prefabNames.Length];
            m_assetNames = prefabNames;
            m_subNames = new string[prefabNames.Length];
            m_instances = new GameObject[prefabNames.Length];

            LoadPartsFromPrefabs(partsName, useLodModel, loadPolicy);

            ChangeLimitLightQuality(higherLightQuality);
        }

        public void ReloadPartsFromPrefabs(bool useLodModel, LoadPolicy loadPolicy)
        {
            LoadPartsFromPrefabs(@"Reload Parts", useLodModel, loadPolicy);
        }

        /// <summary>
        /// Starts loading without touching existing instances; CheckLoadDone replaces each instance
        /// once its new asset has loaded.
        /// </summary>
        private void LoadPartsFromPrefabs(string partsName, bool useLodModel, LoadPolicy loadPolicy)
        {
            for (var i = 0; i < m_assetNames.Length; i++) {
                // A null or empty name leaves its handle, sub name and instance null, and
                // CheckLoadDone skips that entry.
                if (string.IsNullOrEmpty(m_assetNames[i])) {
                    continue;
                }

                string assetPath;
                string subName;

                if (useLodModel) {
                    assetPath = PartsUtil.AssetNameToLodAssetName(m_assetNames[i]);
                } else {
                    assetPath = m_assetNames[i];
                }

                // The old handle is disposed with a delay before being replaced, so a reload does
                // not keep both handles alive.
                if (m_assetHandles[i] != null) {
                    m_assetHandles[i].Dispose(DeleteMode.Delay);
                    m_assetHandles[i] = null;
                }
                // The helper returns the handle and gives back the sub-object name to instantiate
                // from inside the loaded prefab.
                m_assetHandles[i] = AssetBundleUtil.GetAssetHandleAndSubName<GameObject>(assetPath, out subName, loadPolicy, false);

                if (useLodModel) {
                    subName = PartsUtil.SubNameToLodSubName(subName);
                }
                m_subNames[i] = subName;
            }
            // Cleared so that the next CheckLoadDone builds instances from the new handles.
            m_loadDone = false;
        }

        private bool IsEmpty
        {
            get
            {
                return m_assetHandles == null || m_assetHandles.Length == 0;
            }
        }

        /// <summary>
        /// Returns true at once for empty or finished parts; otherwise instantiates every loaded
        /// handle and is done only when none are still loading.
        /// </summary>
        public bool CheckLoadDone()
        {
            if (IsEmpty || m_loadDone) {
                return true;
            }

            // Each call rebuilds the instance for every loaded handle, so while another handle is
            // still loading, the loaded ones are recreated each time.
            m_loadDone = true;
            for (var i = 0; i < m_assetHandles.Length; ++i) {
                var assetHandle = m_assetHandles[i];
                if (assetHandle == null) {
                    continue;
                }
                if (assetHandle.IsLoaded) {
                    Transform parent = null;
                    if (m_instances[i] != null) {
                        parent = m_instances[i].transform.parent;
                        UnityEngine.Object.Destroy(m_instances[i]);
                        m_instances[i] = null;
                    }
                    m_instances[i] = CreateInstance(assetHandle, m_subNames[i]);
                    // CreateInstance already parents the new object to the owner; an earlier
                    // instance's parent, if there was one, is then restored on top of that.
                    if (parent != null && m_instances[i] != null) {
                        m_instances[i].transform.parent = parent;
                    }
                } else {
                    m_loadDone = false;
                }
            }
            return m_loadDone;
        }

        /// <summary>
        /// Returns null if the asset or sub object is missing; otherwise the instance is placed
        /// under the owner with the owner's layer, bones, light quality and hide state.
        /// </summary>
        private GameObject CreateInstance(IAssetHandle assetHandle, string subName)
        {
            var subAssetGameObject = GetSubAsset(assetHandle.GetAsset<GameObject>(), subName);
            if (subAssetGameObject == null) {
                return null;
            }

            var instance = UnityEngine.Object.Instantiate(subAssetGameObject);

            if (instance == null) {
                return null;
            }

            // VRで右手が左目の上に移動してしまう対策
            Util.SetLayerRecursively(instance, m_owner.gameObject.layer);

            // m_owner must already be set, which LinkToBone(Transform) does right after
            // construction in CreateEquipParts.
            LinkToBone(m_owner, instance);

            // Applied here because the quality may have changed while the asset was loading.
            CreatureShaderUtil.ChangeLimitLightQuality(instance, m_higherLightQuality);

            if (m_hide) {
                HideInstance(instance, m_hide);
            }

            return instance;
        }

        private bool IsIncludeMesh(IAssetHandle assetHandle, GameObject instance)
        {
            var setError = false;
            var skinMeshes = instance.GetComponentsInChildren<SkinnedMeshRenderer>();
            if (skinMeshes != null && skinMeshes.Length != 0) {
                for (var meshIndex = 0; meshIndex < skinMeshes.Length; meshIndex++) {
                    if (skinMeshes[meshIndex].sharedMesh == null) {
                        setError = true;
                    }
                }
            }

            if (setError) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Picks the object to instantiate: the root when no sub name is given or the root's name
        /// matches, otherwise a direct child with that name.
        /// </summary>
        private GameObject GetSubAsset(GameObject gameObject, string subName)
        {
            if (gameObject == null) {
                UnityEngine.Debug.LogError("Part GameObject is null." + subName);
                return null;
            }

            // name が指定されていない場合と、subNameの指定されたオブジェクトが一致する場合はgameObjectを返す
            if (string.IsNullOrEmpty(subName) || gameObject.name == subName) {
                return gameObject;
            }

            // namaが一致しない場合は子から探して返す
            for (var j = 0; j < gameObject.transform.childCount; j++) {
                var childTransform = gameObject.transform.GetChild(j);
                if (childTransform.name == subName) {
                    return childTransform.gameObject;
                }
            }

            return null;
        }

        /// <summary>
        /// Releases instances and handles; afterwards the arrays keep their length, and m_loadDone
        /// is set so CheckLoadDone does not recreate anything.
        /// </summary>
        public void DestroyInstances()
        {
            if (IsEmpty) {
                return;
            }

            if (m_instances != null) {
                for (var i = 0; i < m_instances.Length; i++) {
                    if (m_instances[i] != null) {
                        // Instances go through GameObjectPool.Destroy rather than Object.Destroy.
                        GameObjectPool.Destroy(m_instances[i], true, false);
                        m_instances[i] = null;
                    }
                }
            }
            if (m_assetHandles != null) {
                for (var i = 0; i < m_assetHandles.Length; i++) {
                    if (m_assetHandles[i] != null) {
                        m_assetHandles[i].Dispose(DeleteMode.Delay);
                        m_assetHandles[i] = null;
                    }
                }
            }
            m_loadDone = true;
        }

        /// <summary>
        /// Empty parts keep no owner, so the shared Parts.Empty never points at one character.
        /// </summary>
        public void LinkToBone(Transform owner)
        {
            if (IsEmpty) {
                return;
            }
            m_owner = owner;
        }

        /// <summary>
        /// Local position, world rotation and local scale are read before reparenting and written
        /// back, so the prefab's offsets survive the parent change.
        /// </summary>
        private void LinkToBone(Transform owner, GameObject instance)
        {
            Vector3 position = instance.transform.localPosition;
            Quaternion rotation = instance.transform.rotation;
            Vector3 scale = instance.transform.localScale;
            instance.transform.parent = (owner);
            instance.transform.localPosition = position;
            instance.transform.rotation = rotation;
            instance.transform.localScale = scale;
            LinkBonesToSkinnedMeshes(owner, instance);
            ApplyLinkedEffectScripts(owner, instance);
        }

        public bool HasSkinnedMesh()
        {
            if (IsEmpty) {
                return false;
            }
            for (var i = 0; i < m_instances.Length; ++i) {
                GameObject go = m_instances[i];
                if (go == null) {
                    continue;
                }
                var renderers = go.GetComponentsInChildren<SkinnedMeshRenderer>();
                if (renderers.Length > 0) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Each skinned mesh's bones and root bone are replaced by the owner's transforms with the
        /// same names, found through Util.FindTransform, so the part follows the character's
        /// skeleton.
        /// </summary>
        private void LinkBonesToSkinnedMeshes(Transform ownerTransform, GameObject instance)
        {
            var meshes = instance.GetComponentsInChildren<SkinnedMeshRenderer>();
            foreach (var proto in meshes) {
                var bones = new Transform[proto.bones.Length];
                for (var i = 0; i < bones.Length; ++i) {
                    bones[i] = Util.FindTransform(ownerTransform, proto.bones[i].name);
                }
                proto.rootBone = Util.FindTransform(ownerTransform, proto.rootBone.name);
                proto.bones = bones;
            }
        }

        private void ApplyLinkedEffectScripts(Transform ownerTransform, GameObject instance)
        {
            var linkedEffectScripts = instance.GetComponentsInChildren<AbstractEffectLinkScript>();
            foreach (var linkedEffectScript in linkedEffectScripts) {
                linkedEffectScript.Link(ownerTransform, ownerTransform);
            }
        }

        /// <summary>
        /// Stores the limit for instances created later and applies it to the ones that exist now.
        /// </summary>
        public void ChangeLimitLightQuality(CreatureShaderUtil.LightQuality higherLightQuality)
        {
            if (IsEmpty) {
                return;
            }
            m_higherLightQuality = higherLightQuality;
            foreach (var instance in m_instances) {
                if (instance == null) {
                    continue;
                }
                CreatureShaderUtil.ChangeLimitLightQuality(instance, higherLightQuality);
            }
        }

        /// <summary>
        /// Stored in m_hide so instances created later start with the same visibility.
        /// </summary>
        public void Hide(bool hide)
        {
            if (IsEmpty) {
                return;
            }
            m_hide = hide;
            foreach (var instance in m_instances) {
                HideInstance(instance, hide);
            }
        }

        private static void HideInstance(GameObject instance, bool hide)
        {
            if (instance == null) {
                return;
            }
            // The true argument includes inactive children, so renderers under disabled objects
            // also get the flag.
            var renderers = instance.GetComponentsInChildren<Renderer>(true);
            for (int i = 0; i < renderers.Length; ++i) {
                renderers[i].enabled = !hide;
            }
        }
    }
}
