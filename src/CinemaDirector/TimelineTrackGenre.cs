/*
 * Track kinds a timeline can hold; GlobalTrack is zero and is therefore the default value.
 */
namespace CinemaDirector
{
    public enum TimelineTrackGenre
    {
        GlobalTrack,
        ActorTrack,
        MultiActorTrack,
        CharacterTrack,
        ShotTrack
    }
}
