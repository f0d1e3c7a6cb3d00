/// <summary>
/// Text contract that takes raw text and returns the filtered string.
/// </summary>
public interface ITextFilter
{
    string Do(string rawText);
}
