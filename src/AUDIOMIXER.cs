/// <summary>
/// Indexes audio mixers and mixer groups; each SIZE member equals the count of the members before
/// it.
/// </summary>
public enum AUDIOMIXER
{
    BGM = 0,
    EFFECT,
    SIZE
}

public enum AUDIOMIXERGROUP
{
    BGM_MASTER = 0,
    EFFECT_MASTER,
    EFFECT_CONVICECHILD,
    EFFECT_FIREWORKS,
    SIZE
}
