using LANRIVEX.Controller;

/// <summary>
/// Called when a skill command button is pressed, with the character's id, the skill's position
/// and the skill.
/// </summary>
public delegate void OnCommandButtonPress(byte localNpcID, Damage.eSKILL_POSITION position, PlayerSkill skill);
