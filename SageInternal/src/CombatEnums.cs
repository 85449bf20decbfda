/// <summary>
/// Declares the shared combat vocabulary: team, weapon, combat category and stage, creature and
/// relationship flags, several single-choice enums, and three small structs that carry stun timing,
/// hit data and miss data. Enums whose members are powers of two can be combined and tested with
/// bitwise masks. The sequentially numbered ones, such as Noise, CardType and ChanceType, name one
/// value at a time.
/// </summary>
public enum TeamType
{
    None = 0,
    Neutral = 1 << 0,
    Enemy = 1 << 1,
    Player = 1 << 2,
    /// <summary>
    /// All is the union of the three single-team bits, so masking with it keeps any team, while
    /// None (0) matches no team.
    /// </summary>
    All = (Neutral | Enemy | Player),
}

public enum WeaponType
{
    None = 0,
    OneHandedAxe = 1 << 0,
    OneHandedMace = 1 << 1,
    OneHandedSword = 1 << 2,
    TwoHandedSword = 1 << 3,
    TwoHandedPolearm = 1 << 4
}

public enum AbilitySource
{
    Action,
    Weapon,
    Artifact
}

public enum CombatCategory
{
    LightMelee = (1 << 0),
    HeavyMelee = (1 << 1),
    Ranged = (1 << 2),
    Ability = (1 << 3),
    Artifact = (1 << 4),
    Parry = (1 << 5),
    None = 0,
    /// <summary>
    /// Melee holds both melee bits, so (category &amp; Melee) != 0 is true for light and heavy
    /// melee alike; Projectile and SpellDamage have the same values as Ranged and Ability and
    /// compare equal to them.
    /// </summary>
    Melee = (LightMelee | HeavyMelee),
    Projectile = Ranged,
    SpellDamage = Ability,
    Self = (1 << 6),
    Default = (1 << 7)
}

public enum CombatSource
{
    Primary = 0,
    Secondary,
    Tertiary
}

public enum CombatStage
{
    Start = (1 << 0),
    Mid = (1 << 1),
    End = (1 << 2),
    None = 0,
    /// <summary>
    /// StartUp has the same value as Start and is not a separate stage bit.
    /// </summary>
    StartUp = Start,
    Pre = (1 << 3),
    PreAttack = (1 << 4),
    Active = (1 << 5),
    Execution = (1 << 6),
    Proxy = (1 << 7),
    Packing = (1 << 8),
    Miss = (1 << 9),
    Default = (1 << 10),
    A = (1 << 11)
}

public enum CounterMode
{
    None = 0,
    Melee,
    Ranged,
}

public enum CourtCabinetAnimation
{
    Open = 0,
    Close,
}

public enum CreatureType
{
    //----

    Bandit = (1 << 0),
    Lizardman = (1 << 1),
    Skeleton = (1 << 2),
    Ratman = (1 << 3),

    //----

    Player = (1 << 4),
    Mage = (1 << 5),
    Lich = (1 << 6),
    Orc = (1 << 7),
    Minotaur = (1 << 8),
    Kraken = (1 << 9),
    Reaper = (1 << 10),
    Goblin = (1 << 11),
    Dealer = (1 << 12),
    Boss = (1 << 13),
    /// <summary>
    /// None is 0, so it never passes a bitwise test against any creature bit.
    /// </summary>
    None = 0,
}

public enum DisabledState
{
    Stunned = 0,
    Prone,
    Frozen
}

public enum HitDirection
{
    Forward = 0,
    Left,
    Right
}

public struct Disabled
{
    public float Time;
    public float Duration;
    public bool Locked;
}

public struct Hit
{
    public CombatEffectHit Effect;
    public Targetable Target;
    public UnityEngine.Vector3 Position;
    public UnityEngine.Vector3 Direction;
    public bool Blocked;
    public bool BlockBreaker;
}

public struct Miss
{
    public CombatEffectHit Effect;
}

public enum Noise
{
    Breakable = 0,
    Trigger,
    Walk,
    Run,
    Attack,
    Hit
}

public enum AIMode
{
    Melee = 0,
    Ranged
}

public enum ActionEvent
{
    Begin = 0,
    Complete,
    Custom
}

public enum CardType
{
    Encounter = 0,
    Monster,
    Equipment,
    Supply,
    Generic,
    Blessing,
    Curse,
    Upgrade,
    Pain,
    Unknown
}

public enum ChanceType
{
    Success = 0,
    HugeSuccess,
    Failure,
    HugeFailure
}

public enum PlayerDeathType
{
    None = 0,
    Wounds,
    Starvation,
    Forfeit
}

public enum RelationshipType
{
    Enemy = (1 << 0),
    Ally = (1 << 1),
    Self = (1 << 2),
    Neutral = (1 << 3),
    None = 0
}
