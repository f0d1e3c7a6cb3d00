/*
 * Event handler signature for the start of a shot, carrying the sender and the shot event
 * arguments.
 */
namespace CinemaDirector
{
    public delegate void ShotBeginsEventHandler(object sender, ShotEventArgs e);
}
