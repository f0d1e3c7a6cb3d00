/*
 * Game types: piece colours with None as the empty default, game results, turn states, and an
 * internal integer board coordinate.
 */
namespace GoBangGameNs
{
    public enum ChessType
    {
        None,
        Black,
        White
    }

    public enum GoBang_GameResult
    {
        Win,
        Lose,
        Draw
    }

    public enum GoBang_GameStatus
    {
        BlackTurn,
        WhiteTurn,
        Over,
        Pending
    }

    internal struct SetPoint
    {
        public int pX;
        public int pY;
    }

}
