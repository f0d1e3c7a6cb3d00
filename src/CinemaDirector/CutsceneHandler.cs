/*
 * Event handler signature for cutscene events, carrying the sender and the cutscene event
 * arguments.
 */
namespace CinemaDirector
{
    public delegate void CutsceneHandler(object sender, CutsceneEventArgs e);
}
