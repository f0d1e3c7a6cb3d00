/// <summary>
/// Supported languages; Max follows the two entries and equals their count.
/// </summary>
public enum Language
{
    CHINESE,
    ENGLISH,
    Max
}
