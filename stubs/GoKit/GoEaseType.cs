// Stand-in for GoKit's GoEaseType (its other small enums are in the game's src/GoEaseType.cs).
public enum GoEaseType
{
    Linear,
    SineOut,
    SineInOut,
    CircInOut,
}
