/*
 * Kinds of item a cutscene track can hold; ActorItem is zero, so it is the value of any field left
 * unset.
 */
namespace CinemaDirector
{
    public enum CutsceneItemGenre
    {
        ActorItem,
        AudioClipItem,
        CameraShot,
        CurveClipItem,
        GlobalItem,
        MecanimItem,
        MultiActorCurveClipItem,
        TransformItem,
        ComponentItem
    }
}
