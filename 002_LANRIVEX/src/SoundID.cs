// SE ids (the sound file is "sn" + id in four digits, see AudioManager). The system SEs are
// 1000 decide, 1001 cancel, 1002 decide (strong), 1003 page tab; the ids named by a number are
// that number.

public static class eSEID
{
    public const ushort SYSTEM = 1000;
    public const ushort CANCEL = 1001;
    public const ushort SE_UI_DECIDE_01 = 1000;
    public const ushort SE_UI_CANCEL_02 = 1001;
    public const ushort SE_UI_PAGE_TAB_01 = 1003;
}

public static class SESetting
{
    public const ushort SE_DECIDEMIDDLE = 1002;
    public const ushort SE_CANCEL = 1001;
}

public static class SoundSE
{
    public static class ID
    {
        public const ushort System_Enter = 1002;
        public const ushort System_Change = 1003;
    }
}

public static class AudioCueSheet_SE001
{
    public const ushort SE1002 = 1002;
}

public enum SEID : ushort
{
    BUTTON00 = 1000,
    BUTTON01 = 1001,
    BUTTON02 = 1002,
}

public enum SE_ID : ushort
{
    SE_SYSTEM_SELECT = 1000,
}

public enum SOUND_LABEL : ushort
{
    SE_COM_CANCEL = 1001,
    SE_COM_POSITIVE = 1002,
}

public enum SE : ushort
{
    PAGE_CLOSE = 1001,
}

public static class SOUND
{
    public enum ID : ushort
    {
        _2013 = 2013,
        _4000 = 4000,
        _4001 = 4001,
        _4002 = 4002,
        _4037 = 4037,
        _4038 = 4038,
        _4039 = 4039,
        _4040 = 4040,
        _4041 = 4041,
        _4042 = 4042,
    }
}
