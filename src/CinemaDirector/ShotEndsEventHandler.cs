/*
 * Event handler signature for the end of a shot, carrying the sender and the shot event arguments.
 */
namespace CinemaDirector
{
    public delegate void ShotEndsEventHandler(object sender, ShotEventArgs e);
}
