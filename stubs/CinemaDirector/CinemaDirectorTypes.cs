// Stand-in for Cinema Director's event arguments and revert record, which the game's delegates
// and IRevertable (src/CinemaDirector) name.
using System;

namespace CinemaDirector
{
    public class CutsceneEventArgs : EventArgs
    {
    }

    public class ShotEventArgs : EventArgs
    {
    }

    public class RevertInfo
    {
    }
}
