namespace Cyrivan.LevelNs
{
    /// <summary>
    /// An actor's level. A plain level stays where it is set (monsters, villagers); ExpLevel
    /// grows with experience.
    /// </summary>
    public class Level
    {
        public int level { get; protected set; }

        public Level(int level)
        {
            this.level = level;
        }

        public virtual void AddExp(int value)
        {
        }
    }
}
