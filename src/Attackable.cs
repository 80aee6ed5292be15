using System;
using System.Collections.Generic;
using UnityEngine;

public class Attackable : LivingCreature {
    public GameObject AutohealIndicator;

    internal pfloat HP;
    internal pfloat Energy;
    internal float MaxHP;
    internal UnitLevelConfig config;
    internal AbstractAI ai;
    internal Monster monster;
    internal Building building;
    internal BuildingPrefabConfig BuildingPrefabConfig;
    internal UnitPrefabConfig UnitPrefabConfig;
    internal bool isNetworkOwner;
    public override bool IsNetworkOwner {
        get {
            return isNetworkOwner && NetworkLogic.IsNetworkGame();
        }
        set {
            isNetworkOwner = value;
        }
    }

    internal BuffContainer buffs = new BuffContainer();

    private bool isAlive;
    internal UnitCategory Category { get; private set; }
    private Dictionary<DamageEffect, DamageEffectPrefab> damageEffects = new Dictionary<DamageEffect, DamageEffectPrefab>();
    internal bool AutoHealEnabled = false;
    internal float AutoHealSpeed = 0f;
    private float lastHitTime = float.NegativeInfinity;
    private float lastEnergyUseTime = float.NegativeInfinity;
    private float energyExpStart = float.NegativeInfinity;
    private float MaxEnergyAccumulate = 0.05f;
    private const float MaxAccumulateTime = 0.4f;
    private const int MaxAccumulateFrames = 2;
    private const float MaxAccumulateHP = 0.1f;
    private const float MaxPositiveAccumulateHP = 0.025f;

    /// <summary>
    /// Sum of the predicted damage that has not reached this creature yet.
    /// </summary>
    private float predictHits = 0;
    /// <summary>
    /// Accumulated damage for the next ApplyHit.
    /// </summary>
    private float negativeAccumulator = 0;
    /// <summary>
    /// accumulator for energy. Energy values are sent rarely, since incoming updates are used for prediction.
    /// </summary>
    private float networkEnergyAccumulator;

    private float positiveNetworkAccumulator;
    /// <summary>
    /// Time of receiving first damage for current accumulated damage group
    /// </summary>
    private float? firstAccumulateTime = null;
    private DamageEffect firstAccumulateEffect;

    private AccumulatedNumber spawnDamageText = null;

    /// <summary>
    /// Only for debugging
    /// </summary>
    private bool predictionErrorReported = false;
    internal PlayerClass killer;
    private int predictTargetCount;
    private float? armor = null;
    /// <summary>
    /// Current damages predict list.
    /// </summary>
    private Dictionary<Attackable, float> predictions = new Dictionary<Attackable, float>();
    private float lastPredictHitTime = 0;
    private int lastAccumulateFrame = int.MaxValue;
    private bool isDeadForced = false;
    private bool AutoMedPackEnabled = false;

    private void Awake() {
        monster = GetComponent<Monster>();
        building = GetComponent<Building>();
        BuildingPrefabConfig = GetComponent<BuildingPrefabConfig>();
        UnitPrefabConfig = GetComponent<UnitPrefabConfig>();
        healthBar = GetComponent<HealthBar>();
        hitTarget = gameObject;
        isAlive = true;
    }
    public void ManualStart(bool isOwner) {
        ManualStart();
        The.Cells.Add(this);
        IsNetworkOwner = isOwner;
        foreach(DamageEffect fx in Enum.GetValues(typeof(DamageEffect))) {
            if((config.DamageEffects & fx) != 0 && ((int)fx & ((int)fx - 1)) == 0 && !damageEffects.ContainsKey(fx)) {
                Transform newDamageEffect = Instantiate(PrefabLibrary.GetDamageEffectPrefab(fx).transform, transform.position, Quaternion.identity) as Transform;
                newDamageEffect.parent = transform;
                damageEffects.Add(fx, newDamageEffect.GetComponent<DamageEffectPrefab>());
            }
        }
        damageZoneOffset = monster != null ? new Vector3(0, monster.InternalPrefabConfig.DamageZoneOffset) : Vector3.zero;
        foreach(Transform t in GetComponentsInChildren<Transform>()) {
            if (t.tag == "hitTarget") {
                damageZoneOffset = Vector3.zero;
                hitTarget = t.gameObject;
            }
        }
        Energy = config.InitialEnergy;
        Category = config.Category;
        AutoHealSpeed = config.HpRegenSpeed;
        energyExpStart = Time.time;
        isAlive = true;
        if(ShowBullets) {
            MaxEnergyAccumulate = 0.0001f;
        }
    }

    public static DamageEffect CrossDamageEffect(DamageEffect first, DamageEffect second) {
        DamageEffect result = first & second;
        foreach(DamageEffect fx in Enum.GetValues(typeof(DamageEffect))) {
            if((result & fx) != 0)
                return fx;
        }
        return DamageEffect.None;
    }

    public float HpPercent {
        get {
            return Mathf.Clamp01(HP / MaxHP);
        }
    }

    public float EnergyPercent {
        get {
            return Mathf.Clamp01(Energy / config.MaxEnergy);
        }
    }

    /// <summary>
    /// Returns the vertical offset of hit point, so damage zone (missiles-damage) can be spawned.
    /// </summary>
    /// <value>The damage zone offset.</value>
    public Vector3 damageZoneOffset { get; private set; }
    /// <summary>
    /// Transform of object, that is will be damaged on "Hit" call. 
    /// 
    /// THIS DOES NOT MEAN THAT MISSILE WILL REACH ITS TARGET AT THE MONENT THIS POINT HITS SOMETHING.
    /// </summary>
    /// <value>The hit target.</value>
    public GameObject hitTarget { get; private set; }
    public bool CanBeTargeted() {
        return IsAlive();
    }

    internal void Die() {
        The.Cells.Remove(this);
        isAlive = false;
        buffs.Died();
    }

    /// <summary>
    /// Buff this creature.
    /// </summary>
    /// <param name="value">Buff.</param>
    public void AddBuff(Buff value) {
        buffs.Add(value);
    }
    /// <summary>
    /// Removes the buff.
    /// </summary>
    /// <param name="value">Value.</param>
    public void RemoveBuff(Buff value) {
        buffs.RemoveBuff(value);
    }

    /// <summary>
    /// Returns whether the creature is alive.
    /// </summary>
    /// <returns></returns>
    public override bool IsAlive() {
        return isAlive;
    }

    public static bool IsAlive(Attackable target) {
        return target != null && target.IsAlive();
    }
    /// <summary>
    /// Determines if this object isn't alive right now, but will be dead after apply damage accumulator.
    /// Get object dying starting animation.
    /// </summary>
    /// <returns><c>true</c> if this instance is almost dead; otherwise, <c>false</c>.</returns>
    public bool IsAlmostDead() {
        return HP <= 0 || isDeadForced; 
    }

    internal void HitWithConfig(SpellLevelConfig config, PlayerClass aggressor) {
        Hit(config.GetDamage(this), config.DamageEffects, null, aggressor);
    }

    /// <summary>
    /// Deal damage to creature. Updates affect only local state, predicts state for remote damage, and must me called at Projectile class.
    /// </summary>
    /// <param name="damage">Damage.</param>
    /// <param name="hitEffects">What visual effects will be shown on damage.</param>
    internal void Hit(float damage, DamageEffect hitEffects, Attackable caster = null, PlayerClass aggressor = null) {
        damage = buffs.OnAttacked(damage);
        if (IsNetworkOwner || !NetworkLogic.IsNetworkGame()) {
            if (ai != null) {
                ai.OnHit(damage);
            }
            if (building != null) {
                building.OnHit(damage);
            }
        }
        if (caster != null) {
            caster.buffs.OnAttack();
        }

        if(damage < 0) // heal
            return;
        killer = aggressor;
        AccumulateNegative(damage, hitEffects);
    }

    private void AccumulateNegative(float damage, DamageEffect lastHitEffects) {
        negativeAccumulator += damage;
        if(!firstAccumulateTime.HasValue) {
            firstAccumulateTime = Time.time;
            firstAccumulateEffect = lastHitEffects;
        }
        lastAccumulateFrame = Time.frameCount;
    }

    /// <summary>
    /// Applies negative accumulator.
    /// </summary>
    /// <returns>Applied damage.</returns>
    public float ApplyHit() {
        if (!IsAlive()) return 0f;
        float raw = negativeAccumulator;
        negativeAccumulator = 0;
        firstAccumulateTime = null;
        lastAccumulateFrame = int.MaxValue;
        if (NetworkLogic.IsNetworkGame() && raw > 0.0001f) {
            networkView.RPC("ApplyHitRPC", RPCMode.Others, raw, (int)firstAccumulateEffect);
        }
        ApplyHitRaw(raw, firstAccumulateEffect);
        return raw;
    }

    /// <summary>
    /// Applies hit for the remote creature.
    /// </summary>
    /// <param name="damage">Damage.</param>
    /// <param name="hitEffects">Hit effects.</param>
    [RPC]
    private void ApplyHitRPC(float damage, int hitEffects) {
        ApplyHitRaw(damage, (DamageEffect)hitEffects);
        SpawnDamageText(damage);
    }
    /// <summary>
    /// Spawns the damage text: accumulates it, or creates new text.
    /// </summary>
    /// <param name="damage">Damage.</param>
    private void SpawnDamageText(float damage) {
        if (spawnDamageText == null || spawnDamageText.IsExpired()) {
            GUIText text = The.ui.SpawnDamageText(damage, transform.position + config.HealthBarOffset);
            if (text != null) {
                spawnDamageText = text.GetComponent<AccumulatedNumber>();
                spawnDamageText.Add(damage);
            }
        }
        else {
            spawnDamageText.Add(damage);
            spawnDamageText.UpdatePosition(transform.position + config.HealthBarOffset);
        }
    }

    /// <summary>
    /// Applies the hit -- it damages creature and spawn effects.
    /// </summary>
    /// <param name="damage">Damage.</param>
    /// <param name="hitEffects">Hit effects.</param>
    private void ApplyHitRaw(float damage, DamageEffect hitEffects) {
        lastHitTime = Time.time;
        float hpBeforeHit = HP;
        HP = Mathf.Clamp(HP - damage, 0, MaxHP);
        if(HpPercent < 0.15f && AutoMedPackEnabled) {
            Spell spell = monster.SpellContainer.Get(SpellKind.Healing);
            if (spell != null) {
                spell.Cast(this, true);
            }
        }
        DamageEffect effectsToApply = Attackable.CrossDamageEffect(config.DamageEffects, hitEffects);
        if (effectsToApply != DamageEffect.None) {
            damageEffects[effectsToApply].Make(transform, damage);
        } 
        if (damage > hpBeforeHit)
            damage = hpBeforeHit;
        player.OnHit(damage);
        if(UnitPrefabConfig != null) {
            UnitPrefabConfig.HitSound.Play(gameObject);
        } else if(BuildingPrefabConfig != null) {
            BuildingPrefabConfig.HitSound.Play(gameObject);
        }
        if (IsAlmostDead() && !IsOwner)
        {
            networkView.RPC("DieClientRPC", RPCMode.Others);
        }
    }

    [RPC]
    private void DieClientRPC()
    {
        isDeadForced = true;
    }
	
	//For apropriate animation showing
	internal bool IsDamaged(){
		return HP < MaxHP;
	}
	
	internal void AddHP(float h){
        if (HP + h > MaxHP)
            h = MaxHP - HP;
        if (h <= 0) return;
        positiveNetworkAccumulator += h;
        AddHpRaw(h);
	}
	
    /// <summary>
    /// Adds the hp on remote client.
    /// </summary>
    /// <param name="h">H.</param>
	[RPC]
    private void AddHpRPC(float h) {
        AddHpRaw(h);
    }

    /// <summary>
    /// Adds the hp.
    /// </summary>
    /// <param name="h">H.</param>
    private void AddHpRaw(float h) {
        HP = Mathf.Clamp(HP + h, 0, MaxHP);
    }

    /// <summary>
    /// Update this instance., and applies dedmage accumulator by demand.
    /// </summary>
    private void Update() {
        base.Update();
        buffs.Update();
        bool autohealEffectOn = false;
        if (IsAlive()) {
            The.Cells.Update(this);
            // Deviation error reporting.
            if (predictHits > 0.0001f && lastPredictHitTime + 30f < Time.time && !predictionErrorReported) {
                predictionErrorReported = true;
                Debug.LogError(">>>>>>>>>>>>>>>>>> Prediction failed for " + name);
                foreach (KeyValuePair<Attackable, float> p in predictions) {
                    if (p.Key != null) {
                        Debug.LogError(p.Key+" = "+ p.Value);
                    }
                }
            }
            //Apply accumulator by conditions.
            if(negativeAccumulator > 0 && 
                firstAccumulateTime.HasValue && firstAccumulateTime.Value + MaxAccumulateTime < Time.time ||
                lastAccumulateFrame != int.MaxValue && Time.frameCount - lastAccumulateFrame > MaxAccumulateFrames ||
                negativeAccumulator >= HP || negativeAccumulator >= MaxHP * MaxAccumulateHP
                ) {
                if (monster == null || monster.Group == null) {
                    float appliedDamage = ApplyHit();
                    if (appliedDamage > 0.5f) {
                        SpawnDamageText(appliedDamage);
                    }
                }
                else {
                    monster.Group[monster.MonsterKind].ApplyHit();
                }
            }
            // Sending and applying negative energy accumulator
            if (IsNetworkOwner && networkEnergyAccumulator / config.MaxEnergy > MaxEnergyAccumulate) {
                networkView.RPC("AddEnergyRPC", RPCMode.Others, networkEnergyAccumulator);
                networkEnergyAccumulator = 0f;
            }
            // Apply positive HP accumulator
            if(IsNetworkOwner) {
                if (positiveNetworkAccumulator > MaxPositiveAccumulateHP || positiveNetworkAccumulator > 0 && HpPercent > 0.9999f) {
                    networkView.RPC("AddHpRPC", RPCMode.Others, positiveNetworkAccumulator);
                    positiveNetworkAccumulator = 0f;
                }
            }
            //Apply autoheal states
            if (!IsAlmostDead() && IsOwner && AutoHealEnabled) {
                if (lastHitTime + config.AutoHealDelay < Time.time && HpPercent < 1) {
                    AddHP(AutoHealSpeed * Time.deltaTime);
                    autohealEffectOn = true;
                }
                if (lastEnergyUseTime + config.EnergyRegenDelay < Time.time) {
                    float multiplier = Mathf.Clamp(config.EnergyMult * (Time.time - energyExpStart), 1.0f, config.EnergyMaxMult);
                    float desiredDeltaEnergy = multiplier * GetEnergyRegenSpeed() * Time.deltaTime;
                    AddEnergy(desiredDeltaEnergy);
                }
            }
        }
        if(AutohealIndicator != null) {
            if (building == null || building.state != Building.State.Construction) {
                AutohealIndicator.SetActive(autohealEffectOn);
            }
        }
    }

    /// <summary>
    /// Gets the energy regen speed. Can depend on creature HP, if its defined in config.
    /// </summary>
    /// <returns>The energy regen speed.</returns>
    private float GetEnergyRegenSpeed() {
        if (config.EnergyRegenDependOnHp) {
            return config.EnergyRegenSpeed * HpPercent;
        } else {
            return config.EnergyRegenSpeed;
        }
    }

    /// <summary>
    /// Adds energy to this object, and applies negative energy accumulator.
    /// </summary>
    /// <param name="e">Added energy</param>
    public void AddEnergy(float e) {
        AddEnergyRaw(e);
        networkEnergyAccumulator += e;
    }

    public void SetEnergy(float e) {
        float deltaE = e - Energy;
        AddEnergyRaw(deltaE);
        networkEnergyAccumulator += deltaE;
    }
    
	[RPC]
    //Adds energy on remote client.
    private void AddEnergyRPC(float e) {
        AddEnergyRaw(e);
    }
	/// <summary>
	/// Adds energy to local state.
	/// </summary>
	/// <param name="addedEnergyPoints">Added energy points.</param>
    private void AddEnergyRaw(float addedEnergyPoints) {
        Energy = Mathf.Clamp(Energy + addedEnergyPoints, 0, config.MaxEnergy);
        if (EnergyPercent > 0.9999f) { // check 100% Energy
            energyExpStart = Time.time;
        }
    }
    /// <summary>
    /// Instantiates visual effect and pin it to this creature.
    /// </summary>
    /// <returns>The attached transform.</returns>
    /// <param name="prefab">Visual effect to be pinned.</param>
    /// <param name="duration">Duration.</param>
    public Transform InstatiateAndPin(Transform prefab, float duration) {
        Transform transformrans = (Instantiate(prefab) as Transform);
        FollowTarget followTarget = transformrans.GetComponent<FollowTarget>();
        if(followTarget == null) {
            followTarget = transformrans.gameObject.AddComponent<FollowTarget>();
        }
        followTarget.target = transform;
        transformrans.parent = transform;
        UpdateRenderers();
        Destroy(transformrans.gameObject, duration);
        return transformrans;
    }

    public Transform NetworkInstatiateAndPin(string prefabName, float duration) {
        InstatiateAndPinRPC(prefabName, duration);
        if(NetworkLogic.IsNetworkGame()) {
            networkView.RPC("InstatiateAndPinRPC", RPCMode.Others, prefabName, duration);
        }
        return null;
    }

    [RPC]
    private void InstatiateAndPinRPC(string prefabName, float duration) {
        Transform t = (Resources.Load(prefabName) as GameObject).transform;
        InstatiateAndPin(t, duration);
    }

    /// <summary>
    /// Call when changing the category of creature.
    /// </summary>
    /// <param name="oldCategory">Old category.</param>
    /// <param name="newCategory">New category.</param>
    public void ChangeUnitCategory(UnitCategory oldCategory, UnitCategory newCategory) {
        ChangeUnitCategoryRaw(oldCategory, newCategory);
        if (IsNetworkOwner) {
            networkView.RPC("ChangeUnitCategoryRPC", RPCMode.Others, (int)oldCategory, (int)newCategory);
        }
    }

    [RPC]
    private void ChangeUnitCategoryRPC(int oldCategory, int newCategory) {
        ChangeUnitCategoryRaw((UnitCategory)oldCategory, (UnitCategory)newCategory);
    }

    private void ChangeUnitCategoryRaw(UnitCategory oldCategory, UnitCategory newCategory) {
        Category &= ~oldCategory;
        Category |= newCategory;
    }

    public void SetMaxHpCinematic(float hp) {
        MaxHP = hp;
        HP = hp;
    }
    public void SetMaxHP(float hp) {
        MaxHP = hp;
        if (isNetworkOwner) {
            networkView.RPC("SetMaxHpRPC", RPCMode.Others, hp);
        }
    }

    [RPC]
    public void SetMaxHpRPC(float hp) {
        MaxHP = hp;
    }

    public bool IsPredictedAlive() {
        return IsAlive() && GetPredictedHP() > 0;
    }
    /// <summary>
    /// When accessing outside of Attackable class, use PredictedHP instead of real HP. For better visual indication.
    /// </summary>
    /// <returns>The predicted HP.</returns>
    public float GetPredictedHP() {
        return HP - predictHits;
    }
    /// <summary>
    /// Gets the predicted HP percent.
    /// </summary>
    /// <returns>The predicted HP percent.</returns>
    public float GetPredictedHPPercent() {
        return Mathf.Clamp01((HP - predictHits) / MaxHP);
    }

    public bool IsPredictedAsTarget() {
        return predictTargetCount >= 1;
    }

    /// <summary>
    /// Gets the HP with the accumulator - this will be the real HP in next update, usefull for events.
    /// </summary>
    /// <value>The HP with accumulator.</value>
    public float HpWithAccumulator {
        get {
            return HP - negativeAccumulator;
        }
    }
    /// <summary>
    /// Predicts the hit. Called from the same method of Projectile class.
    /// </summary>
    /// <param name="hp">Hp.</param>
    /// <param name="sender">Sender.</param>
    public void PredictHit(float hp, Attackable sender) {
        if (sender != null) {
            lastPredictHitTime = Time.time;
            predictHits += hp;
            if (!predictions.ContainsKey(sender)) {
                predictions.Add(sender, 0);
            }
            predictions[sender] += hp;
        }
    }
    /// <summary>
    /// Looses the predicted hit. Called from the same method of Projectile class.
    /// </summary>
    /// <param name="hp">Hp.</param>
    /// <param name="sender">Sender.</param>
    public void UnpredictHit(float hp, Attackable sender) {
        if (sender != null && this != null) {
            predictHits = Mathf.Max(0, predictHits - hp);
            if (predictions.ContainsKey(sender)) {
                predictions[sender] -= hp;
                if (predictions[sender] < 0.0001f) {
                    predictions.Remove(sender);
                }
            }
        }
    }

    /// <summary>
    /// Consumes the energy.
    /// </summary>
    /// <param name="e">E.</param>
    public void ConsumeEnergy(int e) {
        WithdrawEnergyRaw(e);
        if (IsNetworkOwner) {
           networkView.RPC("WithdrawEnergyRPC", RPCMode.Others, e);
        }
    }

    public void StealEnergyRemoteMonster(int e) {
        if (IsNetworkOwner) {
            ConsumeEnergy(e);
        }
        else {
            WithdrawEnergyRaw(e);
            if(NetworkLogic.IsNetworkGame()) {
                networkView.RPC("StealEnergyRPC", RPCMode.Others, e);
            }
        }
    }

    [RPC]
	
	//Consumes Steals from the monster on the remote client.
    public void StealEnergyRPC(int e) {
        WithdrawEnergyRaw(e);
    }
	
	//Withdraw of the object energy
    [RPC]
    public void WithdrawEnergyRPC(int e) {
        WithdrawEnergyRaw(e);
    }
	
    public void WithdrawEnergyRaw(int e) {
        Energy = Mathf.Clamp(Energy - e, 0, config.MaxEnergy);
        lastEnergyUseTime = Time.time;
        energyExpStart = Time.time + config.EnergyRegenDelay;
    }

    /// <summary>
    /// Unpredicts the target count decrease.
    /// </summary>
    /// <param name="attackable">Attackable.</param>
    public void UnpredictTarget(Attackable attackable) {
        predictTargetCount--;
    }
    /// <summary>
    /// Predicts the target count increase.
    /// </summary>
    /// <param name="attackable">Attackable.</param>
    public void PredictTarget(Attackable attackable) {
        predictTargetCount++;
    }
    /// <summary>
    /// Sets the config. Can be called from monster group.
    /// </summary>
    /// <param name="unitConfig">Unit config.</param>
    public void SetConfig(UnitLevelConfig unitConfig) {
        config = unitConfig;
        AutoHealSpeed = config.HpRegenSpeed;
        MaxHP = config.MaxHP;
    }

    /// <summary>
    /// Gets the shot emitter transform (for missiled units) from children of tag shotEmitter.
    /// </summary>
    /// <returns>The shot emitter.</returns>
    public Transform GetShotEmitter() {
        foreach(Transform t in GetComponentsInChildren(typeof(Transform))) {
            if(t.tag == "shotEmitter") {
                return t;
            }
        }
        return transform;
    }

    /// <summary>
    /// Sets the armor. Used for misc purposes - usually only a part of units should have armor bonus.
    /// </summary>
    /// <param name="newArmor">New armor.</param>
    public void SetArmor(float newArmor) {
        armor = newArmor;
    }

    /// <summary>
    /// Gets the armor.
    /// </summary>
    /// <returns>The armor.</returns>
    public float GetArmor() {
        return armor != null ? armor.Value : config.Armor;
    }
    
    /// <summary>
    /// Determines if is flying.
    /// </summary>
    /// <returns><c>true</c> if is flying; otherwise, <c>false</c>.</returns>
    public bool IsFlying() {
        return HasCategory(UnitCategory.Flying);
    }

    /// <summary>
    /// Returns a <see cref="System.String"/> that represents the current <see cref="Attackable"/>.
    /// </summary>
    /// <returns>A <see cref="System.String"/> that represents the current <see cref="Attackable"/>.</returns>
    public override string ToString() {
        if(this == null) {
            return "(destroyed)";
        }
        return name;
    }

    /// <summary>
    /// Restores the category to config one.
    /// </summary>
    public void RestoreCategory() {
        Category = config.Category;
        if (IsNetworkOwner) {
            networkView.RPC("RestoreCategoryRPC", RPCMode.Others);
        }
    }
    [RPC]
    public void RestoreCategoryRPC() {
        RestoreCategory();
    }
    /// <summary>
    /// Determines whether this instance has category.
    /// </summary>
    /// <returns><c>true</c> if this instance has the specified category; otherwise, <c>false</c>.</returns>
    /// <param name="unitCategory">Unit category.</param>
    public override bool HasCategory(UnitCategory unitCategory) {
        return (Category & unitCategory) == unitCategory;
    }

    /// <summary>
    /// Tries to drop the resources after being killed.
    /// </summary>
    /// <param name="buyCost">Buy cost.</param>
    public void TryDropResources(GameResources buyCost) {
        if(Session.GameType != GameType.Campaign || The.ui.CinematicMode) {
            return;
        }
        if(player.Control == PlayerControl.Computer && config.DropChance != null) {
            int k = 0;
            foreach(KeyValuePair<ResourceType, float> pair in config.DropChance) {
                float multiplier = The.Players.Local.sessionPlayer.GetDropMultiplier();
                if(UnityEngine.Random.Range(0f, 1f) < pair.Value * multiplier) {
                    int resCost = 0;
                    if(buyCost.ContainsKey(pair.Key)) {
                        resCost = buyCost[pair.Key];
                    }
                    int resAmount = (int)(resCost * config.DropPercent[pair.Key] + config.DropAbsolute[pair.Key]);
                    if (resAmount > 0) {
                        The.gameLogic.DropResource(pair.Key, resAmount, graphTraveler.graphPosition, k);
                        k++;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Enables the auto med pack - when HP is less than 15%, the spell would be casted.
    /// </summary>
    public void EnableAutoMedPack() {
        AutoMedPackEnabled = true;
    }
    /// <summary>
    /// Sets the invulnerablity
    /// </summary>
    public void SetInvul() {
        ChangeUnitCategory(UnitCategory.None, UnitCategory.Invul);
    }
    /// <summary>
    /// Clears the invulnerablity.
    /// </summary>
    public void ClearInvul() {
        ChangeUnitCategory(UnitCategory.Invul, UnitCategory.None);
    }
    /// <summary>
    /// Sets the <see cref="UnitCategory.Flying"/>.
    /// </summary>
    public void SetFlying() {
        ChangeUnitCategory(UnitCategory.Ground, UnitCategory.Flying);
    }

    /// <summary>
    /// Sets the attackable player.
    /// </summary>
    /// <param name="newPlayer">New player.</param>
    public void SetPlayer(PlayerClass newPlayer) {
        player = newPlayer;
        if(monster != null && monster.SpellContainer != null) {
            monster.SpellContainer.SetPlayer(player);
        }
        if (building != null && building.SpellContainer != null) {
            building.SpellContainer.SetPlayer(player);
            building.SpellContainer.SetCaster(this, GetComponent<MobAnimator>());
        }
        if (graphTraveler != null) {
            graphTraveler.player = player;
            graphTraveler.graph = player.MobGraph;
        }
    }
    /// <summary>
    /// ONLY FOR DEBUGGING PURPOSES
    /// </summary>
    public bool ShowBullets {
        get {
            return monster != null && monster.ShowBullets();
        }
    }
    /// <summary>
    /// Determines whether object has enough energy for some spell or shot.
    /// </summary>
    /// <param name="neededEnergy">Needed energy.</param>
    /// <returns><c>true</c> if this instance fits energy the specified neededEnergy; otherwise, <c>false</c>.</returns>
    public bool FitsEnergy(int neededEnergy) {
        return Energy + 0.0001f >= (float)neededEnergy;
    }
}
