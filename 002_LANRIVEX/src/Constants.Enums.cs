/// <summary>
/// Game-wide enums for battle phase steps, locator kinds, stage user status, volume channels, sound
/// priorities, guild membership, parameter-up types and photo capture states. Most are byte-backed,
/// but eLOCATOR, eSTAGE_USERSTATUS and eSOUNDPRIORITY use the default int.
/// </summary>
public enum ePHASE : byte
{
	NONE = 0,
	/// <summary>
	/// Members after NONE are numbered implicitly in declaration order, from 1 up to BARRIER at 42,
	/// so inserting or reordering one renumbers every later phase.
	/// </summary>
	TURNSTART_WAIT,
	INITIALIZE,
	TURNSTART_PLAYERSTATUS,	
	TURNSTART_TURN,
	TURNSTART_PLAYER,
	TARGET_SELECT,
	COMMAND_INPUT,
	CUTIN,
	START_ACTION,
	JUDGE,
	TURNEND_WAIT,
	TURNEND,
	REBIRTH,
	BUFFHEAL,
	TAUNT,
	GUARD,
	SHIELD,
	DEBUFF,			
	ATTACK,
	PRIVAVANCOMBO,
	APRAXIA,
	DOTHOT_PTOE,	
	FAINT,			
	TURNSTART_ENEMY,
	CHARGESKILL,	
	ENEMYZAKOATTACK,
	ENEMYATTACK,	
	GUARDFAINT,		
	DOTHOT_ETOP,	
	JUDGEGAMEEND,	
	FINISHTURNEND,
	SYNCALLPLAYER_WAIT,
	NEXTTURNINFO_UPDATE,
	FAINT_RECOVER,
	TARGET_CHANGE,
	FORCEPARAM_UPDATE,
	NEWCOMER,
	TIERSKILL,
	TIERCHANGE,
	CHARGESKILL_READY,
	SENDREADY,
	BARRIER,
}

public enum eLOCATOR
{
	NONE = 0,
	ATKHIT,
	SHOT,	
	SHAKE,	
	EFFECT,	
}

public enum eSTAGE_USERSTATUS
{
	NEW = 0,
	NOT_CLEARD,
	CLEARED,
	NO_INSTALL,
}

public enum eVOLUME : byte
{
	NONE,
	MASTER,
	BGM,
	SE,
	VOICE,
}

public enum eSOUNDPRIORITY
{
	BGM,
	JINGLE_SE,
	SYSTEM_SE,
	SCENARIO_VOICE,
	BATTLE_VOICE_ALWAYS,
	BATTLE_VOICE_OCCASIONAL,
	BATTLE_SE,
	SKILL_SE,
}

public enum eGuildMode : byte
{
	NOTJOIN = 0,
	MEMBER,
	MASTER,
}

public enum ePARAM_UP_TYPE : byte
{
	NONE = 0,
	POWER,
	MAX_HIT,
	ACCURACY,
	CRITICAL_RATIO,
	CRITICAL_DAMAGE_RATIO,
	ACTION_COUNT,
	DAMAGE_RATIO,
	CHAIN_NUM,
}

public enum ePHOTOSTATE : byte
{
	NONE = 0,
	MOUNT_WAITING,
	CREATE,
	CREATE_WAITING,
	RENDER_UPLOAD,	
	UPLOAD_WAITING,	
	RESET_CAMERA,	
	REMOVE_RENDER,	
	DESTROY_WAITING,
	FINISHED	,	
}
