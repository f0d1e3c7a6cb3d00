/*
 * Callback contract told when an achievement unlocks, with a separate Clear hook.
 */
namespace Cyrivan.AchievementNs
{
    // Observer.
    public interface IAchievementObserver
    {
        void AchievementUnlocked(AchievementId type);
        void Clear();
    }
}
