using Cyrivan.OptionNs;

// (This file is not LANGUAGE.cs: that name differs from Language.cs only by case.)

/// <summary>
/// The game's language as the options keep it (an int slot); cast to Language to tell which.
/// </summary>
public struct LANGUAGE
{
    int value;

    public static implicit operator LANGUAGE(OptionSlot slot)
    {
        return new LANGUAGE { value = slot };
    }

    public static explicit operator Language(LANGUAGE language)
    {
        return (Language)language.value;
    }
}
