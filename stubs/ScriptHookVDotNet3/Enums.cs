// Stand-in for the game and ScriptHookVDotNet: the enums that the mod names. Model, weapon and
// pickup values are the game's name hash of the lower-case name.
namespace GTA
{
    public enum Control
    {
        Attack = 24,
        MoveDownOnly = 33,
        MoveLeftOnly = 34,
        MoveRightOnly = 35,
        Context = 51,
        VehicleDuck = 73,
        FrontendAccept = 201,
        CursorAccept = 237,
    }

    public enum BlipSprite
    {
        Standard = 1,
        Enemy = 270,
    }

    public enum BlipColor
    {
        Red = 1,
        Green = 2,
    }

    public enum CameraShake
    {
        Hand,
    }

    public enum FiringPattern
    {
        BurstFire,
    }

    public enum Relationship
    {
        Hate = 5,
    }

    public enum WeaponHash : uint
    {
        Unarmed = 0xA2719263,
        CarbineRifleMk2 = 0xFAD1F1C9,
    }

    public enum PedHash : uint
    {
        Pros01SMM = 0xB54CCF0F,
        FiboffHiEC = 0x360C9954,
        Agent = 0xAE5E21BC,
        Agent14 = 0x247BA2B4,
    }

    public enum PickupType : uint
    {
        HealthStandard = 0x8F707C18,
        ArmourStandard = 0x4BFB42D1,
        WeaponPistol = 0xF9AFB48F,
    }
}

namespace GTA.Native
{
    /// <summary>
    /// Natives that the mod calls by name. Those that it also calls by number carry that number, so
    /// that both forms reach one behaviour.
    /// </summary>
    public enum Hash : ulong
    {
        /// <summary>
        /// From here the values run 1, 2, 3 and onward instead of being the game's native hashes
        /// that ScriptHookVDotNet's Hash enum carries, so these names match the real natives by
        /// name only.
        /// </summary>
        ADD_BLIP_FOR_PICKUP = 1,
        ADD_TEXT_COMPONENT_SUBSTRING_PLAYER_NAME,
        BEGIN_TEXT_COMMAND_SET_BLIP_NAME,
        CAN_PED_HEAR_PLAYER,
        CREATE_PICKUP_ROTATE,
        DISPLAY_HUD,
        DISPLAY_RADAR,
        DISPOSE_SYNCHRONIZED_SCENE,
        END_TEXT_COMMAND_SET_BLIP_NAME,
        FORCE_ENTITY_AI_AND_ANIMATION_UPDATE,
        GET_BLIP_FROM_ENTITY,
        GET_PED_DRAWABLE_VARIATION,
        GET_PED_TEXTURE_VARIATION,
        GET_PLAYER_STEALTH_NOISE,
        GET_SYNCHRONIZED_SCENE_PHASE,
        GET_SYNCHRONIZED_SCENE_RATE,
        HAS_ANIM_DICT_LOADED,
        HAS_ENTITY_CLEAR_LOS_TO_ENTITY,
        IS_CONTROL_JUST_PRESSED,
        IS_ENTITY_IN_ANGLED_AREA,
        IS_PED_FACING_PED,
        PLAY_SOUND_FRONTEND,
        REMOVE_BLIP,
        RENDER_SCRIPT_CAMS,
        REQUEST_ANIM_DICT,
        SET_BLIP_COLOUR,
        SET_BLIP_SPRITE,
        SET_PED_CAN_SWITCH_WEAPON,
        SET_PED_COMBAT_ABILITY,
        SET_PED_COMPONENT_VARIATION,
        SET_RELATIONSHIP_BETWEEN_GROUPS,
        SET_SYNCHRONIZED_SCENE_LOOPED,
        SET_SYNCHRONIZED_SCENE_RATE,
        CREATE_SYNCHRONIZED_SCENE = 0x8C18E0F9080ADD73,
        TASK_SYNCHRONIZED_SCENE = 0xEEA929141F699854,
        PLAY_SYNCHRONIZED_ENTITY_ANIM = 0xC77720A12FE14A86,
        PLAY_SYNCHRONIZED_CAM_ANIM = 0xE32EFE9AB4A9AA0C,
        HAS_ENTITY_ANIM_FINISHED = 0x20B711662962B472,
        GET_RANDOM_INT_IN_RANGE = 0xD53343AA4FB7DD28,
        REQUEST_SCRIPT_AUDIO_BANK = 0x2F844A8B08D76685,
        RELEASE_NAMED_SCRIPT_AUDIO_BANK = 0x77ED170667F50170,
        GET_ANIM_INITIAL_OFFSET_POSITION = 0xBE22B26DD764C040,
        GET_ANIM_INITIAL_OFFSET_ROTATION = 0x4B805E6046EE9E47,
        OPEN_SEQUENCE_TASK = 0xE8854A4326B9E12B,
        TASK_GO_STRAIGHT_TO_COORD = 0x15D3A79D4E44B913,
        CLOSE_SEQUENCE_TASK = 0x39E72BC99E6360CB,
        TASK_PERFORM_SEQUENCE = 0x5ABA3986D90D8A3B,
        CLEAR_SEQUENCE_TASK = 0x3841422E9C488D8C,
        GET_SEQUENCE_PROGRESS = 0x00A9010CFE1E3533,
        CREATE_CAM = 0xC3981DCE61D9E13F,
    }
}
