/// <summary>
/// Level lifecycle states, from inactive through active, pause and automatic to finish.
/// </summary>
public enum LevelStateType
{
    STATE0_INACTIVE,
    STATE1_ACTIVE,
    STATE2_PAUSE,
    STATE3_AUTOMATIC,
    STATE4_FINISH
}
